/*
 * Keeps the player's inventory in memory: owned characters, owned skills with their levels, and a
 * fixed array of count items with one slot per Const.CountItemType value. Each entry carries its
 * own isModified flag. SaveToServer sends only flagged entries, and a successful LoadFromServer
 * clears every flag through SetModifiedFalse. Save and Load mirror the same state into indexed
 * SecurityPlayerPrefs keys. Both loaders fall back to character 1 and move the current character
 * id to 1 when it is not owned. Skill upgrades also refresh the matching skill slots in
 * UserData.Inst.dynamic.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Xml;

public class UserInven {

	string debugName = "UserInven";
	
	List<CharData> m_charData = new List<CharData>();
	public List<CharData> charData {get{return m_charData;}}
	
	List<SkillData> m_skillData = new List<SkillData>();
	public List<SkillData> skillData {get{return m_skillData;}}
	
	/// <summary>
	/// Indexed by (int)Const.CountItemType, with COUNT giving the length, so each enum value below
	/// COUNT has exactly one slot; the constructor fills every slot.
	/// </summary>
	CountItemData[] m_countItemData = new CountItemData[(int)Const.CountItemType.COUNT];
	public CountItemData[] countItemData {get{return m_countItemData;}}
	
	/// <summary>
	/// Scans characters, then skills, then count items and returns true on the first flagged entry.
	/// This relies on every array slot being non-null, which the constructor sets up.
	/// </summary>
	public bool isModified{get{
		for(int i=0; i<m_charData.Count; i++) {
			if(m_charData[i].isModified) {
				return true;
			}
		}
		
		for(int i=0; i<m_skillData.Count; i++) {
			if(m_skillData[i].isModified) {
				return true;
			}
		}
		
		for(int i=0; i<m_countItemData.Length; i++) {
			if(m_countItemData[i].isModified) {
				return true;
			}
		}
		
		return false;
	}}
	
	/// <summary>
	/// Filling every count item slot here lets the loops below call members on each slot without
	/// null checks.
	/// </summary>
	public UserInven () {
		for(int i=0; i<m_countItemData.Length; i++) {
			m_countItemData[i] = new CountItemData();
		}
	}

	/// <summary>
	/// Clears every flag, so the whole inventory counts as already matching the server and
	/// SaveToServer sends empty sections.
	/// </summary>
	public void SetModifiedFalse() {
		
		for(int i=0; i<m_charData.Count; i++) {
			m_charData[i].isModified = false;
		}

		for(int i=0; i<m_skillData.Count; i++) {
			m_skillData[i].isModified = false;
		}

		for(int i=0; i<m_countItemData.Length; i++) {
			m_countItemData[i].isModified = false;
		}
	}
	
	/// <summary>
	/// Flags every entry so the next SaveToServer sends the whole inventory, count items included.
	/// </summary>
	public void SetModified() {
		for(int i=0; i<m_charData.Count; i++) {
			m_charData[i].isModified = true;
		}
		
		for(int i=0; i<m_skillData.Count; i++) {
			m_skillData[i].isModified = true;
		}
		
		for(int i=0; i<m_countItemData.Length; i++) {
			m_countItemData[i].isModified = true;
		}
		
		
	}

	/// <summary>
	/// Returns to the starting inventory: no skills, only character 1, and each count item at its
	/// system default. The flags are cleared first, but the Init calls with true then flag the new
	/// character and every count item, so those are sent on the next upload.
	/// </summary>
	public void Reset(){
		m_charData.Clear();
		m_skillData.Clear();
		for(int i=0; i<m_countItemData.Length; i++) {
			m_countItemData[i].Reset();
		}
		SetModifiedFalse();
		
		CharData charData = new CharData();
		charData.Init(1, true);
		m_charData.Add(charData);
		
		for(int i=0; i<m_countItemData.Length; i++) {
			// Slot i reads its default from key OFFLINE_ITEM_DEFAULT_COUNT plus i, so those keys
			// must be consecutive and in CountItemType order; Load and LoadFromServer use the same
			// rule.
			int defaultItemCount = (int) Const.Inst.GetSystemValue(CSVSystemValue.Key.OFFLINE_ITEM_DEFAULT_COUNT + i);
			m_countItemData[i].Init(defaultItemCount, true);
		}

	}
	
	/// <summary>
	/// Writes a count followed by two-digit indexed keys; for example, the character at index 3
	/// goes to InvenChar_CharId03. Load reads the same key names, so both must change together. The
	/// flags are stored as 1 or 0 so that changes not yet uploaded survive a restart.
	/// </summary>
	public void Save(){
		SecurityPlayerPrefs.SetInt("InvenChar_Count", m_charData.Count);
		for(int i=0; i<m_charData.Count; i++) {
			SecurityPlayerPrefs.SetInt(string.Format("InvenChar_CharId{0:00}", i), m_charData[i].charId);
			SecurityPlayerPrefs.SetInt(string.Format("InvenChar_Modified{0:00}", i), m_charData[i].isModified?1:0);
		}
		
		SecurityPlayerPrefs.SetInt("InvenSkill_Count", m_skillData.Count);
		for(int i=0; i<m_skillData.Count; i++) {
			SecurityPlayerPrefs.SetInt(string.Format("InvenSkill_SkillType{0:00}", i), m_skillData[i].skillType);
			SecurityPlayerPrefs.SetInt(string.Format("InvenSkill_SkillLevel{0:00}", i), m_skillData[i].level);
			SecurityPlayerPrefs.SetInt(string.Format("InvenSkill_Modified{0:00}", i), m_skillData[i].isModified?1:0);
		}
		
		// Count items have no stored count key because the enum fixes the array length.
		for(int i=0; i<m_countItemData.Length; i++) {
			SecurityPlayerPrefs.SetInt(string.Format("InvenCountItem_Count{0:00}", i), m_countItemData[i].count);
			SecurityPlayerPrefs.SetInt(string.Format("InvenCountItem_Modified{0:00}", i), m_countItemData[i].isModified?1:0);
		}
		
	}
	
	/// <summary>
	/// Rebuilds the inventory from the keys written by Save.
	/// </summary>
	public void Load(){
		m_charData.Clear();
		int count = SecurityPlayerPrefs.GetInt("InvenChar_Count", 0);
		for(int i=0; i<count; i++) {
			int charId = SecurityPlayerPrefs.GetInt(string.Format("InvenChar_CharId{0:00}", i), 0);
			// A missing or zero id is skipped, so the list can end up shorter than the stored
			// count.
			if( charId == 0 ) {
				continue;
			}
			
			bool isModified = SecurityPlayerPrefs.GetInt(string.Format("InvenChar_Modified{0:00}", i), 0) == 1 ? true:false;
			
			CharData charData = new CharData();
			charData.Init(charId, isModified);
			m_charData.Add(charData);
		}
		
		// Guarantees at least character 1 when nothing valid was stored.
		if(m_charData.Count == 0) {
			CharData charData = new CharData();
			charData.Init(1, true);
			m_charData.Add(charData);
		}
		
		// This flag ends up true only when no owned character matches the current id, and in that
		// case the current character is switched to 1.
		bool isFindCurrentCharData = true;
		for(int i=0; i<m_charData.Count; i++) {
			if(m_charData[i].charId == UserData.Inst.dynamic.charId) {
				isFindCurrentCharData = false;
			}
		}
		
		if(isFindCurrentCharData) {
			UserData.Inst.dynamic.charId = 1;
		}
		
		m_skillData.Clear();
		int count2 = SecurityPlayerPrefs.GetInt("InvenSkill_Count", 0);
		for(int i=0; i<count2; i++) {
			int skillType = SecurityPlayerPrefs.GetInt(string.Format("InvenSkill_SkillType{0:00}", i), 0);
			int skillLevel = SecurityPlayerPrefs.GetInt(string.Format("InvenSkill_SkillLevel{0:00}", i), 0);
			// Entries with a zero type or level are dropped as missing.
			if(skillType == 0 || skillLevel == 0) {
				continue;
			}
			
			bool isModified = SecurityPlayerPrefs.GetInt(string.Format("InvenSkill_Modified{0:00}", i), 0) == 1 ? true:false;
			
			SkillData skillData = new SkillData();
			skillData.Init(skillType, skillLevel, isModified);
			m_skillData.Add(skillData);
		}
		
			for(int i=0; i<m_countItemData.Length; i++) {
				int defaultItemCount = (int) Const.Inst.GetSystemValue(CSVSystemValue.Key.OFFLINE_ITEM_DEFAULT_COUNT + i);
				// A slot that was never saved falls back to its system default and is flagged,
				// because the flag key defaults to 1, so it is sent to the server on the next
				// upload.
				int itemCount = SecurityPlayerPrefs.GetInt(string.Format("InvenCountItem_Count{0:00}", i), defaultItemCount);
				bool isModified = SecurityPlayerPrefs.GetInt(string.Format("InvenCountItem_Modified{0:00}", i), 1) == 1 ? true:false;
				m_countItemData[i].Init(itemCount, isModified);
			}
		
	}
	
	/// <summary>
	/// Replaces this inventory with data's. Character and skill entries are added as they are
	/// rather than rebuilt with Init, while each count item slot is reset and re-initialised from
	/// data's count and flag. The loop assumes both arrays share the enum-sized length.
	/// </summary>
	public void Copy(UserInven data){
		m_charData.Clear();
		for(int i=0; i<data.charData.Count; i++) {
			m_charData.Add(data.charData[i]);
		}
		
		m_skillData.Clear();
		for(int i=0; i<data.skillData.Count; i++) {
			m_skillData.Add(data.skillData[i]);
		}
		
		for(int i=0; i<m_countItemData.Length; i++) {
			m_countItemData[i].Reset();
			m_countItemData[i].Init(data.countItemData[i].count, data.countItemData[i].isModified);
		}
	}
	
	/// <summary>
	/// Parses a server reply. A null node returns false, and a missing response element returns
	/// true with nothing changed. A non-zero code goes to NetworkManager.Inst.ResponseFail and
	/// returns false. With code 0, the character, skill and count item lists must each be present
	/// or the method returns false, after any earlier lists in that order were already replaced.
	/// </summary>
	public bool LoadFromServer(XmlNode node) {
		if(node == null) {
			Debug.LogError("[UserStage] LoadFromServer node = null");
			return false;
		}
		
		XmlNode response = node.SelectSingleNode("response");
		if(response != null) {
			int code = response.GetInnerValue("code").ToInt();
			if(code == 0) {
				XmlNode characterList = response.SelectSingleNode("data/character_list");
				if(characterList != null) {
					m_charData.Clear();
					XmlNodeList characterListInfoNodeList = characterList.SelectNodes("character");
					foreach (XmlNode characterNode in characterListInfoNodeList) {
						int charId = characterNode.GetAttrValue("id").ToInt();
						CharData charData = new CharData();
						charData.Init(charId, true);
						m_charData.Add(charData);
					}
					
					// One pass looks for both the current character and character 1 and stops once
					// both are found. Character 1 is appended if absent, and the current id falls
					// back to 1 if it is not owned.
					bool isFindCurrentCharData = false;
					bool isFindDefaultCharData = false;
					for(int i=0; i<m_charData.Count; i++) {
						if(UserData.Inst.charId == m_charData[i].charId) {
							isFindCurrentCharData = true;
						}
						if(m_charData[i].charId == 1) {
							isFindDefaultCharData = true;
						}
						if(isFindCurrentCharData && isFindDefaultCharData) {
							break;
						}
					}
					if(isFindDefaultCharData == false) {
						CharData charData = new CharData();
						charData.Init(1, true);
						m_charData.Add(charData);
					}
					if(isFindCurrentCharData == false) {
						UserData.Inst.charId = 1;
					}
				} else {
					return false;
				}
				
				XmlNode skillList = response.SelectSingleNode("data/skill_list");
				if(skillList != null) {
					m_skillData.Clear();
					XmlNodeList skillListInfoNodeList = skillList.SelectNodes("skill");
					foreach (XmlNode skillNode in skillListInfoNodeList) {
						int skillType = skillNode.GetAttrValue("type").ToInt();
						int skillLevel = skillNode.GetAttrValue("level").ToInt();
						SkillData skillData = new SkillData();
						skillData.Init(skillType, skillLevel, true);
						m_skillData.Add(skillData);
					}
				} else {
					return false;
				}
				
				XmlNode countItemList = response.SelectSingleNode("data/countitem_list");
				if(countItemList != null) {
					// Every slot is reset before parsing, so a type missing from the reply keeps
					// whatever Reset leaves.
					for(int i = 0; i < (int)Const.CountItemType.COUNT; i++)
					{
						m_countItemData[i].Reset();
					}
					
					XmlNodeList countItemListInfoNodeList = countItemList.SelectNodes("countitem");
					bool isInvalidData = false;
					foreach (XmlNode countItemNode in countItemListInfoNodeList) {
						int countItemType = countItemNode.GetAttrValue("type").ToInt();
						int countItemCount = countItemNode.GetAttrValue("count").ToInt();
						// The type attribute is used directly as the array index, so it must lie
						// between 0 and COUNT minus 1.
						m_countItemData[countItemType].Init(countItemCount, true);
						// Becomes true once any countitem element is read; with an empty list,
						// every slot takes its system default instead.
						isInvalidData = true;
					}
					
					if (isInvalidData == false)
					{
						// 새 데이터(기본 데이터)
						for (int i = 0; i < (int)Const.CountItemType.COUNT; i++)
						{
							int defaultItemCount = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.OFFLINE_ITEM_DEFAULT_COUNT + i);
							m_countItemData[i].Init(defaultItemCount, true);
						}
					}
				} else {
					return false;
				}
				
				//에러아님
				SetModifiedFalse();
				// Reached only when all three lists were parsed; the flags set by the Init calls
				// above were cleared just before, so the loaded data is not sent back.
				return true;
			} else {
				//에러체크
				NetworkManager.Inst.ResponseFail(code);
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// For characters, skills and count items in turn, adds a 0 or 1 presence field. When it is 1,
	/// also adds a count field and indexed fields for only the flagged entries. For example, with
	/// count item slots 0 and 2 flagged it sends countitemcount 2, countitem_type[0]=0 and
	/// countitem_type[1]=2, each with its count. Flags are left set here.
	/// </summary>
	public void SaveToServer(Post message) {
		List<int> charDataList = new List<int>();
		for(int i=0; i<m_charData.Count; i++){
			if(charData[i].isModified) {
				charDataList.Add(charData[i].charId);
			}
		}
		if(charDataList.Count > 0) {
			Debug.Log("[SaveToServer] UserIneven.CharData!!");
			message.AddField("character", 1);
			message.AddField("charactercount", charDataList.Count);
			for(int i=0; i<charDataList.Count; i++) {
			message.AddField(string.Format("char_id[{0}]", i), charDataList[i]);
			}
		} else {
			message.AddField("character", 0);
		}
		
		List<SkillData> skillDataList = new List<SkillData>();
		for(int i=0; i<m_skillData.Count; i++){
			if(m_skillData[i].isModified) {
				skillDataList.Add(m_skillData[i]);
			}
		}
		if(skillDataList.Count > 0) {
			Debug.Log("[SaveToServer] UserIneven.SkillData!!");
			message.AddField("skill", 1);
			message.AddField("skillcount", skillDataList.Count);
			for(int i=0; i<skillDataList.Count; i++) {
			message.AddField(string.Format("skill_type[{0}]", i), skillDataList[i].skillType);
			message.AddField(string.Format("skill_level[{0}]", i), skillDataList[i].level);
			}
		} else {
			message.AddField("skill", 0);
		}
		
		// Counting first lets countitemcount go ahead of the entries. The second pass numbers
		// fields by sendCount, so field indices stay dense while the value carries the slot index.
		int countItemDataSendCount = 0;
		for(int i=0; i<m_countItemData.Length; i++){
			if(m_countItemData[i].isModified) {
				countItemDataSendCount++;
			}
		}
		if(countItemDataSendCount > 0) {
			Debug.Log("[SaveToServer] UserIneven.CountItemData!!");
			message.AddField("countitem", 1);
			message.AddField("countitemcount", countItemDataSendCount);
			int sendCount = 0;
			for(int i=0; i<m_countItemData.Length; i++){
				if(m_countItemData[i].isModified) {
					message.AddField(string.Format("countitem_type[{0}]", sendCount), i);
					message.AddField(string.Format("countitem_count[{0}]", sendCount), m_countItemData[i].count);
					sendCount++;
				}
			}
		} else {
			message.AddField("countitem", 0);
		}
		
	}
	
	/// <summary>
	/// Ignores an id that is already owned; a new character is flagged for the next upload.
	/// </summary>
	public void AddChar(int charId) {
		bool hasData = false;
		for(int i=0; i<m_charData.Count; i++) {
			if(m_charData[i].charId == charId) {
				hasData = true;
				break;
			}
		}
		if(hasData) {
			return;
		}
		
		CharData charData = new CharData();
		charData.Init(charId, true);
		m_charData.Add(charData);
	}
	
	/// <summary>
	/// Brings a skill up to at least the given level. It adds the skill at level 1 if absent, then
	/// calls UpgradeSkill once per missing level: an owned level 2 skill asked for level 5 gets
	/// three upgrades. A target at or below the current level gives a zero or negative loopCount
	/// and changes nothing. Afterwards it logs an error if the skill is still missing or below the
	/// target, for example when levelMax stopped the upgrades.
	/// </summary>
	public void AddSkill(int skillType, int level) {
		
		SkillData skillData = null;
		skillData = GetSkillData(skillType);
		if(skillData == null) {
			AddSkill(skillType);
		}
		
		skillData = GetSkillData(skillType);
		int currentLevel = skillData.level;
		
		int loopCount = level - currentLevel;
		for(int i=0; i<loopCount; i++) {
			UpgradeSkill(skillType);
		}
		
		skillData = GetSkillData(skillType);
		if(skillData == null) {
			Debug.LogError("[debug] AddSkill Error! GetSkillData is NULL!");
			return;
		}
		
		if(skillData.level < level) {
			Debug.LogError("[debug] AddSkill Error! level is Error!! "+skillData.level+"/"+level);
			return;
		}
	}
	
	/// <summary>
	/// A new skill starts at level 1 and flagged; an existing type is only logged and left
	/// unchanged.
	/// </summary>
	public void AddSkill(int skillType) {
		bool hasData = false;
		for(int i=0; i<m_skillData.Count; i++) {
			if(m_skillData[i].skillType == skillType) {
				hasData = true;
				break;
			}
		}
		if(hasData) {
			Debug.LogError("[UserInven] AddSkill, but has Skill!! skillType : "+skillType);
			return;
		}
		
		SkillData skillData = new SkillData();
		skillData.Init(skillType, 1, true);
		m_skillData.Add(skillData);
	}
	
	/// <summary>
	/// Raises the matching skill by one level, up to csv.levelMax, by running Init again with the
	/// next level. If the skill's key sat in one of the three slots of UserData.Inst.dynamic, that
	/// slot is rewritten with the key read after Init. Logs an error when the skill is missing or
	/// already at its maximum.
	/// </summary>
	public void UpgradeSkill(int skillType) {
		for(int i=0; i<m_skillData.Count; i++) {
			SkillData skillData = m_skillData[i];
			if(skillData.skillType == skillType) {
				int skillIndex = -1;
				// The slot is matched against the key before Init changes the level, then
				// rewritten after it.
				for(int j=0;j<3;j++) {
					if(skillData.csv.key == UserData.Inst.dynamic.GetSkillSlot(j)) {
						skillIndex = j;
						break;
					}
				}
				if(skillData.level < skillData.csv.levelMax) {
					skillData.Init(skillType, skillData.level+1, true);
					if(skillIndex != -1) {
						UserData.Inst.dynamic.SetSkillSlot(skillIndex, skillData.csv.key);
					}
				} else {
					Debug.LogError("[UserInven] UpgradeSkill Error!! Already LevelMax!! SkillType : "+skillType);
				}
				return;
			}
		}
		
		Debug.LogError("[UserInven] UpgradeSkill Error!! Don`t has skill!! SkillType : "+skillType);
	}
	
	/// <summary>
	/// Returns Equipped when the character is owned and equals UserData.Inst.charId, Purchased when
	/// it is owned but not current, and NoPurchased when it is not owned.
	/// </summary>
	public Const.InvenCharStatus GetInvenCharStatus(int charId) {
		for(int i=0; i<m_charData.Count; i++) {
			if(m_charData[i].charId == charId) {
				if(UserData.Inst.charId == charId) {
					return Const.InvenCharStatus.Equipped;
				} else {
					return Const.InvenCharStatus.Purchased;
				}	
			}
		}
		
		return Const.InvenCharStatus.NoPurchased;
	}
	
	/// <summary>
	/// Returns the first skill of that type, or null; AddSkill relies on null meaning the skill is
	/// not owned.
	/// </summary>
	public SkillData GetSkillData(int skillType) {
		for(int i=0; i<m_skillData.Count; i++) {
			if(m_skillData[i].skillType == skillType) {
				return m_skillData[i];
			}
		}
		
		return null;
	}
	
	public CountItemData GetCountItemData(Const.CountItemType type) {
		// Indexing by the enum value throws for values outside 0 to COUNT minus 1; a null slot is
		// only logged and returned as null.
		CountItemData countItemData = m_countItemData[(int)type];
		if(countItemData == null) {
			Debug.LogError("[UserInven] CountItemData is Null, type:"+type);
		}
		return countItemData;
	}
	
	public int GetCountItemCount(Const.CountItemType type) {
		// Depends on GetCountItemData returning the slot that the constructor filled.
		CountItemData countItemData = GetCountItemData(type);
		return countItemData.count;
	}
	
	public void AddCountItem(Const.CountItemType type, int count) {
		CountItemData countItemData = GetCountItemData(type);
		// Passes the amount straight to the slot's Add; any limit on the count is left to
		// CountItemData.
		countItemData.Add(count);
	}
	
	public void UseCountItem(Const.CountItemType type, int discount) {
		CountItemData countItemData = GetCountItemData(type);
		// Logs and returns when the slot is null; otherwise the slot's Use takes the amount.
		if(countItemData == null) {
			Debug.LogError("[UserInven] CountItemType is Empty!! Don`t UseCountItem. CountItemType:"+type);
			return;
		}
		
		countItemData.Use(discount);
	}
}
