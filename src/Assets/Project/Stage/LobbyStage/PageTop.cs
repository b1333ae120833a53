/*
 * Top bar that redraws hearts, cash and coins from UserData every frame in LateUpdate, and opens
 * the heart shop, cash shop or options popups, or the shop page, from its buttons.
 */
using UnityEngine;

public class PageTop : MonoBehaviour
{
	public UILabel m_goHeartCount;
	public GameObject m_goHeartCharge;
	public UILabel m_goHeartTimeLeftTime;
	public UILabel m_goCashCount;
	public UILabel m_goCoinCount;
	
	public void LateUpdate() {
		// heart
		int heartCount = UserData.Inst.GetHeartCount();
		// At 5 or more hearts, the recharge timer is hidden.
		if(heartCount >= 5) {
			m_goHeartCount.SetParam(heartCount);
			m_goHeartCharge.SetActive(false);
		}
		else {
			m_goHeartCount.SetParam(heartCount);
			m_goHeartCharge.SetActive(true);
			int timeLeft = UserData.Inst.GetHeartChargeLeftTime();
			// Seconds left are split into minutes and seconds: 125 gives 2 and 5.
			int min = timeLeft/60;
			int sec = timeLeft%60;
			m_goHeartTimeLeftTime.SetParam(min, sec);
		}
		
		// cash
		m_goCashCount.SetParam(UserData.Inst.cash);
		
		// coin
		m_goCoinCount.SetParam(UserData.Inst.coin);
	}
	
	
	#region Button Event
	public void OnClickedHeart() {
		PopupManager.Inst.AddPopup(new PopupParam(
			PopupManager.PopupType.HeartShop, 
			null), false);
	}
	
	public void OnClickedCash() {
		PopupManager.Inst.AddPopup(new PopupParam(
			PopupManager.PopupType.CashShop, 
			null), false);
	}
	
	public void OnClickedCoin() {
		LobbyStage.Inst.SetPage(LobbyStage.Page.Shop);
	}
	
	public void OnClickedOption() {
		PopupManager.Inst.AddPopup(new PopupParam(
			PopupManager.PopupType.Option, 
			null), false);
	}
	#endregion
}
