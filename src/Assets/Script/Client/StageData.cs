//------------------------------------------------------------------------------
// StageData : the player's result of one stage
//------------------------------------------------------------------------------
public class StageData
{
    /// <summary>
    /// Each value is held in a SecInt, read and written through its Data by the properties below,
    /// and all three start at 0.
    /// </summary>
    private SecInt m_stageNum = new SecInt(0);
    private SecInt m_gamePoint = new SecInt(0);
    private SecInt m_starCount = new SecInt(0);

    public bool isModified;

    public int stageNum { get { return m_stageNum.Data; } set { m_stageNum.Data = value; } }
    public int gamePoint { get { return m_gamePoint.Data; } set { m_gamePoint.Data = value; } }
    public int starCount { get { return m_starCount.Data; } set { m_starCount.Data = value; } }
}
