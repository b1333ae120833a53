//------------------------------------------------------------------------------
// Help : small shared helpers
//------------------------------------------------------------------------------
public static class Help
{
    private static readonly System.DateTime m_unixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

    // seconds since 1970-01-01 UTC
    public static int GetUnixTimeNow()
    {
        // TotalSeconds is a double and the cast drops the fraction, so 12.9 seconds after the
        // epoch gives 12.
        return (int)(System.DateTime.UtcNow - m_unixEpoch).TotalSeconds;
    }
}
