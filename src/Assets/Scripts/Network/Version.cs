//------------------------------------------------------------------------------
// Version : the game's versions, compared with the server's
//------------------------------------------------------------------------------
public class Version
{
    private static Version m_inst = null;

    public static Version Inst
    {
        get
        {
            if (m_inst == null)
            {
                m_inst = new Version();
            }
            return m_inst;
        }
    }

    // the binary's version, checked against the server's binary versions of the market (GetVersion)
    public int MajorVersion
    {
        get { return 1; }
    }

    public int BinaryVersion
    {
        get { return 1; }
    }

    // the version number the server expects with every request (login answers -8 when it differs)
    public int VersionNum
    {
        get { return 1; }
    }
}
