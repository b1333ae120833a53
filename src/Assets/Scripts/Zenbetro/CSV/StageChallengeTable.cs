/*
 * One row of the challenge mode's block table. Every count and key except rowCnt is kept as a
 * SecInt behind an int property. The constructor fills all three block_special entries so none is
 * null, and each starts with key and count 0.
 */
using System;

/// <summary>
/// Rows of the challenge mode (stage 9999)
/// </summary>
[Serializable]
public class CSVStageChallengeTable
{
    /// <summary>
    /// block_special is allocated with this length, so its valid indices run from 0 to 2.
    /// </summary>
    public const int BLOCK_SPECIAL_MAX = 3;

    /// <summary>
    /// One special block of a row: which block, by key, and how many, both backed by SecInt.
    /// </summary>
    public class BlockSpecial
    {
        SecInt m_blockKey = new SecInt(0);
        SecInt m_blockCount = new SecInt(0);
        public int blockKey { get { return m_blockKey.Data; } set { m_blockKey.Data = value; } }
        public int blockCount { get { return m_blockCount.Data; } set { m_blockCount.Data = value; } }
    }

    SecInt m_stageNum = new SecInt(0);
    SecInt m_box = new SecInt(0);
    SecInt m_blank = new SecInt(0);
    SecInt m_triangle = new SecInt(0);
    SecInt m_item = new SecInt(0);
    SecInt m_coin = new SecInt(0);
    SecInt m_doubleBox = new SecInt(0);
    SecInt m_doublepointfiveBox = new SecInt(0);

    public int stageNum { get { return m_stageNum.Data; } set { m_stageNum.Data = value; } }
    /// <summary>
    /// rowCnt is the one plain int among the row's values.
    /// </summary>
    public int rowCnt;
    public int box { get { return m_box.Data; } set { m_box.Data = value; } }
    public int blank { get { return m_blank.Data; } set { m_blank.Data = value; } }
    public int triangle { get { return m_triangle.Data; } set { m_triangle.Data = value; } }
    public int item { get { return m_item.Data; } set { m_item.Data = value; } }
    public int coin { get { return m_coin.Data; } set { m_coin.Data = value; } }
    public int doubleBox { get { return m_doubleBox.Data; } set { m_doubleBox.Data = value; } }
    public int doublepointfiveBox { get { return m_doublepointfiveBox.Data; } set { m_doublepointfiveBox.Data = value; } }
    public BlockSpecial[] block_special = new BlockSpecial[BLOCK_SPECIAL_MAX];

    public CSVStageChallengeTable()
    {
        for (int i = 0; i < block_special.Length; ++i)
        {
            block_special[i] = new BlockSpecial();
        }
    }
}
