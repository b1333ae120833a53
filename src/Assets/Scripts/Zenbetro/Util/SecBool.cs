//------------------------------------------------------------------------------
// SecBool : a bool kept obfuscated in memory, read and written through Data
//------------------------------------------------------------------------------
public class SecBool
{
    private SecInt m_value = new SecInt(0);

    public SecBool(bool value)
    {
        Data = value;
    }

    public bool Data
    {
        get { return m_value.Data == 1; }
        set { m_value.Data = value ? 1 : 0; }
    }

    public override string ToString()
    {
        return Data.ToString();
    }
}
