//------------------------------------------------------------------------------
// SecInt : an int kept obfuscated in memory, read and written through Data
//------------------------------------------------------------------------------
public class SecInt
{
    private static readonly System.Random s_random = new System.Random();

    /// <summary>
    /// A random mask drawn anew on every write, so the stored m_value changes even when the same
    /// number is set again.
    /// </summary>
    private int m_key;
    private int m_value;

    public SecInt(int value)
    {
        Data = value;
    }

    public int Data
    {
        // XOR with the same mask undoes the XOR from the write and returns the number that was
        // set.
        get { return m_value ^ m_key; }
        set
        {
            m_key = s_random.Next();
            m_value = value ^ m_key;
        }
    }

    public override string ToString()
    {
        return Data.ToString();
    }
}
