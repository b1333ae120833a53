//------------------------------------------------------------------------------
// BlockHitSoundOption : the rule of the block-hit sounds played at once
//------------------------------------------------------------------------------
public class BlockHitSoundOption
{
    public SoundManager.SoundHitType checkType = SoundManager.SoundHitType.Ver1_00;
    public float lastPlayTime = -1000f;
    public float checkIgnoreTime = 0.05f;       // hits closer than this are ignored
    public int checkHitPlayingCount = 2;        // every this many hits playing at once...
    public int checkVolumnPercent = 15;         // ...lower the volume by this percent
    public float checkVolumnMin = 0.3f;         // but not under this
    public float volumn = 1f;
    public int playingCount = 0;
    public float volumnSum = 0f;
}
