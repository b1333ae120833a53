using UnityEngine;

/// <summary>
/// 스킬 기본 정보
/// </summary>
public class SkillData
{
    string debugName = "SkillData";

    /// <summary>
    /// 스킬 타입
    /// </summary>
    SecInt m_skillType = new SecInt(0);

    /// <summary>
    /// 스킬 레벨
    /// </summary>
    SecInt m_level = new SecInt(0);

    /// <summary>
    /// 스킬 csv 정보 포인터
    /// </summary>
    CSVSkillInfo m_csv;

    /// <summary>
    /// 저장이 필요한 상태인가?
    /// </summary>
    bool m_isModified = false;

    /// <summary>
    /// 스킬 타입
    /// </summary>
    public int skillType { get { return m_skillType.Data; } }

    /// <summary>
    /// 스킬 레벨
    /// </summary>
    public int level { get { return m_level.Data; } }

    /// <summary>
    /// 저장이 필요한 상태인가?
    /// </summary>
    public bool isModified { get { return m_isModified; } set { m_isModified = value; } }

    /// <summary>
    /// 스킬 csv 정보 포인터
    /// </summary>
    public CSVSkillInfo csv { get { return m_csv; } }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Init(int skillType, int level, bool isModified = true)
    {
        m_skillType.Data = skillType;
        m_level.Data = level;
        // The table entry is looked up by both type and level, so changing the level means calling
        // Init again. A missing entry is only logged and m_csv stays null; ToString then prints 0
        // as the key.
        m_csv = CSVManager.Inst.GetSkillInfo(skillType, level);
        if(m_csv == null)
        {
            Debug.LogError(string.Format("[SkillData] Invalid CSVSkillInfo, skillType = {0}, level={1}", skillType, level));
        }
        // By default a freshly initialised skill is marked as needing to be saved. Pass false when
        // restoring state that is already stored.
        SetModified(isModified);
    }

    public void SetModified(bool modified)
    {
        m_isModified = modified;
    }

    public override string ToString()
    {
        return string.Format("skillType : {0}, level : {1}, csv.key : {2}", m_skillType, m_level, m_csv == null ? 0 : m_csv.key);
    }
}
