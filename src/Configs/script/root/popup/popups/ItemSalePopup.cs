/*
 * Sale popup for two in-app purchase rows, a skill (key 200) and a character (key 201). Init loads
 * both rows. InitSkillUI and InitCharUI then resolve each row's itemIdx in the skill or character
 * table and fill labels, icons and prices, showing the won or dollar price group by the store
 * currency. The purchase buttons answer an already maxed skill or owned character with notice 149,
 * and otherwise pass the stored row to PurchaseInApp. Ticking the check box closes the popup, and
 * ClosePopup records the current time as itemSalePopupIgnoreTime.
 */
using UnityEngine;


public class ItemSalePopup : Popup 
{
	//========================
	// UI
	//========================
	public UILabel m_goSkillLevel;
	public UILabel m_goSkillLevelMax;
	public UISprite m_goSkillIcon;
	public UILabel m_goSkillName;
	public UILabel m_goSkillNameMax;
	public UILabel m_goSkillStat;

	public GameObject m_goSkillPriceWon;
	public UILabel m_goSkillPriceWonPrice;
	public UILabel m_goSkillPriceWonOrigin;
	public GameObject m_goSkillPriceDollar;
	public UILabel m_goSkillPriceDollarPrice;
	public UILabel m_goSkillPriceDollarOrigin;
	public UILabel m_goSkillSalePercent;

	public UISprite[] m_goCharIcon;	// 3개
	public UILabel m_goCharName;
	public UILabel m_goCharStat01;
	public UILabel m_goCharStat02;
	public UISprite m_goCharSkillIcon;

	public GameObject m_goCharPriceWon;
	public UILabel m_goCharPriceWonPrice;
	public UILabel m_goCharPriceWonOrigin;
	public GameObject m_goCharPriceDollar;
	public UILabel m_goCharPriceDollarPrice;
	public UILabel m_goCharPriceDollarOrigin;
	public UILabel m_goCharSalePercent;

	public GameObject m_goChecked;

	//========================
	// Const
	//========================
	public const int CSVInAppPurchase_SkillKey = 200;
	public const int CSVInAppPurchase_CharKey = 201;

	//========================
	// Member Variables
	//========================
	private CSVInAppPurchaseInfo m_csvSkill;
	private CSVInAppPurchaseInfo m_csvChar;
	
