//------------------------------------------------------------------------------
// Help : small shared helpers
//------------------------------------------------------------------------------
public static class Help
{
    public static int GetUnixTimeNow()
    {
        throw new System.NotImplementedException();
    }
}
