/*
 * Holds the player's challenge-mode state: a record, a character id, a saved turn, three skill
 * slots and one shared modified flag. Every property setter and SetSkill raise the flag.
 * SaveToServer sends all fields only while the flag is raised, and LoadFromServer clears it after
 * applying the server's values. Save and Load keep every field and the flag in
 * SecurityPlayerPrefs, and Load also calls InitChallengeRanking on UserData.Inst.friend.
 */
using System.Xml;
using System.Linq;	// Linq
using UnityEngine;


////////////////////////////////////////////////////////////////////////////////////////////////////
// UserChallenge
//

public class UserChallenge
{
	string debugName = "UserChallenge";

	SecInt m_record = new SecInt(0);
	public int record
	{
		get { return m_record.Data; }
		/// <summary>
		/// The flag is raised before the value is stored, even if the new value equals the old one.
		/// </summary>
		set
		{
			SetModified();
			m_record.Data = value;
		}
	}

	/// <summary>
	/// The character id defaults to 1 here, in Load's fallback, and when the server sends an id
	/// missing from charInfo.
	/// </summary>
	SecInt m_charId = new SecInt(1);
	public int charId
	{
		get { return m_charId.Data; }
		set
		{
			SetModified();
			m_charId.Data = value;
		}
	}

	SecInt m_saveTurn = new SecInt(0);
	public int saveTurn
	{
		get { return m_saveTurn.Data; }
		set
		{
			SetModified();
			m_saveTurn.Data = value;
		}
	}

	int[] m_skillId = new int[3];
	public int GetSkillSlot(int index)
	{
		// An index outside 0 to 2 returns 0, the same value as an empty slot.
		if (index >= 0 && index < 3)
			return m_skillId[index];
		return 0;
	}

	public void	SetSkill(int index, int key)
	{
		// The flag is raised even when the index is out of range and nothing is stored.
		SetModified();

		if (index >= 0 && index < 3)
			m_skillId[index] = key;
	}
	
	bool m_isModified = false;

	/// <summary>
	/// 변경점이 있는지 유무
	/// </summary>
	public bool isModified 
	{ 
		get { return m_isModified; } 
	}

	public void SetModifiedFalse()
	{
		m_isModified = false;
	}

	public void SetModified()
	{
		m_isModified = true;
	}

	public void Reset()
	{
		m_record.Data = 0;
		// Reset sets the character id to 0, not to the field's default of 1.
		m_charId.Data = 0;
		m_saveTurn.Data = 0;
		for (int i = 0; i < 3; i++)
			m_skillId[i] = 0;

		SetModifiedFalse();
	}

	/// <summary>
	/// The flag is saved under debugName + "_Modified", so changes not yet sent to the server
	/// survive a restart.
	/// </summary>
	public void	Save()
	{
		// common
		SecurityPlayerPrefs.SetInt("Challenge_Record", m_record.Data);
		// char info
		SecurityPlayerPrefs.SetInt("Challenge_CharId", m_charId.Data);
		// 저장
		SecurityPlayerPrefs.SetInt("Challenge_SaveTurn", m_saveTurn.Data);
		// Skill
		for (int i = 0; i < 3; i++)
			SecurityPlayerPrefs.SetInt(string.Format("Challenge_SkillId{0:00}", i), m_skillId[i]);

		// 변경점
		SecurityPlayerPrefs.SetInt(string.Format("{0}_Modified", debugName), m_isModified ? 1 : 0);
	}

	
	public void Load()
	{
		m_record.Data = SecurityPlayerPrefs.GetInt("Challenge_Record", 0);

		m_charId.Data = SecurityPlayerPrefs.GetInt("Challenge_CharId", 1);
		m_saveTurn.Data = SecurityPlayerPrefs.GetInt("Challenge_SaveTurn", 0);	// 저장
		for (int i = 0; i < 3; i++)
			m_skillId[i] = SecurityPlayerPrefs.GetInt(string.Format("Challenge_SkillId{0:00}", i), 0);
		// 변경점
		int modifiedNum = SecurityPlayerPrefs.GetInt(string.Format("{0}_Modified", debugName), 0);
		// Restoring the flag lets changes saved locally but never sent still reach the server on
		// the next SaveToServer.
		if (modifiedNum == 1)
			SetModified();
		else
			SetModifiedFalse();

		// Load needs UserData.Inst.friend to exist, because it ends by calling
		// InitChallengeRanking on it.
		UserData.Inst.friend.InitChallengeRanking();
	}

	public void Copy(UserChallenge data)
	{
		// Copy writes the fields directly instead of through the setters, so the flag is copied
		// from the source rather than raised.
		m_record.Data = data.record;
		m_charId.Data = data.charId;
		m_saveTurn.Data = data.saveTurn;
		for (int i = 0; i < 3; i++)
			m_skillId[i] = data.GetSkillSlot(i);
		m_isModified = data.isModified;
	}

	// ============================================================================================================
	// Network
	// ============================================================================================================

	public bool LoadFromServer(XmlNode node)
	{
		if (node == null)
		{
			Debug.LogError("[UserChallenge] LoadFromServer node = null");
			return false;
		}

		XmlNode response = node.SelectSingleNode("response");
		if (response != null)
		{
			int code = response.GetInnerValue("code").ToInt();
			if (code == 0)		// 에러가 없으면
			{
				// With no challenge node, the state and flag stay unchanged and the method still
				// returns true.
				XmlNode challenge = response.SelectSingleNode("data/challenge");
				if (challenge != null)
				{	
					m_record.Data = challenge.GetAttrValue("record").ToInt();
					m_charId.Data = challenge.GetAttrValue("charId").ToInt();
					m_saveTurn.Data = challenge.GetAttrValue("saveTurn").ToInt();
					m_skillId[0] = challenge.GetAttrValue("skillId_00").ToInt();	// 저장
					m_skillId[1] = challenge.GetAttrValue("skillId_01").ToInt();	// 저장
					m_skillId[2] = challenge.GetAttrValue("skillId_02").ToInt();	// 저장

					if (!CSVManager.Inst.charInfo.ContainsKey(m_charId.Data))
						m_charId.Data = 1;

					SetModifiedFalse();
				}
			}
			else
			{
				// A non-zero code goes to ResponseFail and returns false; a missing response node
				// returns true with nothing changed.
				NetworkManager.Inst.ResponseFail(code);
				return false;
			}
		}

		return true;
	}

	public void	SaveToServer(Post message)
	{
		// Every value goes out under a "c_" field name; the flag is not cleared here.
		if (m_isModified)
		{
			Debug.Log("[SaveToServer] UserChallenge!!");
			message.AddField("challenge", 1);
			message.AddField("c_record", m_record.Data);
			message.AddField("c_charId", m_charId.Data);
			message.AddField("c_saveTurn", m_saveTurn.Data);
			message.AddField("c_skillId_00", m_skillId[0]);
			message.AddField("c_skillId_01", m_skillId[1]);
			message.AddField("c_skillId_02", m_skillId[2]);
		}
		else
		{
			message.AddField("challenge", 0);
		}
	}
}