	//=================================
	// Init
	//=================================
	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);

		// lobby 에서 유저 조건과 저장된 시간값 체크후 팝업 생성, 여기선 무조건 오픈
		if(!CSVManager.Inst.inAppPurchaseInfo.TryGetValue(CSVInAppPurchase_SkillKey, out m_csvSkill))
		{
			Debug.LogError("[ItemSalePopup] Invalid CSVInAppPurchase SkillKey : "+CSVInAppPurchase_SkillKey);
		}
		if(!CSVManager.Inst.inAppPurchaseInfo.TryGetValue(CSVInAppPurchase_CharKey, out m_csvChar))
		{
			Debug.LogError("[ItemSalePopup] Invalid CSVInAppPurchase CharKey : "+CSVInAppPurchase_CharKey);
		}

		InitSkillUI(m_csvSkill);
		InitCharUI(m_csvChar);
		
		m_goChecked.SetActive(false);
	}

	private void InitSkillUI(CSVInAppPurchaseInfo csvInApp)
	{
		// Caching
		int _idx = csvInApp.itemIdx;
		CSVSkillInfo csvSkill = null;
		// The in-app row's itemIdx is a key into skillInfo; an unknown index is logged and leaves
		// the skill section untouched.
		if(!CSVManager.Inst.skillInfo.TryGetValue(_idx, out csvSkill))
		{
			Debug.LogError(string.Format("[ItemSalePopup] InitSkillUI Invalid ItemIdx in CSVInAppPurchase Key={0}, ItemCategory={1}, ItemIdx={2}", csvInApp.key, csvInApp.itemCategory, csvInApp.itemIdx));
			return;
		}

		// UI
		//==========================
		if(csvSkill.level == csvSkill.levelMax)
		{
			m_goSkillLevelMax.gameObject.SetActive(true);
			m_goSkillLevel.gameObject.SetActive(false);
			m_goSkillNameMax.gameObject.SetActive(true);
			m_goSkillName.gameObject.SetActive(false);
		}
		else
		{
			m_goSkillLevelMax.gameObject.SetActive(false);
			m_goSkillLevel.gameObject.SetActive(true);
			m_goSkillNameMax.gameObject.SetActive(false);
			m_goSkillName.gameObject.SetActive(true);
		}
		
		m_goSkillIcon.spriteName = csvSkill.spriteNameOn;
		m_goSkillLevel.SetParam(csvSkill.level.ToString());
		m_goSkillName.SetParam(ExLocalization.Instance.GetString(csvSkill.nameKey.ToString()), csvSkill.level);
		m_goSkillNameMax.SetParam(ExLocalization.Instance.GetString(csvSkill.nameKey.ToString()));
		m_goSkillStat.SetKey(csvSkill.statKey.ToString());
		// The stat text needs at least four param entries; each is inserted into the format named
		// by statKey.
		m_goSkillStat.SetParam(csvSkill.param[0].Data.ToString(), csvSkill.param[1].Data.ToString(), csvSkill.param[2].Data.ToString(), csvSkill.param[3].Data.ToString());
		
		// Only the sale percent depends on the currency; all won and dollar price labels below are
		// filled, so the hidden group still holds current values.
		if(Prime31.IABManager.Inst.currencyCode == Prime31.IABManager.CurrencyCode.KRW)		// IAB
		{
			m_goSkillPriceWon.SetActive(true);
			m_goSkillPriceDollar.SetActive(false);
			
			m_goSkillSalePercent.SetParam(csvInApp.salePriceWonPercent);
		}
		else
		{
			m_goSkillPriceWon.SetActive(false);
			m_goSkillPriceDollar.SetActive(true);
			
			m_goSkillSalePercent.SetParam(csvInApp.salePriceDollarPercent);
		}
		
		m_goSkillPriceWonPrice.SetParam(csvInApp.priceWon);
		m_goSkillPriceWonOrigin.SetParam(csvInApp.originPriceWon);
		m_goSkillPriceDollarPrice.SetParam(csvInApp.priceDollar);
		m_goSkillPriceDollarOrigin.SetParam(csvInApp.originPriceDollar);
	}
	
	private void InitCharUI(CSVInAppPurchaseInfo csvInApp)
	{
		// Caching
		int _idx = csvInApp.itemIdx;
		CSVCharInfo csv = null;
		if(!CSVManager.Inst.charInfo.TryGetValue(_idx, out csv))
		{
			Debug.LogError(string.Format("[ItemSalePopup] InitCharUI Invalid ItemIdx in CSVInAppPurchase Key={0}, ItemCategory={1}, ItemIdx={2}", csvInApp.key, csvInApp.itemCategory, csvInApp.itemIdx));
			return;
		}

		// UI
		//==========================
		string text = string.Format("{0}{1}", csv.charSpriteName, "_00");
		for(int i=0; i<m_goCharIcon.Length; ++i)
		{
			m_goCharIcon[i].spriteName = text;
			m_goCharIcon[i].MakePixelPerfect();
		}
		
		m_goCharName.SetKey(csv.nameKey.ToString());
		m_goCharStat01.SetParam(csv.addPointPercent);
		// A specialSkill of 0 or less, or one missing from skillInfo, leaves the second stat label
		// and skill icon as they were.
		if(csv.specialSkill > 0)
		{
			CSVSkillInfo csvSS = null;
			if(CSVManager.Inst.skillInfo.TryGetValue(csv.specialSkill, out csvSS))
			{
				string skillName = ExLocalization.Instance.GetString(csvSS.nameKey.ToString());
				// Max-level skills use text key 1110 with the name only; others use 1107 with the
				// name and level.
				if(csvSS.level == csvSS.levelMax)
				{
					string msg = string.Format(ExLocalization.Instance.GetString("1110"), skillName);
					m_goCharStat02.SetParam(msg);	// "최고 레벨 \'{0}\' 스킬 사용가능"
				}
				else
				{
					string msg = string.Format(ExLocalization.Instance.GetString("1107"), skillName, csvSS.level.ToString());
					m_goCharStat02.SetParam(msg);	// "\'{0}\' 스킬 Lv.{1} 사용가능"
				}
				m_goCharSkillIcon.spriteName = csvSS.spriteNameOn;
			}
		}
		
		// 가격 프리팹 바꾸기
		if(Prime31.IABManager.Inst.currencyCode == Prime31.IABManager.CurrencyCode.KRW)		// IAB
		{
			m_goCharPriceWon.SetActive(true);
			m_goCharPriceDollar.SetActive(false);
			
			m_goCharSalePercent.SetParam(csvInApp.salePriceWonPercent);
		}
		else
		{
			m_goCharPriceWon.SetActive(false);
			m_goCharPriceDollar.SetActive(true);
			
			m_goCharSalePercent.SetParam(csvInApp.salePriceDollarPercent);
		}
		
		m_goCharPriceWonPrice.SetParam(csvInApp.priceWon);
		m_goCharPriceWonOrigin.SetParam(csvInApp.originPriceWon);
		m_goCharPriceDollarPrice.SetParam(csvInApp.priceDollar);
		m_goCharPriceDollarOrigin.SetParam(csvInApp.originPriceDollar);
	}
	
	//=================================
	// Callback
	//=================================
	public void OnClickedCheckBox()
	{
		// Toggles the check mark and closes at once when it becomes checked; unchecking just
		// clears the mark.
		m_goChecked.SetActive(!m_goChecked.activeSelf);
		
		if(m_goChecked.activeSelf)
		{
			ClosePopup();
		}
	}
	
	public void OnClickedPurchaseSkill()
	{
		// Caching
		CSVInAppPurchaseInfo csvInApp = null;
		// The row and its skill are looked up again only to validate; the purchase still passes
		// m_csvSkill, loaded in Init.
		if(!CSVManager.Inst.inAppPurchaseInfo.TryGetValue(CSVInAppPurchase_SkillKey, out csvInApp))
		{
			Debug.LogError("[ItemSale] Invalid SkillKey : "+CSVInAppPurchase_SkillKey);
			return;
		}
		CSVSkillInfo csvSkill = null;
		if(!CSVManager.Inst.skillInfo.TryGetValue(csvInApp.itemIdx, out csvSkill))
		{
			Debug.LogError(string.Format("[ItemSale] Invalid CSVSkillInfo in InAppPurchase {0},{1}", csvInApp.key, csvInApp.itemIdx));
			return;
		}

		// A skill the user does not own yet has no SkillData and goes straight to purchase; only
		// an owned skill already at levelMax shows notice 149.
		SkillData skillData = UserData.Inst.inven.GetSkillData(csvSkill.skillType);
		if(skillData != null && skillData.level == csvSkill.levelMax)
		{
			PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, 149);		// "최고 레벨입니다."
		}
		else
		{
			UserData.Inst.PurchaseInApp(m_csvSkill);
		}
	}

	public void OnClickedPurchaseChar()
	{
		// Caching
		CSVInAppPurchaseInfo csvInApp = null;
		if(!CSVManager.Inst.inAppPurchaseInfo.TryGetValue(CSVInAppPurchase_CharKey, out csvInApp))
		{
			Debug.LogError("[ItemSale] Invalid SkillKey : "+CSVInAppPurchase_CharKey);
			return;
		}

		Const.InvenCharStatus status = UserData.Inst.inven.GetInvenCharStatus(csvInApp.itemIdx);
		// Purchased and Equipped both count as already owned; any other status proceeds to
		// PurchaseInApp.
		if(status == Const.InvenCharStatus.Purchased || status == Const.InvenCharStatus.Equipped)
		{
			PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, 149);		// "최고 레벨입니다."
		}
		else
		{
			UserData.Inst.PurchaseInApp(m_csvChar);
		}
	}

	public override void ClosePopup()
	{
		// The base close runs first; the ignore time is saved, as Unix time from
		// Help.GetUnixTimeNow, only when the box was checked.
		base.ClosePopup();

		// save
		if(m_goChecked.activeSelf)
		{
			UserData.Inst.userStuff.itemSalePopupIgnoreTime = Help.GetUnixTimeNow();
			UserData.Inst.userStuff.Save();
		}
	}
}
