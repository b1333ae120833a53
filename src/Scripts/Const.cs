/*
 * Holds the enums the rest of the game shares and a few switches set in the Inspector, reached
 * through the static Inst. Inst finds the GameObject named Const on first use and caches its
 * component. System values are read through CSVManager. Setting reloadCSV to true reloads the CSV
 * tables and the lobby, then clears itself, so it works as a one-shot trigger. The helper methods
 * classify block types, create effect prefabs and apply timeScaleAdd to Time.timeScale.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// Const : the game's shared enums and settings, found by name like the other managers
//------------------------------------------------------------------------------
public class Const : MonoBehaviour
{
    public enum AchievementType
    {
        /// <summary>
        /// Numbering starts at 1, so the later members follow on from it: CharAdd is 3,
        /// CharSpoonzAll is 7 and Coin is 13.
        /// </summary>
        StageClear = 1,
        BlockDestroy,
        CharAdd,
        CharAll,
        SkillAll,
        SkillAllMaxLevel,
        CharSpoonzAll,
        PerfectAction,
        ChallengeTurn,
        Stage3StarClear,
        Stage3StarAll,
        BonusStageReward,
        Coin,
    }

    public enum BlockType
    {
        /// <summary>
        /// The values are explicit because numbers from data are cast to this enum, as
        /// IsEnableBoxCount does with CSVBlockInfo.blockType.
        /// </summary>
        None = 0,
        Box = 1,
        Triangle = 2,
        DoubleBox = 3,
        DoublePointFiveBox = 4,
        Item = 5,           // ball +1
        Coin = 6,
        Drill = 7,
        ChessKing = 8,
        ChessPawn = 9,
        Fire = 10,
        Dragon = 11,
        Ice = 12,
    }

    public enum BonusStageStatus
    {
        /// <summary>
        /// Because None is -1, Locked is 0, Enable is 1 and Rewarded is 2.
        /// </summary>
        None = -1,
        Locked,
        Enable,
        Rewarded,
    }

    public enum BoxChangeColorType
    {
        None,
        Blink,
    }

    public enum ChallengeColor
    {
        Red = 0,
        Yellow,
        Green,
        Blue,
        Purple,
        /// <summary>
        /// Max is the number of colours, 5, and is not a colour itself.
        /// </summary>
        Max,
    }

    public enum CountItemType
    {
        PowerHammer = 0,
        SuperPowerHammer,
        /// <summary>
        /// COUNT is the number of item types, 2.
        /// </summary>
        COUNT,
    }

    public enum EffectType
    {
        None = 0,
        StageBonus,
        CharGachaLegendGauge,
        BoxDrillMissileStart,
        BoxDrillMissileDefault,
        BoxDrillDestroy,
        ChessKingAttackCreate,
        ChessKingAttackDefault,
        ChessKingAttackAttack,
        FireBallDefault,
        DraonFireDefault,
        DraonFireAttack,
        BoxIconDefault,
        BoxIconStartAttack,
        BoxIconDestroyBefore,
    }

    // not owned: the inventory answers NoPurchased, which callers also name None and Invalid
    public enum InvenCharStatus
    {
        NoPurchased = 0,
        None = NoPurchased,
        Invalid = NoPurchased,
        Purchased,
        Equipped,
        Empty,
    }

    public enum InvenSkillStatus
    {
        Locked,
        NoPurchased,
        LevelUpAndEquip,
        LevelUpAndUnequip,
        LevelMaxAndEquip,
        LevelMaxAndUnequip,
        Empty,
    }

    public enum ItemCategory
    {
        Coin = 1,
        Heart = 2,
        Character = 3,
        Skill = 4,
        Cash = 5,
        Package = 6,
    }

    // action log types of the currencies
    public enum LogCash
    {
        /// <summary>
        /// Get values count up from 101 and use values from 151; LogCoin and LogHeart follow the
        /// same split in the 200s and 300s.
        /// </summary>
        GetPurchaseInApp = 101,
        GetServerReward,
        GetTestCode,
        UseContinue = 151,
        UseContinueShowAdSale,
    }

    public enum LogCoin
    {
        /// <summary>
        /// The members are not in value order. Gets run from 201 to 205 and continue with
        /// GetBonusStageReward 206, GetGameCoin 207 and GetInviteReward 208. The uses are
        /// UseSkillPurchase 251 and UseCharGacha 252.
        /// </summary>
        GetPurchaseInApp = 201,
        GetServerReward,
        GetShowAd,
        GetTestCode,
        GetStageStar,
        UseSkillPurchase = 251,
        GetBonusStageReward = 206,
        UseCharGacha = 252,
        GetGameCoin = 207,
        GetInviteReward = 208,
    }

    public enum LogHeart
    {
        GetPurchaseInApp = 301,
        GetServerReward,
        GetFriendHeart,
        GetTestCode,
        UseGameStart = 351,
    }

    public enum SkillSlotStatus
    {
        Locked,
        Open,
        Equipped,
    }

    public enum SkillType
    {
        None = 0,
        MultiShot = 1,
        UFO = 2,
        /// <summary>
        /// Rocket is 9, and no member has a value from 3 to 8, so casting such a number gives an
        /// unnamed value.
        /// </summary>
        Rocket = 9,
    }

    public enum SoundType
    {
        Default = 0,
        BgmLobbyMain,
        BgmGameMain,
        SkillUfo,
        BoxDevilCreate,
        BoxDevilFly,
        BoxDevilAttack,
        BoxDrillShoot,
        BoxDrillMove,
        BoxDrillExplosion,
    }

    public enum StageFixedTableType
    {
        BLOCK_KEY = 0,
        BOX_DURATION = 1,
    }

    public enum StageInfoStatus
    {
        Locked,
        Open,
        Cleared,
    }

    public enum StageType
    {
        STAGE_TYPE_NORMAL = 0,
        STAGE_TYPE_CHALLENGE = 1,
    }

    private static Const m_inst = null;

    /// <summary>
    /// If no active GameObject named Const exists, GameObject.Find returns null and the next line
    /// throws. A destroyed instance compares equal to null, so Inst then searches again.
    /// </summary>
    public static Const Inst
    {
        get
        {
            if (m_inst == null)
            {
                GameObject go = GameObject.Find("Const");
                m_inst = go.GetComponent<Const>();
            }
            return m_inst;
        }
    }

    /// <summary>
    /// Values set in the Inspector; timeScaleAdd takes effect only when UpdateTimeScale is called.
    /// </summary>
    public bool useCSVEnc = false;
    public bool showPageSelectDev = false;
    public float timeScaleAdd = 0f;
    public bool tutorialBarUpdate = false;
    public float tutorialBarAngle = 0f;
    public float tutorialBarLength = 0f;
    public string[] SkillPreviewURL;

    private CSVSystemValue[] m_systemValueList;
    public CSVSystemValue[] systemValueList
    {
        get { return m_systemValueList; }
        set { m_systemValueList = value; }
    }

    private bool m_reloadCSV = false;
    public bool reloadCSV
    {
        get { return m_reloadCSV; }
        // Assigning true reloads at once and leaves the flag false, while assigning false only
        // stores it.
        set
        {
            m_reloadCSV = value;
            if (m_reloadCSV == false)
            {
                return;
            }

            CSVManager.Inst.Load();
            // The lobby is reloaded only when LobbyStage has an instance.
            if (LobbyStage.Inst != null)
            {
                LobbyStage.Inst.Reload();
            }
            m_reloadCSV = false;
        }
    }

    public float GetSystemValue(CSVSystemValue.Key key)
    {
        return CSVManager.Inst.GetSystemValue(key);
    }

    // a block with a duration that balls count down (not empty, not a ball item or a coin)
    public bool IsBlockBox(BlockType type)
    {
        // Only None, Item and Coin give false; for example, Triangle (2) or Ice (12) gives true.
        return type != BlockType.None && type != BlockType.Item && type != BlockType.Coin;
    }

    // a block that counts in a stage's blockCount
    public bool IsEnableBoxCount(CSVBlockInfo csv)
    {
        return IsBlockBox((BlockType)csv.blockType);
    }

    // the effect prefab of the type under parent, drawn in front of depthTarget
    public void LoadEffect(EffectType type, GameObject parent, GameObject depthTarget, out EffectParticle effect)
    {
        // The prefab that CSVManager holds for the type is created under parent. If its root has
        // no EffectParticle, effect is null and the next line throws.
        GameObject obj = NGUITools.AddChild(parent, CSVManager.Inst.GetEffectPrefab(type));
        effect = obj.GetComponent<EffectParticle>();
        effect.goInitTarget = depthTarget;
        effect.InitRenderQ();
    }

    public void UpdateTimeScale()
    {
        // With timeScaleAdd at 0.5 the game runs at 1.5 times normal speed; call this again
        // whenever timeScaleAdd changes.
        Time.timeScale = 1.0f + timeScaleAdd;
    }
}
