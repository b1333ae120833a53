/*
 * One skill row per type and level. openStageNum and four parameters are kept as SecInt, and the
 * constructor creates each parameter holding 0.
 */
using System;

/// <summary>
/// Skills by type and level
/// </summary>
[Serializable]
public class CSVSkillInfo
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
    public int skillType;
    SecInt m_openStageNum = new SecInt(0);
    public int openStageNum { get { return m_openStageNum.Data; } set { m_openStageNum.Data = value; } }
    public int shopOrder;
    public int challengeColor;
    public int challengeStep;
    public int level;
    public int levelMax;
    public int price;
    public int nameKey;
    public int statKey;
    public string spriteName;
    public SecInt[] param = new SecInt[(int)Param.Count];

    public CSVSkillInfo()
    {
        for (int i = 0; i < param.Length; ++i)
        {
            param[i] = new SecInt(0);
        }
    }

    /// <summary>
    /// Appends _on to spriteName, so a spriteName of skill01 gives skill01_on; the icons use it for
    /// owned or equipped skills.
    /// </summary>
    public string spriteNameOn
    {
        get { return spriteName + "_on"; }
    }

    /// <summary>
    /// The _off counterpart, shown for a locked or unbought skill.
    /// </summary>
    public string spriteNameOff
    {
        get { return spriteName + "_off"; }
    }
}
