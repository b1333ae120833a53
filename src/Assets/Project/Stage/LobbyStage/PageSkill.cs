/*
 * Drives the lobby's skill page: a scrollable grid with one cell per skill type that has a level-1
 * row, three equip slots, and a detail panel with purchase, level-up, equip and unequip buttons,
 * plus a guided tutorial for one skill type. Whenever the page is enabled or reloaded, the slots
 * and grid are rebuilt from UserData and the CSV skill table. Selecting a cell or a filled slot
 * stores the user's current row for that skill in m_csvSkillInfo, and every action button then
 * works on that row. Actions change UserData, refresh only the affected slots and cells, and set
 * m_isModified so the data is saved when the page stops being the active one. Equipping when no
 * open slot is empty takes two clicks: OnClickedEquip raises a focus overlay of slot copies, and
 * the next slot click makes the assignment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PageSkill : PageListPage
{
	/// <summary>
	/// Each value from Select to LevelUp indexes m_goSkillTutorialStep, so Max (4) is the number of
	/// step indicators; None (-1) matches no indicator.
	/// </summary>
	enum TutorialStep {
		None = -1,
		Select,
		Purchase,
		Equip,
		LevelUp,
		
		Max,
	}
	
	/// <summary>
	/// Which tutorial is running; IsTutorial looks only at this, not at the step.
	/// </summary>
	enum TutorialType {
		None = -1,
		PurchaseAndEquip,
		LevelUp,
	}
	
	// scroll panel
	public UIPanel m_goScrollPanel;			// NGUI panel반경때문에 캔버스 영역보다 크다. 전체화면으로 보려면 PageScrollPanel.SetTargetPositionToInitCenter()에 들어갈 수 있는 pos값을 사용
	/// <summary>
	/// Panel position captured in Awake; InitScrollView springs the panel back to it when the page
	/// is left.
	/// </summary>
	private Vector3 m_panelPos;
	public UIScrollView m_goScrollView;
	
	// inven - skill
	public GameObject m_prefabInvenSkill;
	public GameObject m_parentInvenSkill;
	public UIGrid m_goGrid;
	/// <summary>
	/// Pool of grid cells; cells are reused across rebuilds and only created when the pool is too
	/// small.
	/// </summary>
	private List<InvenSkill> m_invenSkill = new List<InvenSkill>();
	
	// storage - skill slot
	public SkillSlot[] m_goSkillSlotList;
	/// <summary>
	/// True between OnClickedEquip and the next slot click, which then assigns the selected skill
	/// instead of showing that slot's info.
	/// </summary>
	private bool m_selectingSkillSlot = false;
	
	public GameObject m_goFocusSkillSlot;
	public GameObject m_goFocusSkillSlotBg;
	/// <summary>
	/// Copies of m_goSkillSlotList shown in the focus overlay; every slot change re-initialises
	/// both lists so they stay in step.
	/// </summary>
	public SkillSlot[] m_goFocusSkillSlotList;
	
	public TutorialTouch[] m_goFocusSkillSlotTouch;
	
	// info - skill
	public GameObject m_goSkillInfo;
	public SkillInfoIcon m_goSkillInfoIcon;
	public UISprite m_goSkillColor;
	public UILabel m_goSkillInfoNameLevel;
	public UILabel m_goSkillInfoNameLevelMax;
	public UILabel m_goSkillInfoCurrStat;
	public UILabel m_goSkillInfoCurrLevel;
	public GameObject m_goSkillInfoNext;
	public UILabel m_goSkillInfoNextStat;
	public UILabel m_goSkillInfoNextLevel;
	public GameObject m_goSkillInfoPurchase;
	public GameObject m_goSkillInfoLevelUp;
	public GameObject m_goSkillInfoEquip;
	public GameObject m_goSkillInfoUnequip;
	public UILabel m_goSkillInfoPurchasePrice;
	public UILabel m_goSkillInfoLevelUpPrice;
	public UIButton m_goSkillInfoEquipBt;
	/// <summary>
	/// The user's current row for the skill shown in the detail panel; null while the panel is
	/// closed.
	/// </summary>
	private CSVSkillInfo m_csvSkillInfo;
	
	// tutorial
	private const Const.SkillType TutorialSkillType = Const.SkillType.MultiShot;
	private const int TextKey_TutorialSkillEquipStart = 43;			// 처음으로 획득한 무기를 인벤토리에 추가한 후 창을 닫으시면 튜토리얼이 계속됩니다.
	private const int TextKey_TutorialSkillEquipComplete = 44;		// 멀티샷 무기 장착 완료! 더욱 강력한 무기를 추가로 장착했습니다!
	private const int TextKey_TutorialSkillLevelUpStart = 136;		// 무기 구매, 장착 완료! 멀티샷 무기를 최고 레벨까지 업을 해볼까요?
	private const int TextKey_TutorialSkillLevelUpComplete = 137;	// 무기 레벨업 완료! 무기 스탯이 크게 증가했습니다.
	public GameObject[] m_goSkillTutorialStep;
	private TutorialStep m_tutorialStep = TutorialStep.None;
	private TutorialType m_tutorialType = TutorialType.None;
	
	/// <summary>
	/// Set by any change to slots or purchases; SetPageMyself(false) saves and clears it.
	/// </summary>
	private bool m_isModified = false;
	
	void Awake() {
		// SetTutorialStep and ResetTutorialStep index this array from 0 to Max-1, so a shorter
		// array would throw there.
		if(m_goSkillTutorialStep.Length != (int)TutorialStep.Max) {
			Debug.LogError(string.Format("[PageSkill] Check LobbyStage goSkillTutorialStep Length : {0}/{1}", m_goSkillTutorialStep.Length, (int)TutorialStep.Max));
		}
		
		// Clears any tutorial state and hides the indicators before the page is first shown.
		ResetTutorialStep();
		
		m_selectingSkillSlot = false;
		m_goFocusSkillSlot.SetActive(false);
		m_goFocusSkillSlotBg.SetActive(false);
		
		// ScrollPanel Pos 초기화
		m_panelPos = m_goScrollPanel.transform.localPosition;
	}
	
	private IEnumerator InitScrollView() {
		// Waits one frame so the reset runs after the rest of this frame's updates.
		yield return null;
		
		m_goScrollView.ResetPosition();
		// Springs the panel back to the position captured in Awake, with strength 35.
		SpringPanel.Begin(m_goScrollPanel.gameObject, m_panelPos, 35);
	}
	
	
	void OnEnable() {
		InitSkillSlot();
		InitInvenSkill();
	}
		
	void LateUpdate() {
		
		// update select skill cell
		for(int i = 0; i < m_invenSkill.Count; ++i) {
			// Highlights the cell whose skill type matches the open detail panel; padding cells
			// have no csv and are never highlighted.
			m_invenSkill[i].SetSelect(m_csvSkillInfo != null 
										&& m_invenSkill[i].csv != null
										&& m_invenSkill[i].csv.skillType == m_csvSkillInfo.skillType);
		}
	}
	
	/// <summary>
	/// Rebuilds slots and grid, then closes the detail panel and any slot-choosing mode.
	/// </summary>
	public override void Reload() {
		base.Reload();
		
		InitSkillSlot();
		InitInvenSkill();
		
		// Skill sub popup
		OnClickedEmptySpace();
	}
	
	public override void SetPageMyself(bool myself)
	{
		base.SetPageMyself(myself);
		
		// On becoming the active page, starts from an unmodified state and decides whether a
		// tutorial should run.
		if(myself) {
			m_isModified = false;
			CheckTutorialSkill();
		}
		else {
			// Started and stopped by name, because Unity's string form of StopCoroutine only stops
			// coroutines that were started with that same string.
			StartCoroutine("InitScrollView");
			
			if(m_isModified) {
				// Both saves run only when this page changed something and UserData also reports
				// normal data as modified.
				if(UserData.Inst.isModifiedNormal) {
					UserData.Inst.Save();
					UserData.Inst.SaveToServer();
				}
				
				m_isModified = false;
			}
			
			// Drops a completion popup that is still waiting out its delay when the page is left.
			StopCoroutine("ShowTutorialCompletePopup");
		}
		
		// Skill sub popup
		OnClickedEmptySpace();
	}
	
	#region SkillSlot
	private void InitSkillSlot() {
		
		// The loop covers the three slots, 0 to 2.
		for(int i = 0; i < 3; ++i) {
			
			// Each slot's unlock level comes from a system-value key offset from
			// ActiveSkillSlotUnlock_T01 by the slot index, which relies on the three keys being
			// consecutive.
			int slotUnlockKey = (int)CSVSystemValue.Key.ActiveSkillSlotUnlock_T01 + i;
			int unlockLevel = (int)Const.Inst.GetSystemValue((CSVSystemValue.Key)slotUnlockKey);
			CSVSkillInfo csv;
			Const.SkillSlotStatus skillSlotStatus = UserData.Inst.GetSkillSlotStatus(i, unlockLevel, out csv);
			
			// The main slot and its focus-overlay copy get identical data.
			m_goSkillSlotList[i].Init(skillSlotStatus, csv, unlockLevel, i, this);
			
			// focus slot
			m_goFocusSkillSlotList[i].Init(skillSlotStatus, csv, unlockLevel, i, this);
		}
	}
	#endregion
	
	#region InvenSkill
	private void InitInvenSkill() {
		// Hides every pooled cell first, so cells left over from a longer previous list stay
		// hidden.
		for(int i = 0; i < m_invenSkill.Count; ++i) {
			m_invenSkill[i].gameObject.SetActive(false);
		}
		
		// 정렬
		SortedDictionary<int, CSVSkillInfo> invenList = new SortedDictionary<int, CSVSkillInfo>();
		foreach(KeyValuePair<int, CSVSkillInfo> pair in CSVManager.Inst.skillInfo) {
			CSVSkillInfo csv = pair.Value;
			if(csv.level == 1) {
				// Sorts by shopOrder, using one level-1 row per skill type; SortedDictionary.Add
				// throws on a duplicate key, so shopOrder must be unique among level-1 rows.
				invenList.Add(csv.shopOrder, csv);
			}
		}
		
		int index = 0;
		foreach(var item in invenList) {
			CSVSkillInfo csv = item.Value;
			
			// Rows of type None are skipped and take no cell.
			if(csv.skillType == (int)Const.SkillType.None) {
				continue;
			}
			
			// Replaces csv with the user's current row for this type, so the cell shows the owned
			// level rather than level 1.
			Const.InvenSkillStatus status = UserData.Inst.GetInvenSkillStatus((Const.SkillType)csv.skillType, out csv);
			if(index >= m_invenSkill.Count) {
				GameObject newSkillIcon = NGUITools.AddChild(m_parentInvenSkill, m_prefabInvenSkill);
				InvenSkill newInvenSkill = newSkillIcon.GetComponent<InvenSkill>(); 
				m_invenSkill.Add(newInvenSkill);
				
				// 하드코딩... 생각나는게 요것 밖에 없다...ㅠㅠ
				UIDragScrollViewDouble scrollView = newInvenSkill.goCollider.gameObject.GetComponent<UIDragScrollViewDouble>();
				if(scrollView == null) {
					scrollView = newInvenSkill.goCollider.gameObject.AddComponent<UIDragScrollViewDouble>();
				}
				
				// Lets a drag that starts on the cell's collider scroll the vertical scroll view.
				scrollView.scrollViewVertical = m_goScrollView;
			}
			
			m_invenSkill[index].Init(status, csv, this);
			m_invenSkill[index].gameObject.SetActive(true);
			++index;
		}
		
		UIGrid goGrid = m_parentInvenSkill.GetComponent<UIGrid>();
		
		// Pads the grid to whole rows plus one extra row; with 7 skills and maxPerLine 4,
		// ceil(7/4)=2 gives 2*4+4 = 12, so 5 empty cells, and with 8 skills it still gives 12, so
		// 4 empty cells.
		int remain = Mathf.CeilToInt((float)index / goGrid.maxPerLine) * goGrid.maxPerLine + goGrid.maxPerLine;
		for(int i = index; i < remain; ++i ) {
			if(index >= m_invenSkill.Count) {
				GameObject newSkillIcon = NGUITools.AddChild(m_parentInvenSkill, m_prefabInvenSkill);
				InvenSkill newInvenSkill = newSkillIcon.GetComponent<InvenSkill>(); 
				m_invenSkill.Add(newInvenSkill);
				
				// 하드코딩... 생각나는게 요것 밖에 없다...ㅠㅠ
				UIDragScrollViewDouble scrollView = newInvenSkill.goCollider.gameObject.GetComponent<UIDragScrollViewDouble>();
				if(scrollView == null) {
					scrollView = newInvenSkill.goCollider.gameObject.AddComponent<UIDragScrollViewDouble>();
				}
				
				scrollView.scrollViewVertical = m_goScrollView;
			}
			
			// Padding cells get Empty status and no csv.
			m_invenSkill[index].Init(Const.InvenSkillStatus.Empty, null, this);
			m_invenSkill[index].gameObject.SetActive(true);
			++index;
		}
		
		if(goGrid) {
			// Asks the grid to lay out the active children again.
			goGrid.repositionNow = true;
		}
		else {
			Debug.LogError("[PageSkill] None UIGrid at " + m_parentInvenSkill.name);
		}
	}
	#endregion
	
	#region EquippedSkill, SkillInfo
	/// <summary>
	/// shows the open skill info again in the current language (its name is a key's text given as a param)
	/// </summary>
	public void RefreshSkillInfo() {
		if(m_csvSkillInfo != null) {
			// Selecting again by type re-reads the user's status, so the panel also reflects any
			// change to ownership or level.
			SelectSkillInfo((Const.SkillType)m_csvSkillInfo.skillType);
		}
	}
	
	/// <summary>
	/// 스킬 정보 화면 갱신
	/// </summary>
	/// <param name="skillType">스킬 타입</param>
	private void SelectSkillInfo(Const.SkillType skillType) {

		CSVSkillInfo csv = null;
		// csv comes back as the user's current row for this type, whether or not the skill is
		// owned.
		Const.InvenSkillStatus status = UserData.Inst.GetInvenSkillStatus(skillType, out csv);
		
		if(csv == null) {
			Debug.LogError("[PageSkill] Invalid CSVSkillInfo, skillType = " + skillType);
			return;
		}
		
		// set active
		m_csvSkillInfo = csv;
		// Storing the row here is what OnClickedPurchase, OnClickedEquip, OnClickedUnequip and
		// OnClickedHelp act on.
		m_goSkillInfo.SetActive(true);
		m_goSkillInfoIcon.Init(status, csv);
		
		m_goSkillColor.color = ColorManager.Inst.GetSkillChallengeColor((Const.ChallengeColor)csv.challengeColor);
		
		// At max level, the label without a level number is shown; otherwise the name is shown
		// with the level.
		if(csv.level == csv.levelMax) {
			m_goSkillInfoNameLevel.gameObject.SetActive(false);
			m_goSkillInfoNameLevelMax.gameObject.SetActive(true);
			m_goSkillInfoNameLevelMax.SetParam(ExLocalization.Instance.GetString(csv.nameKey.ToString()));
		}
		else {
			m_goSkillInfoNameLevel.gameObject.SetActive(true);
			m_goSkillInfoNameLevelMax.gameObject.SetActive(false);
			m_goSkillInfoNameLevel.SetParam(ExLocalization.Instance.GetString(csv.nameKey.ToString()), csv.level.ToString());
		}
				
		m_goSkillInfoCurrStat.SetKey(csv.statKey.ToString());
		// Stat text takes four parameters, from param[0] to param[3] of the current row.
		m_goSkillInfoCurrStat.SetParam(csv.param[0].Data.ToString(),
										csv.param[1].Data.ToString(),
										csv.param[2].Data.ToString(),
										csv.param[3].Data.ToString());
		
		m_goSkillInfoCurrLevel.SetParam(csv.level.ToString());
		
		switch(status) {
		case Const.InvenSkillStatus.Locked:			// 보여줄 수 있도록...?
			m_goSkillInfoPurchase.SetActive(false);
			m_goSkillInfoLevelUp.SetActive(false);
			m_goSkillInfoEquip.SetActive(false);
			m_goSkillInfoUnequip.SetActive(false);
			m_goSkillInfoNext.SetActive(false);
			break;
			
		case Const.InvenSkillStatus.NoPurchased:
			m_goSkillInfoPurchase.SetActive(true);
			m_goSkillInfoLevelUp.SetActive(false);
			m_goSkillInfoEquip.SetActive(false);
			m_goSkillInfoUnequip.SetActive(false);
			m_goSkillInfoNext.SetActive(false);
			m_goSkillInfoPurchasePrice.SetParam(csv.price);
			break;
		
		// In the LevelUp states the panel shows the next-level price and stats from
		// GetPurchaseCSV. The Equip button appears when the skill is unequipped, and Unequip
		// appears when it is equipped.
		case Const.InvenSkillStatus.LevelUpAndEquip:
		case Const.InvenSkillStatus.LevelUpAndUnequip:
			CSVSkillInfo purchaseCSV = GetPurchaseCSV(csv);
			if(purchaseCSV!=null) {
				m_goSkillInfoPurchase.SetActive(false);
				m_goSkillInfoLevelUp.SetActive(true);
				m_goSkillInfoEquip.SetActive(status==Const.InvenSkillStatus.LevelUpAndUnequip);
				m_goSkillInfoUnequip.SetActive(status==Const.InvenSkillStatus.LevelUpAndEquip);
				m_goSkillInfoLevelUpPrice.SetParam(purchaseCSV.price);
				
				m_goSkillInfoNext.SetActive(true);
				m_goSkillInfoNextLevel.SetParam(purchaseCSV.level.ToString());
				m_goSkillInfoNextStat.SetKey(purchaseCSV.statKey.ToString());
				m_goSkillInfoNextStat.SetParam(purchaseCSV.param[0].Data.ToString(),
												purchaseCSV.param[1].Data.ToString(),
												purchaseCSV.param[2].Data.ToString(),
												purchaseCSV.param[3].Data.ToString());
			}
			break;
		
		case Const.InvenSkillStatus.LevelMaxAndEquip:
			m_goSkillInfoPurchase.SetActive(false);
			m_goSkillInfoLevelUp.SetActive(false);
			m_goSkillInfoEquip.SetActive(false);
			m_goSkillInfoUnequip.SetActive(true);
			m_goSkillInfoNext.SetActive(false);
			break;
			
		case Const.InvenSkillStatus.LevelMaxAndUnequip:
			m_goSkillInfoPurchase.SetActive(false);
			m_goSkillInfoLevelUp.SetActive(false);
			m_goSkillInfoEquip.SetActive(true);
			m_goSkillInfoUnequip.SetActive(false);
			m_goSkillInfoNext.SetActive(false);
			break;
		
		default:
			Debug.LogError("[PageSkill] Invalid status : " + status);
			break;
		}
		
		// For unequipped states, Equip is enabled only if at least one of the three slots is not
		// Locked.
		if(status == Const.InvenSkillStatus.LevelMaxAndUnequip || status == Const.InvenSkillStatus.LevelUpAndUnequip) {
			// 장착버튼 활성화 여부
			bool isEnableEquip = false;
			for(int i = 0; i < 3; ++i) {
				int slotUnlockKey = (int)CSVSystemValue.Key.ActiveSkillSlotUnlock_T01 + i;
				int unlockLevel = (int)Const.Inst.GetSystemValue((CSVSystemValue.Key)slotUnlockKey);
				CSVSkillInfo _csvSkill;
				Const.SkillSlotStatus skillSlotStatus = UserData.Inst.GetSkillSlotStatus(i, unlockLevel, out _csvSkill);
				
				if(skillSlotStatus != Const.SkillSlotStatus.Locked) {
					isEnableEquip = true;
					break;
				}
			}
			
			m_goSkillInfoEquipBt.isEnabled = isEnableEquip;
		}
	}
	/// <summary>
	/// 다음 레벨의 정보
	/// </summary>
	private CSVSkillInfo GetPurchaseCSV(CSVSkillInfo csv) {
		int findSkillType = csv.skillType;
		// Defaults to level 1, which is the purchase row for a skill not yet owned.
		int findLevel = 1;
		
		CSVSkillInfo myCSV;
		Const.InvenSkillStatus status = UserData.Inst.GetInvenSkillStatus((Const.SkillType)csv.skillType, out myCSV);
		// For an owned skill, the search is for the next level: owned level 3 looks up the level-4
		// row of the same type.
		if(status != Const.InvenSkillStatus.Empty && status != Const.InvenSkillStatus.NoPurchased) {
			findLevel = myCSV.level + 1;
		}
		
		// Linear scan of the whole table, returning the first row that matches both type and
		// level; null when none does, for example past the last level.
		foreach(KeyValuePair<int, CSVSkillInfo> pair in CSVManager.Inst.skillInfo) {
			CSVSkillInfo findCSV = pair.Value;
			if(findCSV.skillType == findSkillType && findCSV.level == findLevel) {
				return findCSV;
			}
		}
		return null;
	}
	
	#endregion
	
	
	#region Button Event
	/// <summary>
	/// In slot-choosing mode, a click assigns the selected skill to the slot; otherwise it opens
	/// the info of the skill already in it.
	/// </summary>
	public void OnClickedSkillSlot(int index) {
		// 선택된 슬롯의 인벤 스킬 정보를 갱신해줌

		if(m_selectingSkillSlot) {
			// 이미 장착된 스킬이 있었음
			CSVSkillInfo prevSkillInSlot = UserData.Inst.GetSkillSlot(index);
			
			// Replaces whatever was in the slot; the previous skill's grid cell is refreshed below
			// so its equipped tag clears.
			UserData.Inst.SetSkillSlot(index, m_csvSkillInfo);
			m_isModified = true;
			
			// 해당 스킬의 인벤 스킬창에서 tag 갱신
			if(prevSkillInSlot != null) {
				UpdateInvenSkillUI((Const.SkillType)prevSkillInSlot.skillType);
			}
			
			UpdateInvenSkillUI((Const.SkillType)m_csvSkillInfo.skillType);
			
			
			int slotUnlockKey = (int)CSVSystemValue.Key.ActiveSkillSlotUnlock_T01 + index;
			int unlockLevel = (int)Const.Inst.GetSystemValue((CSVSystemValue.Key)(int)slotUnlockKey);
			// Both the main slot and its focus copy are re-initialised as Equipped with the newly
			// assigned row.
			m_goSkillSlotList[index].Init(Const.SkillSlotStatus.Equipped, m_csvSkillInfo, unlockLevel, index, this);
			
			// focus slot
			m_goFocusSkillSlotList[index].Init(Const.SkillSlotStatus.Equipped, m_csvSkillInfo, unlockLevel, index, this);
			
			// Reselecting goes through OnClickedEmptySpace, which ends slot-choosing mode and
			// hides the overlay while keeping the panel on the same skill.
			OnClickedInvenSkill((Const.SkillType)m_csvSkillInfo.skillType);
		}
		else {
			CSVSkillInfo csv = UserData.Inst.GetSkillSlot(index);
			// A click on an empty or locked slot outside choosing mode does nothing.
			if(csv == null) {
				return;
			}
			
			OnClickedEmptySpace();
			SelectSkillInfo((Const.SkillType)csv.skillType);
		}
	}
	
	public void OnClickedInvenSkill(Const.SkillType skillType) {
		
		// During a tutorial, clicks on any skill but the tutorial skill are ignored.
		if(IsTutorial() && skillType != TutorialSkillType) {
			return;
		}
		
		OnClickedEmptySpace();
		SelectSkillInfo(skillType);
		
		if(IsTutorial() && m_csvSkillInfo.skillType == (int)TutorialSkillType) {
			// In the purchase-and-equip tutorial, the next step depends on ownership: unbought
			// goes to Purchase, owned goes to Equip.
			if(m_tutorialType == TutorialType.PurchaseAndEquip) {
				CSVSkillInfo csv;
				Const.InvenSkillStatus status = UserData.Inst.GetInvenSkillStatus((Const.SkillType)m_csvSkillInfo.skillType, out csv);
				if(status == Const.InvenSkillStatus.NoPurchased) {
					SetTutorialStep(TutorialStep.Purchase);
				}
				else {
					SetTutorialStep(TutorialStep.Equip);
				}
			}
			else if(m_tutorialType == TutorialType.LevelUp) {
				SetTutorialStep(TutorialStep.LevelUp);
			}
		}
	}
	
	/// <summary>
	/// Closes the detail panel and clears every selection state; during a tutorial it also returns
	/// the guide to the Select step.
	/// </summary>
	public void OnClickedEmptySpace() {
		m_goSkillInfo.SetActive(false);
		m_csvSkillInfo = null;
		m_selectingSkillSlot = false;
		m_goFocusSkillSlot.SetActive(false);
		m_goFocusSkillSlotBg.SetActive(false);
		
		if(IsTutorial()) {
			SetTutorialStep(TutorialStep.Select);
		}
	}
	
	/// <summary>
	/// Level-up shares the purchase path, because GetPurchaseCSV picks level 1 for an unowned skill
	/// or the next level for an owned one.
	/// </summary>
	public void OnClickedLevelUp() {
		OnClickedPurchase();
	}
	
	/// <summary>
	/// Static, so it depends on no instance; for this YesNo notice, 2 is the yes result.
	/// </summary>
	private static void OnCallbackGotoShop(int ret) {
		if(ret == 2) {		// yes
			LobbyStage.Inst.SetPage(LobbyStage.Page.Shop);
		}
	}
	
	/// <summary>
	/// For the tutorial popup, 0 is the yes result; it returns the lobby to its initial page.
	/// </summary>
	private static void OnCallbackGotoGame(int ret) {
		if(ret == 0) {		// yes
			LobbyStage.Inst.SetPage(LobbyStage.InitPage);
		}
	}
	
	public void OnClickedPurchase() {
		
		if(m_csvSkillInfo == null) {
			Debug.LogError("[PageSkill] Invalid m_csvSkillInfo");
			return;
		}
		
		// The row bought here is the next one: level 1 for a new skill, owned level + 1 for a
		// level-up.
		CSVSkillInfo purchaseCSV = GetPurchaseCSV(m_csvSkillInfo);
		
		// A price equal to the coin total is allowed; only a higher price opens the notice (text
		// key 14) that offers the shop.
		if(purchaseCSV.price > UserData.Inst.coin) {
			PopupManager.Inst.AddNoticeSimple(Notice.Type.YesNo, 14, OnCallbackGotoShop, false);
			return;
		}
		
		UserData.Inst.PurchaseSkill(purchaseCSV);
		m_isModified = true;
		
		// 해당 스킬이 장착된 것이 있는지... 장착된 것이 있었다면 해당 슬롯도 바꿔줘야 한다
		for(int i = 0; i < 3; ++i) {
			// If the bought skill is equipped, its slot has to show the new row; only the first
			// matching slot is updated.
			CSVSkillInfo equippedSkill = UserData.Inst.GetSkillSlot(i);
			if(equippedSkill == null) continue;
			
			if(equippedSkill.skillType == m_csvSkillInfo.skillType) {
				int slotUnlockKey = (int)CSVSystemValue.Key.ActiveSkillSlotUnlock_T01 + i;
				int unlockLevel = (int)Const.Inst.GetSystemValue((CSVSystemValue.Key)slotUnlockKey);
				m_goSkillSlotList[i].Init(Const.SkillSlotStatus.Equipped, purchaseCSV, unlockLevel, i, this);
				
				// focus slot
				m_goFocusSkillSlotList[i].Init(Const.SkillSlotStatus.Equipped, purchaseCSV, unlockLevel, i, this);
				break;
			}
		}
		
		// Refreshes the grid cell, then reopens the panel so it shows the new level and the next
		// price.
		UpdateInvenSkillUI((Const.SkillType)purchaseCSV.skillType);
		
		OnClickedEmptySpace();
		SelectSkillInfo((Const.SkillType)purchaseCSV.skillType);
		
		if(IsTutorial() && purchaseCSV.skillType == (int)TutorialSkillType) {
			if(m_tutorialType == TutorialType.PurchaseAndEquip) {
				SetTutorialStep(TutorialStep.Equip);
			}
			else if(m_tutorialType == TutorialType.LevelUp) {
				// Completing one purchase while in the level-up tutorial ends that tutorial, and
				// the flag is saved in userStuff.
				StartCoroutine("ShowTutorialCompletePopup", TextKey_TutorialSkillLevelUpComplete);
				ResetTutorialStep();
				UserData.Inst.userStuff.showTutorialSkillLevelUp = true;
				UserData.Inst.userStuff.Save();
			}
		}
	}
	
	private IEnumerator ShowTutorialCompletePopup(int textKey) {
		
		// The popup appears after a 0.7 s delay.
		yield return new WaitForSeconds(0.7f);
		
		PopupManager.Inst.AddPopup(new TutorialGameParam(
				PopupManager.PopupType.TutorialGame, textKey, TutorialGamePopup.Status.Good,
			OnCallbackGotoGame), false);
	}
	
	public void OnClickedEquip() {
		if(m_csvSkillInfo == null) {
			Debug.LogError("[PageSkill] Invalid m_csvSkillInfo");
			return;
		}
		
		// Entering choosing mode before the loop lets OnClickedSkillSlot take its assignment
		// branch.
		m_selectingSkillSlot = true;
		
		// 빈 슬롯이 있으면 알아서 넣어주자... 사용자가 번거로울듯
		for(int i = 0; i < 3; ++i) {
			// Auto-fills the lowest-index slot that is empty and has Open status.
			CSVSkillInfo skillInSlot = UserData.Inst.GetSkillSlot(i);
			// 최초 오픈된 슬롯인 경우에만 자동으로 채워줌
			if(skillInSlot == null && m_goSkillSlotList[i].status == Const.SkillSlotStatus.Open) {
				OnClickedSkillSlot(i);
				
				// m_csvSkillInfo is set again here because OnClickedSkillSlot ends by reselecting
				// the same skill.
				if(IsTutorial() && m_csvSkillInfo.skillType == (int)TutorialSkillType) {
					if(m_tutorialType == TutorialType.PurchaseAndEquip) {
						// The equip tutorial finishes only on this auto-fill path, and its
						// completion flag is saved.
						StartCoroutine("ShowTutorialCompletePopup", TextKey_TutorialSkillEquipComplete);
						ResetTutorialStep();
						UserData.Inst.userStuff.showTutorialSkillEquip = true;
						UserData.Inst.userStuff.Save();
					}
				}
				
				return;
			}
		}
		
		// 슬롯이 가득챘음... 이러문 새로운 스킬을 장착할 수 없는!!
		m_goFocusSkillSlot.SetActive(true);
		// No empty open slot: the overlay shows every slot that is not locked, so the user can
		// pick one to replace.
		m_goFocusSkillSlotBg.SetActive(true);
		
		for(int i = 0; i < 3; ++i) {
			if(m_goFocusSkillSlotList[i].status != Const.SkillSlotStatus.Locked) {
				m_goFocusSkillSlotList[i].gameObject.SetActive(true);
			}
			else {
				m_goFocusSkillSlotList[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void OnClickedUnequip() {
		if(m_csvSkillInfo == null) {
			Debug.LogError("[PageSkill] Invalid m_csvSkillInfo");
			return;
		}
		
		// Clears only the first slot holding this skill type and returns both slot widgets to
		// Open.
		for(int i = 0; i < 3; ++i) {
			CSVSkillInfo skillInSlot = UserData.Inst.GetSkillSlot(i);
			if(skillInSlot == null) continue;
			
			if(skillInSlot.skillType == m_csvSkillInfo.skillType) {
				UserData.Inst.ResetSkillSlot(i);
				m_isModified = true;
				
				int slotUnlockKey = (int)CSVSystemValue.Key.ActiveSkillSlotUnlock_T01 + i;
				int unlockLevel = (int)Const.Inst.GetSystemValue((CSVSystemValue.Key)slotUnlockKey);
				m_goSkillSlotList[i].Init(Const.SkillSlotStatus.Open, null, unlockLevel, i, this);
				m_goFocusSkillSlotList[i].Init(Const.SkillSlotStatus.Open, null, unlockLevel, i, this);
				
				UpdateInvenSkillUI((Const.SkillType)m_csvSkillInfo.skillType);
				break;
			}
		}
		
		OnClickedEmptySpace();
	}
	
	public void OnClickedHelp() {
		
		if(m_csvSkillInfo == null) {
			Debug.LogError("[PageSkill] Invalid m_csvSkillInfo");
			return;
		}
		
		// YesNo notice with text key "169"; a yes opens the skill preview.
		PopupManager.Inst.AddNoticeSimple(Notice.Type.YesNo, "169", OnCallbackHelp, false);
	}
	
	private static void OnCallbackHelp(int ret) {
		if(ret == 2) {		// yes
			// Static callback, so it reaches the page through LobbyStage's page list at the Skill
			// index.
			PageSkill pageSkill = (PageSkill)LobbyStage.Inst.pageList.pageList[(int)LobbyStage.Page.Skill];
			if(pageSkill != null) {
				pageSkill.ShowSkillPreview();
			}
		}
	}
	
	public void ShowSkillPreview() {
		// URL table indexed by skill type; a URL is opened only when the entry is not empty.
		string preivewURL = Const.Inst.SkillPreviewURL[m_csvSkillInfo.skillType];
		if(preivewURL != string.Empty) {
			Application.OpenURL(preivewURL);
		}
	}
	#endregion
	 
	
	private void UpdateInvenSkillUI(Const.SkillType skillType) {
		CSVSkillInfo csv;
		Const.InvenSkillStatus status = UserData.Inst.GetInvenSkillStatus(skillType, out csv);
		
		// Re-initialises only the first cell with the matching type, using the user's current
		// status and row.
		for(int i = 0; i < m_invenSkill.Count; ++i) {
			if(m_invenSkill[i].csv.skillType == csv.skillType) {
				m_invenSkill[i].Init(status, csv, this);
				break;
			}
		}
	}
	
	private void CheckTutorialSkill() {
		// The equip tutorial is checked first; the level-up tutorial runs only if equip is not
		// due.
		if(UserData.Inst.IsEnableTutorialSkillEquip()) {
			m_tutorialType = TutorialType.PurchaseAndEquip;
			PopupManager.Inst.AddPopup(new TutorialGameParam(
				PopupManager.PopupType.TutorialGame, TextKey_TutorialSkillEquipStart, TutorialGamePopup.Status.Normal,
				null), false);
			SetTutorialStep(TutorialStep.Select);
		}
		else if(UserData.Inst.IsShowTutorialSkillLevelUp()) {
			m_tutorialType = TutorialType.LevelUp;
			PopupManager.Inst.AddPopup(new TutorialGameParam(
				PopupManager.PopupType.TutorialGame, TextKey_TutorialSkillLevelUpStart, TutorialGamePopup.Status.Normal,
				null), false);
			SetTutorialStep(TutorialStep.Select);
		}
		else {
			ResetTutorialStep();
		}
	}
	
	private void SetTutorialStep(TutorialStep step) {
		m_tutorialStep = step;
		
		// Activates only the indicator at index step; None activates none.
		for(int i = 0; i < (int)TutorialStep.Max; ++i) {
			m_goSkillTutorialStep[i].SetActive(step == (TutorialStep)i);
		}
	}

	/// <summary>
	/// Clearing the type ends tutorial mode, because IsTutorial reads only the type.
	/// </summary>
	private void ResetTutorialStep() {
		m_tutorialType = TutorialType.None;
		m_tutorialStep = TutorialStep.None;
		
		for(int i = 0; i < (int)TutorialStep.Max; ++i) {
			m_goSkillTutorialStep[i].SetActive(false);
		}
	}
	
	private bool IsTutorial() {
		return !(m_tutorialType == TutorialType.None);
	}
}
