/*
 * Tracks which bonus rewards the player has already claimed, storing each as one integer key built
 * from a chapter number and a reward index. Entries come from the server in LoadFromServer, from
 * local prefs in Load, or from SetBonusStageRewarded, which adds them already marked modified.
 * SaveToServer sends only the modified keys and leaves their flags set, so the caller clears them
 * with SetModifiedFalse. Save and Load keep the whole list in SecurityPlayerPrefs as a count key
 * plus per-entry keys with three-digit suffixes.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class UserBonusStage
{
	string debugName = "BonusStage";

	/// <summary>
	/// Each entry pairs a stage key with its own modified flag; nothing here stops the same key
	/// from being added twice.
	/// </summary>
	List<BonusData> m_bonusData = new List<BonusData>();	//! 한 스테이지에 여러개의 보너스가 지급되어진다. 각각의 스테이지의 현재 보상상태 확인.
	public List<BonusData> bonusData { get { return m_bonusData; } }

	/// <summary>
	/// 변경점이 있는지 유무
	/// </summary>
	public bool isModified
	{
		// True as soon as one entry is flagged; an empty list gives false.
		get
		{
			for (int i = 0; i < m_bonusData.Count; i++)
			{
				if (m_bonusData[i].isModified)
					return true;
			}
			return false;
		}
	}

	public void	SetModifiedFalse()
	{
		for (int i = 0; i < m_bonusData.Count; i++)
		{
			m_bonusData[i].isModified = false;
		}
	}

	public void SetModified()
	{
		for (int i = 0; i < m_bonusData.Count; i++)
		{
			m_bonusData[i].isModified = true;
		}
	}

	public void Reset()
	{
		m_bonusData.Clear();
		SetModifiedFalse();
	}

	public void	Save()
	{
		// The index matches i, so entry 5 is written under "BonusStage_StageIndex005" and
		// "BonusStage_Modified005".
		int index = 0;
		SecurityPlayerPrefs.SetInt("BonusStage_Count", m_bonusData.Count);
		for (int i = 0; i < m_bonusData.Count; i++)
		{
			SecurityPlayerPrefs.SetInt(string.Format("BonusStage_StageIndex{0:000}", index), m_bonusData[i].stageIndex);
			SecurityPlayerPrefs.SetInt(string.Format("BonusStage_Modified{0:000}", index), m_bonusData[i].isModified ? 1 : 0);
			index++;
		}
	}

	
	public void Load()
	{
		m_bonusData.Clear();
		// With no stored count the loop does not run, leaving the list empty.
		int count = SecurityPlayerPrefs.GetInt("BonusStage_Count", 0);
		for (int i = 0; i < count; i++)
		{
			// 인덱스 확인
			int stageIndex = SecurityPlayerPrefs.GetInt(string.Format("BonusStage_StageIndex{0:000}", i), 0);
			
			// A key of 0 is taken as missing, since it is GetInt's default, and its slot is
			// skipped, so the list can end up shorter than the stored count.
			if (stageIndex == 0)
				continue;
			bool modified = SecurityPlayerPrefs.GetInt(string.Format("BonusStage_Modified{0:000}", i), 0) == 1 ? true : false;
			BonusData data = new BonusData();
			data.stageIndex = stageIndex;
			data.isModified = modified;
			m_bonusData.Add(data);
		}
	}

	/// <summary>
	/// Replaces this list with the other object's entries, keeping their order.
	/// </summary>
	public void Copy(UserBonusStage data)
	{
		m_bonusData.Clear();
		for (int i = 0; i < data.bonusData.Count; i++)
		{
			m_bonusData.Add(data.bonusData[i]);
		}
	}

	public bool LoadFromServer(XmlNode node)
	{
		if (node == null)
		{
			Debug.LogError("[UserStage] LoadFromServer node = null");
			return false;
		}

		// With no response node the method returns true and leaves the list as it was.
		XmlNode response = node.SelectSingleNode("response");
		if (response != null)
		{
			int code = response.GetInnerValue("code").ToInt();
			if (code == 0)		// 에러가 없으면
			{
				// A missing bonus_list returns false and leaves the current list unchanged.
				XmlNode challenge = response.SelectSingleNode("data/bonus_list");
				if (challenge != null)
				{	
					m_bonusData.Clear();
				
					XmlNodeList list = challenge.SelectNodes("bonus");
					foreach (XmlNode xml in list)
					{
						// 값 처리
						int stageIndex = xml.GetAttrValue("idx").ToInt();

						BonusData data = new BonusData();
						data.stageIndex = stageIndex;
						m_bonusData.Add(data);
					}
				}
				else
					return false;

				// Entries from the server count as already in sync, so none of them will be sent
				// back.
				SetModifiedFalse();

				return true;
			}
			else
			{
				NetworkManager.Inst.ResponseFail(code);
				return false;
			}
		}

		return true;
	}

	public void	SaveToServer(Post message)
	{
		// 1. 변경점을 카운트한다.
		List<BonusData> modifiedData = new List<BonusData>();

		for (int i = 0; i < m_bonusData.Count; i++)
		{
			BonusData data = m_bonusData[i];
			if (data.isModified)
			{
				modifiedData.Add(data);
			}
		}

		// Two modified entries with keys 31 and 32 send bonus=1, bonuscount=2, b_idx[0]=31 and
		// b_idx[1]=32; with none, only bonus=0 is sent.
		if (modifiedData.Count > 0)
		{
			Debug.Log("[SaveToServer] UserStage.BonusData!!");
			message.AddField("bonus", 1);
			message.AddField("bonuscount", modifiedData.Count);

			for (int i = 0; i < modifiedData.Count; i++)
			{
				message.AddField(string.Format("b_idx[{0}]", i), modifiedData[i].stageIndex);
			}
		}
		else
		{
			message.AddField("bonus", 0);
		}
	}



	//==================================================================================================================
	int GetBonusStageIndex(int chapterNum, int rewardIdx)
	{
		// Chapter 3, reward 2 gives key 32; keys stay distinct only while rewardIdx is 0 to 9.
		return chapterNum * 10 + rewardIdx;
	}

	/// <summary>
	/// 보너스 스테이지의 해당 인덱스를 보상했음으로 세팅
	/// </summary>
	public void SetBonusStageRewarded(int chapterNum, int rewardIdx)
	{
		// Adds a new entry whether or not the key is already in the list.
		int index = GetBonusStageIndex(chapterNum, rewardIdx);
		BonusData data = new BonusData();
		data.stageIndex = index;
		data.isModified = true;
		m_bonusData.Add(data);
	}

	/// <summary>
	/// 보너스 보상을 이미 받았다면 true
	/// </summary>
	public bool IsAlreadyBonusStageReward(int chapterNum, int rewardIdx)
	{
		int index = GetBonusStageIndex(chapterNum, rewardIdx);
		for (int i = 0; i < m_bonusData.Count; i++)
		{
			if (index == m_bonusData[i].stageIndex)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// [TEST] 클리어한 스테이지 숫자를 세팅한다.
	/// </summary>
	public void	TestChangeClearStageNum(int stageNum)
	{
		// A value of 0 clears every entry; any other value drops entries whose required clear
		// count is above UserData.Inst.dynamic.clearStageNum.
		if (stageNum == 0)
		{
			m_bonusData.Clear();
		}
		else
		{
			// Walks backward so that RemoveAt does not shift entries the loop has not reached yet.
			for (int i = m_bonusData.Count - 1; i >= 0; i--)
			{
				int chapterNum = m_bonusData[i].stageIndex / 10;
				int rewardNum = m_bonusData[i].stageIndex % 10;
				// For key 32, chapter 3 and reward 2 give (3-1)*20 + (2+1)*10 = 70 cleared stages
				// needed.
				int requireClearStageNum = (chapterNum - 1) * 20 + (rewardNum + 1) * 10;

				if (UserData.Inst.dynamic.clearStageNum < requireClearStageNum)
					m_bonusData.RemoveAt(i);
			}
		}
	}
}
