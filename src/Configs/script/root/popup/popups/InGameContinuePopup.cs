/*
 * Offers two paid ways to continue a game. One uses the cash price from the continue table row
 * that matches the continue count. The other is a cheaper system-value price unlocked by watching
 * an ad while its cooldown is over. Each path sends a user without enough cash to the cash shop,
 * asks for Yes/No confirmation, then spends cash, saves and runs WaitSaveAndContinue. That
 * coroutine closes the popup only after the server save has answered.
 */
using UnityEngine;
using System.Collections;

public class InGameContinuePopup : Popup 
{
	//======================
	// UI
	//======================
	public UILabel m_goPrice;
	public UILabel m_goPriceOrigin;
	public GameObject m_goSale;
	
	public GameObject m_goShowAdEnable;
	public GameObject m_goShowAdDisable;
	public UILabel m_goShowAdPrice;		// const(구매가)
	public UILabel m_goShowAdPriceOrigin;	// csv(정가)
	
	//======================
	// Member Variables
	//======================
	private CSVInGameContinueInfo m_csv;
	
	///////////////////////////////////
	// Init
	///////////////////////////////////
	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);

		// 게임 컨티뉴 횟수로 구매가 얻기
		InGameContinueParam _param = (InGameContinueParam)param;
		m_csv = null;
		// Keeps the last row in list order whose key is at most the continue count; with rows
		// keyed 1, 3, 5 in that order and a count of 4, the loop ends on the row keyed 3.
		for (int i = 0; i < CSVManager.Inst.inGameContinueInfo.Count; ++i)
		{
			CSVInGameContinueInfo _csv = CSVManager.Inst.inGameContinueInfo[i];
			if (_csv.key <= _param.continueCount)
			{
				m_csv = _csv;
			}
		}
		
		if (m_csv == null)
		{
			Debug.LogError("[InGameContinuePopup] Invalid CSVInGameContinueInfo, m_csv is NULL!! count : " + _param.continueCount);
		}

		// update UI
		m_goPrice.SetParam(m_csv.priceCash);
		m_goPriceOrigin.SetParam(m_csv.priceCashOrigin);
		m_goSale.SetActive(m_csv.priceCash < m_csv.priceCashOrigin);
		
		// A zero charge left time means the ad discount is available; its price comes from the
		// system value, while the origin price still comes from the table row.
		if(UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.GameContinueSaleAd) == 0)
		{
			m_goShowAdEnable.SetActive(true);
			m_goShowAdDisable.SetActive(false);
			
			int _priceCash = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CashPriceByGameContinueSaleAd);
			m_goShowAdPrice.SetParam(_priceCash);
			m_goShowAdPriceOrigin.SetParam(m_csv.priceCashOrigin);
		}
		else
		{
			m_goShowAdEnable.SetActive(false);
			m_goShowAdDisable.SetActive(true);
		}
	}
	
	
	//===============================
	// Callback
	//===============================
	public void OnClickedContinue()
	{
		int _price = m_csv.priceCash;
		if (UserData.Inst.cash < _price)
		{
			// to cashshop
			PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.CashShop, null));
		}
		else
		{
			// confirm
			string _msg = string.Format(ExLocalization.Instance.GetString("156"), _price);
			PopupManager.Inst.AddNoticeSimpleText(Notice.Type.YesNo, _msg, OnCallbackContinueConfirm);
		}
	}
	
	public void OnCallbackContinueConfirm(int ret)
	{
		if (ret == (int)Notice.ReturnNotice.Yes)
		{
			// 결제하고 쌓여있는 데이터 저장
			int _price = m_csv.priceCash;
			UserData.Inst.UseCash(_price, Const.LogCash.UseContinue);
			UserData.Inst.Save();
			
			// Started by name, so renaming WaitSaveAndContinue breaks this call without a compile
			// error.
			StartCoroutine("WaitSaveAndContinue");
		}
	}
	
	public void OnClickedContinueShowAd()
	{
		int _price = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CashPriceByGameContinueSaleAd);
		if(UserData.Inst.cash < _price)
		{
			// go to cashshop
			PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.CashShop, null));
		}
		else
		{
			// While the ad cooldown is running the click does nothing; the confirm callback
			// repeats the check before the ad is shown.
			if(UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.GameContinueSaleAd) == 0)
			{
				string _msg = string.Format(ExLocalization.Instance.GetString("156"), _price);
				PopupManager.Inst.AddNoticeSimpleText(Notice.Type.YesNo, _msg, OnCallbackContinueShowAdConfirm);
			}
		}
	}
	
	public void OnCallbackContinueShowAdConfirm(int ret)
	{
		if(ret == (int)Notice.ReturnNotice.Yes && UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.GameContinueSaleAd) == 0)
		{
			AdwareManager.Inst.OnClickedShowAd(AdwareManager.AdType.GameContinueSaleCash, onAdCallbackContinueSale);
		}
	}
	
	public void onAdCallbackContinueSale(AdwareManager.AdResult ret, string errMsg)
	{
		// Cash is rechecked after the ad, and SetChargeTime restarts the ad discount cooldown
		// before the cash is spent.
		if(ret == AdwareManager.AdResult.RewardOk)
		{
			// 보상확인후 결제할 재화가 있는지 확인
			int _price = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CashPriceByGameContinueSaleAd);
			if(UserData.Inst.cash < _price)
			{
				// to cashshop
				PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.CashShop, null));
			}
			else
			{
				UserData.Inst.SetChargeTime(UserDynamic.ChargeTimeType.GameContinueSaleAd);
				UserData.Inst.UseCash(_price, Const.LogCash.UseContinueShowAdSale);
				UserData.Inst.Save();
				StartCoroutine("WaitSaveAndContinue");
			}
		}
		else
		{
			// Any result other than RewardOk shows the ad error notice with the given message and
			// spends nothing.
			PopupManager.Inst.AddShowAdErrorNotice(errMsg);
		}
	}
	
	
	IEnumerator WaitSaveAndContinue()
	{
		PopupManager.Inst.AddLoading();

		// wait save
		UserData.Inst.SaveToServer(true);
		// Polls once per frame until the network manager reports no pending response, then keeps
		// the loading popup up for one more second.
		while(NetworkManager.Inst.WaitingResponse())
		{
			yield return null;
		}
		
		// wait display
		yield return new WaitForSeconds(1f);
		
		PopupManager.Inst.CloseLoading();
		OnClickedOk();
	}
}
