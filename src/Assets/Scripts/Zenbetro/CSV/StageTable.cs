using System;

/// <summary>
/// Stages of the chapters
/// </summary>
[Serializable]
public class CSVStageTable
{
    public enum Star
    {
        One = 0,
        Two,
        Three,
        Count,
    }

    public const int BLOCK_SPECIAL_MAX = 3;
    public const int BASIC_BLOCK_CNT = 7;

    public class StarInfo
    {
        public int gamePointPercent;
        public int coin;
    }

    public class BlockSpecial
    {
        public int blockKey;
        public int blockDuration;
        public int blockCount;
    }

    public int stageNum;
    public int type;
    public int chapterNum;
    public StarInfo[] star = new StarInfo[(int)Star.Count];
    public int guideBallCollisionCount;
    public int fixedTable;
    public int rowCnt;
    public int ballCnt;
    public int durationNum;
    public int box;
    public int blank;
    public int triangle;
    public int item;
    public int coin;
    public int doubleBox;
    public int doublepointfiveBox;
    public int firstRowCnt;
    public int turnRowCnt;
    public int durationOpt;
    public BlockSpecial[] block_special = new BlockSpecial[BLOCK_SPECIAL_MAX];
    public int gameTurnMin;
    public int gameTurnMax;
    public int blockCount;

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
