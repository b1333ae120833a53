/*
 * One stage of a chapter: its type, the three star tiers, ball and row counts, block mix, special
 * blocks and turn limits. Most counts sit in SecInt fields behind int properties, while type,
 * chapterNum, rowCnt, ballCnt and the other plain fields do not. The constructor creates all three
 * StarInfo and all three BlockSpecial entries, so each array slot holds an object whose values
 * start at 0.
 */
using System;

/// <summary>
/// Stages of the chapters
/// </summary>
[Serializable]
public class CSVStageTable
{
    /// <summary>
    /// Indexes star: One is 0, Two is 1 and Three is 2, while Count, which is 3, sizes the array.
    /// </summary>
    public enum Star
    {
        One = 0,
        Two,
        Three,
        Count,
    }

    public const int BLOCK_SPECIAL_MAX = 3;
    public const int BASIC_BLOCK_CNT = 7;

    /// <summary>
    /// A star tier's game point percent, backed by SecInt, and its coin reward, a plain int.
    /// </summary>
    public class StarInfo
    {
        SecInt m_gamePointPercent = new SecInt(0);
        public int gamePointPercent { get { return m_gamePointPercent.Data; } set { m_gamePointPercent.Data = value; } }
        public int coin;
    }

    /// <summary>
    /// A special block of the stage: block key, duration and count, all backed by SecInt.
    /// </summary>
    public class BlockSpecial
    {
        SecInt m_blockKey = new SecInt(0);
        SecInt m_blockDuration = new SecInt(0);
        SecInt m_blockCount = new SecInt(0);
        public int blockKey { get { return m_blockKey.Data; } set { m_blockKey.Data = value; } }
        public int blockDuration { get { return m_blockDuration.Data; } set { m_blockDuration.Data = value; } }
        public int blockCount { get { return m_blockCount.Data; } set { m_blockCount.Data = value; } }
    }

    SecInt m_stageNum = new SecInt(0);
    SecInt m_durationNum = new SecInt(0);
    SecInt m_box = new SecInt(0);
    SecInt m_blank = new SecInt(0);
    SecInt m_triangle = new SecInt(0);
    SecInt m_item = new SecInt(0);
    SecInt m_coin = new SecInt(0);
    SecInt m_doubleBox = new SecInt(0);
    SecInt m_doublepointfiveBox = new SecInt(0);
    SecInt m_durationOpt = new SecInt(0);
    SecInt m_blockCount = new SecInt(0);

    public int stageNum { get { return m_stageNum.Data; } set { m_stageNum.Data = value; } }
    public int type;
    public int chapterNum;
    /// <summary>
    /// Sized by Star.Count, so it holds three tiers.
    /// </summary>
    public StarInfo[] star = new StarInfo[(int)Star.Count];
    public int guideBallCollisionCount;
    public int fixedTable;
    public int rowCnt;
    public int ballCnt;
    public int durationNum { get { return m_durationNum.Data; } set { m_durationNum.Data = value; } }
    public int box { get { return m_box.Data; } set { m_box.Data = value; } }
    public int blank { get { return m_blank.Data; } set { m_blank.Data = value; } }
    public int triangle { get { return m_triangle.Data; } set { m_triangle.Data = value; } }
    public int item { get { return m_item.Data; } set { m_item.Data = value; } }
    public int coin { get { return m_coin.Data; } set { m_coin.Data = value; } }
    public int doubleBox { get { return m_doubleBox.Data; } set { m_doubleBox.Data = value; } }
    public int doublepointfiveBox { get { return m_doublepointfiveBox.Data; } set { m_doublepointfiveBox.Data = value; } }
    public int firstRowCnt;
    public int turnRowCnt;
    public int durationOpt { get { return m_durationOpt.Data; } set { m_durationOpt.Data = value; } }
    public BlockSpecial[] block_special = new BlockSpecial[BLOCK_SPECIAL_MAX];
    /// <summary>
    /// gameTurnMin and gameTurnMax are plain ints, not SecInt.
    /// </summary>
    public int gameTurnMin;
    public int gameTurnMax;
    public int blockCount { get { return m_blockCount.Data; } set { m_blockCount.Data = value; } }

    /// <summary>
    /// Fills both arrays, so that star[(int)Star.Two].coin, for one, reads 0 rather than throwing
    /// on a null entry.
    /// </summary>
    public CSVStageTable()
    {
        for (int i = 0; i < star.Length; ++i)
        {
            star[i] = new StarInfo();
        }
        for (int i = 0; i < block_special.Length; ++i)
        {
            block_special[i] = new BlockSpecial();
        }
    }
}
