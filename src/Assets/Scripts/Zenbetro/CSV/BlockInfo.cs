/*
 * One row of the block table: a block's type, index and prefab, plus four extra parameters kept as
 * SecInt, each created holding 0 by the constructor.
 */
using System;
using UnityEngine;

/// <summary>
/// Block kinds of the game board
/// </summary>
[Serializable]
public class CSVBlockInfo
{
    public enum Param
    {
        Param01 = 0,
        Param02,
        Param03,
        Param04,
        Count,
    }

    public int key;
    public string name;
    public int blockType;
    public int blockIndex;
    public GameObject prefab;
    public SecInt[] param = new SecInt[(int)Param.Count];

    public CSVBlockInfo()
    {
        for (int i = 0; i < param.Length; ++i)
        {
            param[i] = new SecInt(0);
        }
    }
}
