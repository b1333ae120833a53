using System.Collections.Generic;
using UnityEngine;

using System.Xml;

public class UserPurchaseLog {

	List<PurchaseItemLog> m_itemLog = new List<PurchaseItemLog>();

	public void Reset() { throw new System.NotImplementedException(); }
	public void Save() { throw new System.NotImplementedException(); }
	public void Load() { throw new System.NotImplementedException(); }
	public void AddPurchaseItemLog(int time, string productID, int marketCode, int idx, int category, int itemId, int itemCount) { throw new System.NotImplementedException(); }
	public void SaveToServer(Post message) { throw new System.NotImplementedException(); }
	public bool SaveResultFromServer(XmlNode node) { throw new System.NotImplementedException(); }
}
