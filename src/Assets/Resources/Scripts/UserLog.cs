/*
 * Keeps two in-memory queues of user activity records, action entries and game entries, with
 * entries appended at the end so index 0 is the earliest added. Save and Load round-trip both
 * lists through SecurityPlayerPrefs under indexed keys plus a count key per list. SaveToServer
 * writes up to 30 entries of each kind from the front into a Post message without removing them.
 * When the server replies, SaveResultFromServer drops as many front entries as the reply's counts
 * report, so the same entries stay queued until acknowledged.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Xml;

public class UserLog {

	string debugName = "UserLog";
	
	List<ActionLog> m_actionLog = new List<ActionLog>();
	List<GameLog> m_gameLog = new List<GameLog>();
	
	/// <summary>
	/// True while either list holds any entry; entries leave only through Reset or
	/// SaveResultFromServer, so this does not track changes since the last Save.
	/// </summary>
	public bool isModified{get{
		if(m_actionLog.Count > 0) {
			return true;
		}
		if(m_gameLog.Count > 0) {
			return true;
		}
		return false;
	}}
	
	public UserLog () {
	}

	public void Reset(){
		m_actionLog.Clear();
		m_gameLog.Clear();
	}
	
	public void Save(){
	
		// Only the first 200 entries of each list are written, so with 250 queued the count key
		// becomes 200 and a later Load yields 200 entries. Keys for higher indices left by an
		// earlier, larger save stay in storage but are never read, because Load stops at the
		// stored count.
		int actionCount = Mathf.Min(m_actionLog.Count, 200);
		SecurityPlayerPrefs.SetInt("Log_ActionCount", actionCount);
		for(int i=0; i<actionCount; i++) {
			SecurityPlayerPrefs.SetInt(string.Format("Log_Action{0}_Time", i), m_actionLog[i].time);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Action{0}_Type", i), m_actionLog[i].type);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Action{0}_Log1", i), m_actionLog[i].log1);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Action{0}_Log2", i), m_actionLog[i].log2);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Action{0}_Log3", i), m_actionLog[i].log3);
		}
		
		int gameCount = Mathf.Min(m_gameLog.Count, 200);
		SecurityPlayerPrefs.SetInt("Log_GameCount", gameCount);
		for(int i=0; i<gameCount; i++) {
			SecurityPlayerPrefs.SetInt(string.Format("Log_Game{0}_Time", i), m_gameLog[i].time);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Game{0}_Type", i), m_gameLog[i].type);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Game{0}_Stage", i), m_gameLog[i].stageIdx);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Game{0}_Point", i), m_gameLog[i].gamePoint);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Game{0}_Result", i), m_gameLog[i].result);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Game{0}_Char", i), m_gameLog[i].charIdx);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Game{0}_Skill1", i), m_gameLog[i].skillIdx1);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Game{0}_Skill2", i), m_gameLog[i].skillIdx2);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Game{0}_Skill3", i), m_gameLog[i].skillIdx3);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Game{0}_SkUse1", i), m_gameLog[i].skillUsed1);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Game{0}_SkUse2", i), m_gameLog[i].skillUsed2);
			SecurityPlayerPrefs.SetInt(string.Format("Log_Game{0}_SkUse3", i), m_gameLog[i].skillUsed3);
		}
	}
	
	/// <summary>
	/// Replaces the in-memory lists rather than merging; any missing key reads back as 0, and a
	/// missing count key gives an empty list.
	/// </summary>
	public void Load(){
	
		m_actionLog.Clear();
		int actionCount = SecurityPlayerPrefs.GetInt("Log_ActionCount", 0);
		for(int i=0; i<actionCount; i++) {
			int time = SecurityPlayerPrefs.GetInt(string.Format("Log_Action{0}_Time", i), 0);
			int type = SecurityPlayerPrefs.GetInt(string.Format("Log_Action{0}_Type", i), 0);
			int log1 = SecurityPlayerPrefs.GetInt(string.Format("Log_Action{0}_Log1", i), 0);
			int log2 = SecurityPlayerPrefs.GetInt(string.Format("Log_Action{0}_Log2", i), 0);
			int log3 = SecurityPlayerPrefs.GetInt(string.Format("Log_Action{0}_Log3", i), 0);
			m_actionLog.Add(new ActionLog(time, type, log1, log2, log3));
		}
		
		m_gameLog.Clear();
		int gameCount = SecurityPlayerPrefs.GetInt("Log_GameCount", 0);
		for(int i=0; i<gameCount; i++) {
			int time = SecurityPlayerPrefs.GetInt(string.Format("Log_Game{0}_Time", i), 0);
			int type = SecurityPlayerPrefs.GetInt(string.Format("Log_Game{0}_Type", i), 0);
			int stageIdx = SecurityPlayerPrefs.GetInt(string.Format("Log_Game{0}_Stage", i), 0);
			int gamePoint = SecurityPlayerPrefs.GetInt(string.Format("Log_Game{0}_Point", i), 0);
			int result = SecurityPlayerPrefs.GetInt(string.Format("Log_Game{0}_Result", i), 0);
			int charIdx = SecurityPlayerPrefs.GetInt(string.Format("Log_Game{0}_Char", i), 0);
			int skillIdx1 = SecurityPlayerPrefs.GetInt(string.Format("Log_Game{0}_Skill1", i), 0);
			int skillIdx2 = SecurityPlayerPrefs.GetInt(string.Format("Log_Game{0}_Skill2", i), 0);
			int skillIdx3 = SecurityPlayerPrefs.GetInt(string.Format("Log_Game{0}_Skill3", i), 0);
			int skillUsed1 = SecurityPlayerPrefs.GetInt(string.Format("Log_Game{0}_SkUse1", i), 0);
			int skillUsed2 = SecurityPlayerPrefs.GetInt(string.Format("Log_Game{0}_SkUse2", i), 0);
			int skillUsed3 = SecurityPlayerPrefs.GetInt(string.Format("Log_Game{0}_SkUse3", i), 0);
			m_gameLog.Add(new GameLog(time, type, stageIdx, gamePoint, result, charIdx, skillIdx1, skillIdx2, skillIdx3, skillUsed1, skillUsed2, skillUsed3));
		}
	}
	
	public void SaveToServer(Post message) {
		Debug.Log("[SaveToServer] UserLog!!");
		SaveToServerAction(message);
		SaveToServerGame(message);
	}
	
	public void SaveToServerAction(Post message) {
	
		// Each timestamp is sent as an age relative to now: an entry stored with time 1000 and a
		// sendTime of 1060 goes out as a_TG[0]=60, so times passed to AddActionLog must come from
		// the same clock as Help.GetUnixTimeNow.
		int sendTime = Help.GetUnixTimeNow();
		
		// The count field tells the receiver how many indexed field groups follow; the list is
		// left intact here, and removal waits for SaveResultFromServer.
		int sendCount = Mathf.Min(30, m_actionLog.Count);
		message.AddField("actioncount", sendCount);
		for(int i=0; i<sendCount; i++) {
			int timeGap = sendTime - m_actionLog[i].time;
			message.AddField(string.Format("a_TG[{0}]", i), timeGap);
			message.AddField(string.Format("a_T[{0}]", i), m_actionLog[i].type);
			message.AddField(string.Format("a_L1[{0}]", i), m_actionLog[i].log1);
			message.AddField(string.Format("a_L2[{0}]", i), m_actionLog[i].log2);
			message.AddField(string.Format("a_L3[{0}]", i), m_actionLog[i].log3);
		}

	}
	
	/// <summary>
	/// Same scheme as SaveToServerAction: at most 30 entries from the front, ages instead of raw
	/// times, and nothing is removed until the reply arrives.
	/// </summary>
	public void SaveToServerGame(Post message) {
	
		int sendTime = Help.GetUnixTimeNow();
		
		int sendCount = Mathf.Min(30, m_gameLog.Count);
		message.AddField("gamecount", sendCount);
		for(int i=0; i<sendCount; i++) {
			int timeGap = sendTime - m_gameLog[i].time;
			message.AddField(string.Format("g_TG[{0}]", i), timeGap);
			message.AddField(string.Format("g_TY[{0}]", i), m_gameLog[i].type);
			message.AddField(string.Format("g_SI[{0}]", i), m_gameLog[i].stageIdx);
			message.AddField(string.Format("g_GP[{0}]", i), m_gameLog[i].gamePoint);
			message.AddField(string.Format("g_RT[{0}]", i), m_gameLog[i].result);
			message.AddField(string.Format("g_CI[{0}]", i), m_gameLog[i].charIdx);
			message.AddField(string.Format("g_SI1[{0}]", i), m_gameLog[i].skillIdx1);
			message.AddField(string.Format("g_SI2[{0}]", i), m_gameLog[i].skillIdx2);
			message.AddField(string.Format("g_SI3[{0}]", i), m_gameLog[i].skillIdx3);
			message.AddField(string.Format("g_SU1[{0}]", i), m_gameLog[i].skillUsed1);
			message.AddField(string.Format("g_SU2[{0}]", i), m_gameLog[i].skillUsed2);
			message.AddField(string.Format("g_SU3[{0}]", i), m_gameLog[i].skillUsed3);
		}
	}
	
	public bool SaveResultFromServer(XmlNode node) {
		if(node == null) {
			Debug.LogError("[UserStage] SaveResultFromServer node = null");
			return false;
		}
		
		// Drops entries from the front, matching the ones sent starting at index 0; entries added
		// while the request was in flight sit at the end and survive. The Count check makes an
		// oversized count harmless, e.g. a reply of 30 with 12 queued simply empties the list, and
		// a count of zero or less removes nothing.
		int actioncount = node.GetInnerValue("actioncount").ToInt();
		for(int i=0; i<actioncount; i++) {
			if(m_actionLog.Count > 0) {
				m_actionLog.RemoveAt(0);
			}
		}
		
		int gamecount = node.GetInnerValue("gamecount").ToInt();
		for(int i=0; i<gamecount; i++) {
			if(m_gameLog.Count > 0) {
				m_gameLog.RemoveAt(0);
			}
		}

		return true;
	}
	
	/// <summary>
	/// Appends to the end, after any entries already sent and awaiting acknowledgment; the three
	/// log values default to 0 when omitted.
	/// </summary>
	public void AddActionLog(int actionTime, int type, int log1=0, int log2=0, int log3=0) {
		m_actionLog.Add(new ActionLog(actionTime, type, log1, log2, log3));
	}
	public void AddGameLog(int gameTime, int type, int stageIdx, int gamePoint, int result, int charIdx, int SK1, int SK2, int SK3, int SU1, int SU2, int SU3) {
		m_gameLog.Add(new GameLog(gameTime, type, stageIdx, gamePoint, result, charIdx, SK1, SK2, SK3, SU1, SU2, SU3));
	}
}
