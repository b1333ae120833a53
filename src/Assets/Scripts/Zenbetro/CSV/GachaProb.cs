/*
 * One gacha probability row; ITEM_CATEGORY_CHAR holds the character item category as an int, for
 * comparing with itemCategory.
 */
using System;

/// <summary>
/// Gacha probabilities by gacha type
/// </summary>
[Serializable]
public class CSVGachaProb
{
    public enum GachaType
    {
        Normal = 0,
        Legend,
        Count,
    }

    public const int ITEM_CATEGORY_CHAR = (int)Const.ItemCategory.Character;

    public int key;
    public int gachaType;
    public int itemCategory;
    public int itemKey;
    public int count;
    public int prob;
}
