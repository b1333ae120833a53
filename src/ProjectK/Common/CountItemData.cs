/// <summary>
/// 소모성 아이템 기본정보
/// </summary>
public class CountItemData
{
    string debugName = "CountItemData";

    /// <summary>
    /// 구입 횟수
    /// </summary>
    SecInt m_count = new SecInt(0);    

    /// <summary>
    /// 저장이 필요한 상태인가?
    /// </summary>
    bool m_isModified = false;

    /// <summary>
    /// 구입 횟수
    /// </summary>
    public int count { get { return m_count.Data; } }

    /// <summary>
    /// 저장이 필요한 상태인가?
    /// </summary>
    public bool isModified { get { return m_isModified; } set { m_isModified = value; } }

    /// <summary>
    /// 초기화
    /// </summary>
    /// <param name="count"></param>
    public void Init(int count, bool isModified = true)
    {
        m_count.Data = count;
        SetModified(isModified);
    }

    /// <summary>
    /// 리셋
    /// </summary>
    public void Reset()
    {
        m_count.Data = 0;
        SetModified(false);
    }

    /// <summary>
    /// 구입 한 만큼 추가
    /// </summary>
    /// <param name="count"></param>
    public void Add(int count)
    {
        m_count.Data += count;
        SetModified(true);
    }

    /// <summary>
    /// 소모한 수량 차감
    /// </summary>
    /// <param name="discount"></param>
    public void Use(int discount)
    {
        m_count.Data -= discount;
        SetModified(true);
    }

    public void SetModified(bool modified)
    {
        m_isModified = modified;
    }

    public override string ToString()
    {
        return string.Format("CountItemShopItem Count:{0}", m_count.Data);
    }
}
