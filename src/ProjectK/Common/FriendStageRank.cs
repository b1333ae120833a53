/// <summary>
/// A friend's point on a stage
/// </summary>
public class FriendStageRank
{
    string m_id;
    int m_gamePoint;

    public FriendStageRank(string id, int gamePoint)
    {
        m_id = id;
        m_gamePoint = gamePoint;
    }

    public string id { get { return m_id; } }
    public int gamePoint { get { return m_gamePoint; } }

    /// <summary>
    /// Comparison for List.Sort that puts the highest game point first: 300 sorts before 120, and
    /// ties may swap.
    /// </summary>
    public static int SortDescByGamePoint(FriendStageRank a, FriendStageRank b)
    {
        return b.gamePoint.CompareTo(a.gamePoint);
    }
}
