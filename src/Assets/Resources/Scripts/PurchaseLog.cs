/*
 * Holds one read-only purchase record made of a time, item index, amount, price and market code,
 * all set by the constructor and exposed only through getters.
 */
using UnityEngine;

public class PurchaseLog {

	int m_time;
	int m_itemIndex;
	int m_amount;
	int m_price;
	int m_marketCode;

	public PurchaseLog(int time, int itemIndex, int amount, int price, int marketCode) {
		m_time = time;
		m_itemIndex = itemIndex;
		m_amount = amount;
		m_price = price;
		m_marketCode = marketCode;
	}
	
	public int time {get{return m_time;}}
	public int itemIndex {get{return m_itemIndex;}}
	public int amount {get{return m_amount;}}
	public int price {get{return m_price;}}
	public int marketCode {get{return m_marketCode;}}
}
