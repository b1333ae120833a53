/// <summary>
/// A friend's challenge record
/// </summary>
public class FriendChallengeRank
{
    string m_id;
    string m_name;
    int m_record;
    int m_charId;
    /// <summary>
    /// Always three skill ids, filled from the constructor's three separate arguments.
    /// </summary>
    int[] m_skillId = new int[3];
    bool m_myself;

    public FriendChallengeRank(string id, string name, int record, int charId, int skillId0, int skillId1, int skillId2, bool myself)
    {
        m_id = id;
        m_name = name;
        m_record = record;
        m_charId = charId;
        m_skillId[0] = skillId0;
        m_skillId[1] = skillId1;
        m_skillId[2] = skillId2;
        m_myself = myself;
    }

    public string id { get { return m_id; } }
    public string name { get { return m_name; } }
    public int record { get { return m_record; } }
    public int charId { get { return m_charId; } }
    /// <summary>
    /// Returns the array itself, so a caller that changes it changes this record.
    /// </summary>
    public int[] skillId { get { return m_skillId; } }
    public bool myself { get { return m_myself; } }

    /// <summary>
    /// Comparison for List.Sort that puts the highest record first. Equal records compare as 0, and
    /// List.Sort is not stable, so tied entries may swap places.
    /// </summary>
    public static int SortDescByRecord(FriendChallengeRank a, FriendChallengeRank b)
    {
        return b.record.CompareTo(a.record);
    }
}
