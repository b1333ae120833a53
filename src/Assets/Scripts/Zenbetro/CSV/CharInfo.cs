/*
 * One row of the character table, holding shop placement, purchase cost, ball stats and sprite
 * names. Only addPointPercent is kept as a SecInt behind its property; the rest are plain fields.
 * TYPE_CHAR is the type value 1.
 */
using System;

/// <summary>
/// Characters (and the balls they shoot)
/// </summary>
[Serializable]
public class CSVCharInfo
{
    public const int TYPE_CHAR = 1;

    public int key;
    public string name;
    public int type;
    public int shopOrder;
    public float iconPosX;
    public float iconPosY;
    public float pageCharScale;
    public int nameKey;
    public int grade;
    public int purchaseItemCategory;
    public int purchasePrice;
    public float speed;
    public int size;
    public int rotation;
    public int addCount;
    SecInt m_addPointPercent = new SecInt(0);
    public int addPointPercent { get { return m_addPointPercent.Data; } set { m_addPointPercent.Data = value; } }
    public int specialSkill;
    public int charAtlasIdx;
    public string charSpriteName;
    public string ballSpriteName;
    public string profileSpriteName;
    public string prefabCharAni;
}
