using System;

/// <summary>
/// Rows of the challenge mode (stage 9999)
/// </summary>
[Serializable]
public class CSVStageChallengeTable
{
    public const int BLOCK_SPECIAL_MAX = 3;

    public class BlockSpecial
    {
        public int blockKey;
        public int blockCount;
    }

    public int stageNum;
    public int rowCnt;
    public int box;
    public int blank;
    public int triangle;
    public int item;
    public int coin;
    public int doubleBox;
    public int doublepointfiveBox;
    public BlockSpecial[] block_special = new BlockSpecial[BLOCK_SPECIAL_MAX];

    public CSVStageChallengeTable()
    {
        for (int i = 0; i < block_special.Length; ++i)
        {
            block_special[i] = new BlockSpecial();
        }
    }
}
