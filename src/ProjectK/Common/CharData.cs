using UnityEngine;

/// <summary>
/// 캐릭터 기본정보
/// </summary>
public class CharData
{
    string debugName = "CharData";
    
    /// <summary>
    /// 캐릭터 id
    /// </summary>
    SecInt m_charId = new SecInt(0);

    /// <summary>
    /// 캐릭터 csv 정보 포인터
    /// </summary>
    CSVCharInfo m_csv;

    /// <summary>
    /// 저장이 필요한 상태인가?
    /// </summary>
    bool m_isModified = false;

    /// <summary>
    /// 캐릭터 id
    /// </summary>
    public int charId { get { return m_charId.Data; } }

    /// <summary>
    /// 저장이 필요한 상태인가?
    /// </summary>
    public bool isModified { get { return m_isModified; } set { SetModified(value); } }

    /// <summary>
    /// 캐릭터 csv 정보 포인터
    /// </summary>
    public CSVCharInfo csv { get { return m_csv; } }

    /// <summary>
    /// 초기화
    /// </summary>
    /// <param name="charId"></param>
    public void Init(int charId, bool isModified = true)
    {
        m_charId.Data = charId;
        if (!CSVManager.Inst.charInfo.TryGetValue(charId, out m_csv))
        {
            Debug.LogError("[CharData] Invalid CharInfo Key : " + charId);
        }
        SetModified(isModified);
    }

    public void SetModified(bool modified)
    {
        m_isModified = modified;
    }

    public override string ToString()
    {
        return string.Format("CharId : " + m_charId);
    }
}
