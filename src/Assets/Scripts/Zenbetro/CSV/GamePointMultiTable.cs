/*
 * Holds one row of a game-point multiplier table: a minimum box-destroy count and a multiplier
 * percentage. Each value is kept in a SecInt field and read or written as a plain int through its
 * Data property.
 */
#pragma warning disable 0219 // I do not understand this warnings, but I'll put it back when it goes wrong.
#pragma warning disable 0618

using System;
using System.Xml.Schema;
using System.Xml.Serialization;


[Serializable]
public class CSVGamePointMultiTable
{
    SecInt m_boxDestroyMin = new SecInt(0);
    SecInt m_multiplePercent = new SecInt(0);

    public int boxDestroyMin
    {
        get
        {
            return m_boxDestroyMin.Data;
        }
        set
        {
            m_boxDestroyMin.Data = value;
        }
    }
    public int multiplePercent
    {
        get
        {
            return m_multiplePercent.Data;
        }
        set
        {
            m_multiplePercent.Data = value;
        }
    }
}
