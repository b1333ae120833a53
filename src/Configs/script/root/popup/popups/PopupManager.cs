using UnityEngine;

//===========================
// PopupManager : opens and closes the popups, found by name
//===========================
public class PopupManager : MonoBehaviour
{
	public enum PopupType
	{
		Loading,
		Notice,
		StageInfo,
		TutorialGame,
		CharGacha,
		BonusStageReward,
		HeartRequest,
		ChallengeStart,
		ChallengeRanking,
		Option,
		Language,
		ItemSale,
		InGameContinue,
		NewInvenSkill,
		NewSkillSlot,
		CashShop,
		HeartShop,
		HeartCharge,
		HeartFriendEmpty,
		FriendInvite,
		FacebookLinkNotice,
	}

	private static PopupManager m_inst = null;

	public static PopupManager Inst
	{
		get
		{
			if (m_inst == null)
			{
				GameObject go = GameObject.Find("PopupManager");
				m_inst = go.GetComponent<PopupManager>();
			}
			return m_inst;
		}
	}

	public bool isPopupEmpty
	{
		get { throw new System.NotImplementedException(); }
	}

	public void AddPopup(PopupParam param, bool showTween = true)
	{
		throw new System.NotImplementedException();
	}

	public void ClosePopup(PopupType type)
	{
		throw new System.NotImplementedException();
	}

	public void ClosePopupAll()
	{
		throw new System.NotImplementedException();
	}

	public void AddLoading()
	{
		throw new System.NotImplementedException();
	}

	public void CloseLoading()
	{
		throw new System.NotImplementedException();
	}

	public void AddNoticeSimple(Notice.Type type, int textKey, Popup.Callback func = null, bool showTween = true)
	{
		throw new System.NotImplementedException();
	}

	public void AddNoticeSimple(Notice.Type type, string textKey, Popup.Callback func = null, bool showTween = true)
	{
		throw new System.NotImplementedException();
	}

	public void AddNoticeSimpleText(Notice.Type type, string text, Popup.Callback func = null, bool showTween = true)
	{
		throw new System.NotImplementedException();
	}

	public void AddProtocolErroNotice(int where, int error, int errorCode, Popup.Callback func)
	{
		throw new System.NotImplementedException();
	}

	public void AddShowAdErrorNotice(string message, Popup.Callback func = null)
	{
		throw new System.NotImplementedException();
	}
}
