/*
 * Holds one read-only purchase item record: a time, a product ID string, a market code, an index,
 * a category, an item ID and an item count, all set by the constructor and exposed through
 * getters.
 */
using UnityEngine;

public class PurchaseItemLog {

	int m_time;
	/// <summary>
	/// The empty-string default is overwritten by the constructor with whatever productID is
	/// passed, null included.
	/// </summary>
	string m_productID = string.Empty;
	int m_marketCode;
	int m_idx;
	int m_category;
	int m_itemId;
	int m_itemCount;
	

	public PurchaseItemLog(int time, string productID, int marketCode, int idx, int category, int itemId, int itemCount) {
		m_time = time;
		m_productID = productID;
		m_marketCode = marketCode;
		m_idx = idx;
		m_category = category;
		m_itemId = itemId;
		m_itemCount = itemCount;
	}
	
	public int time {get{return m_time;}}
	public string productID {get{return m_productID;}}
	public int marketCode {get{return m_marketCode;}}
	public int idx {get{return m_idx;}}
	public int category {get{return m_category;}}
	public int itemId {get{return m_itemId;}}
	public int itemCount {get{return m_itemCount;}}
}
