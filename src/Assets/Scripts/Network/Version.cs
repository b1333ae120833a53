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

    public int MajorVersion
    {
        get { throw new System.NotImplementedException(); }
    }

    public int BinaryVersion
    {
        get { throw new System.NotImplementedException(); }
    }

    public int VersionNum
    {
        get { throw new System.NotImplementedException(); }
    }
}
