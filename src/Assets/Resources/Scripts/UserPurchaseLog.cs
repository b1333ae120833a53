/*
 * Keeps the purchase records in the order they were added, so index 0 is the oldest. Save and Load
 * persist them through SecurityPlayerPrefs as a count plus indexed keys. SaveToServer posts the
 * oldest ones, and SaveResultFromServer then drops as many from the front as the server reports.
 * This pairing relies on the front of the list staying the same between the post and the answer.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Xml;

public class UserPurchaseLog {

	List<PurchaseItemLog> m_itemLog = new List<PurchaseItemLog>();

	public void Reset() {
		m_itemLog.Clear();
	}

	public void Save() {
		// Only the first 200 entries are written; since Load reads back just the saved count, any
		// beyond it are gone after the next load.
		int count = Mathf.Min(m_itemLog.Count, 200);
		SecurityPlayerPrefs.SetInt("Log_PurchaseCount", count);
		for(int i=0; i<count; i++) {
			SecurityPlayerPrefs.SetInt(string.Format("Log_Purchase{0}_Time", i), m_itemLog[i].time);
			SecurityPlayerPrefs.SetString(string.Format("Log_Purchase{0}_Product", i), m_itemLog[i].productID);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Purchase{0}_Market", i), m_itemLog[i].marketCode);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Purchase{0}_Idx", i), m_itemLog[i].idx);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Purchase{0}_Category", i), m_itemLog[i].category);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Purchase{0}_ItemId", i), m_itemLog[i].itemId);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Purchase{0}_ItemCount", i), m_itemLog[i].itemCount);
		}
	}

	public void Load() {
		m_itemLog.Clear();
		// Keys from an earlier, longer save are left in storage but are ignored, because only the
		// saved count is read; missing keys read as 0 or an empty string.
		int count = SecurityPlayerPrefs.GetInt("Log_PurchaseCount", 0);
		for(int i=0; i<count; i++) {
			AddPurchaseItemLog(
				SecurityPlayerPrefs.GetInt(string.Format("Log_Purchase{0}_Time", i), 0),
				SecurityPlayerPrefs.GetString(string.Format("Log_Purchase{0}_Product", i), string.Empty),
				SecurityPlayerPrefs.GetInt(string.Format("Log_Purchase{0}_Market", i), 0),
				SecurityPlayerPrefs.GetInt(string.Format("Log_Purchase{0}_Idx", i), 0),
				SecurityPlayerPrefs.GetInt(string.Format("Log_Purchase{0}_Category", i), 0),
				SecurityPlayerPrefs.GetInt(string.Format("Log_Purchase{0}_ItemId", i), 0),
				SecurityPlayerPrefs.GetInt(string.Format("Log_Purchase{0}_ItemCount", i), 0));
		}
	}

	public void AddPurchaseItemLog(int time, string productID, int marketCode, int idx, int category, int itemId, int itemCount) {
		m_itemLog.Add(new PurchaseItemLog(time, productID, marketCode, idx, category, itemId, itemCount));
	}

	public void SaveToServer(Post message) {
		Debug.Log("[SaveToServer] UserPurchaseLog!!");

		int sendTime = Help.GetUnixTimeNow();

		// At most 30 of the oldest entries go in one message; the rest wait for a later send.
		int sendCount = Mathf.Min(30, m_itemLog.Count);
		message.AddField("purchasecount", sendCount);
		for(int i=0; i<sendCount; i++) {
			// Sent as seconds before the send rather than as a time. For example, a purchase at
			// 1000 sent at 1600 posts 600.
			message.AddField(string.Format("p_TG[{0}]", i), sendTime - m_itemLog[i].time);
			message.AddField(string.Format("p_PI[{0}]", i), m_itemLog[i].productID);
			message.AddField(string.Format("p_MC[{0}]", i), m_itemLog[i].marketCode);
			message.AddField(string.Format("p_IX[{0}]", i), m_itemLog[i].idx);
			message.AddField(string.Format("p_CA[{0}]", i), m_itemLog[i].category);
			message.AddField(string.Format("p_ID[{0}]", i), m_itemLog[i].itemId);
			message.AddField(string.Format("p_CO[{0}]", i), m_itemLog[i].itemCount);
		}
	}

	public bool SaveResultFromServer(XmlNode node) {
		if(node == null) {
			Debug.LogError("[UserPurchaseLog] SaveResultFromServer node = null");
			return false;
		}

		int purchasecount = node.GetInnerValue("purchasecount").ToInt();
		// Removes the acknowledged entries from the front. With 45 entries and a reply of 30, 15
		// remain; the Min clamps a reply larger than the list.
		m_itemLog.RemoveRange(0, Mathf.Min(purchasecount, m_itemLog.Count));

		return true;
	}
}
