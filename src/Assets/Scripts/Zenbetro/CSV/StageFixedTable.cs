/*
 * Describes one stage's fixed data: its stage number, its block count and a map from int keys to
 * arrays of StageRow. Each StageRow pairs a block key with a box duration. Every value sits in a
 * SecInt field behind an int property.
 */
#pragma warning disable 0219 // I do not understand this warnings, but I'll put it back when it goes wrong.
#pragma warning disable 0618

using System;
using System.Xml.Schema;
using System.Xml.Serialization;

using System.Collections.Generic;

[Serializable]
public class CSVStageFixedTable
{
    SecInt m_stageNum = new SecInt(0);

    /// <summary>
    /// Numbering is implicit after BlockKey, so BoxDuration is 1, matching the order of the two
    /// StageRow values.
    /// </summary>
    public enum Type
    {
		BlockKey = 0,
		BoxDuration,
    }

    public int stageNum
    {
        get
        {
            return m_stageNum.Data;
        }
        set
        {
            m_stageNum.Data = value;
        }
    }
    
    SecInt m_blockCount = new SecInt(0);
    
    public int blockCount
    {
        get
        {
            return m_blockCount.Data;
        }
        set
        {
            m_blockCount.Data = value;
        }
    }

	public class StageRow
	{
	    SecInt m_blockKey = new SecInt(0);
		public int blockKey
	    {
	        get
	        {
	            return m_blockKey.Data;
	        }
	        set
	        {
	            m_blockKey.Data = value;
	        }
	    }

        SecInt m_boxDuration = new SecInt(0);
		public int boxDuration
	    {
	        get
	        {
	            return m_boxDuration.Data;
	        }
	        set
	        {
	            m_boxDuration.Data = value;
	        }
	    }
	}

	/// <summary>
	/// SortedDictionary keeps its entries ordered by key, so enumerating rows yields ascending
	/// keys; each key maps to a whole array of rows rather than a single row.
	/// </summary>
	SortedDictionary<int, StageRow[]> m_rows = new SortedDictionary<int, StageRow[]>();
	public SortedDictionary<int, StageRow[]> rows { get { return m_rows; } }
}
