using UnityEngine;
using System.Collections.Generic;

//===========================
// PopupManager : opens and closes the popups, found by name
//===========================
public class PopupManager : MonoBehaviour
{
	/// <summary>
	/// Each value indexes m_prefabPopups, so a new type needs its prefab at the same position.
	/// </summary>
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

	// the popups' prefabs, in PopupType's order
	public Popup[] m_prefabPopups;

	// the panel depth of the first popup and the step to the one opened on it
	public int m_depthBase;
	public int m_depthStep;

	// the text of a protocol error: where, error, code
	private const string TextKey_ProtocolError = "197";
	// the open tween: from this scale to the popup's in this time
	private const float OpenTweenScale = 0.8f;
	private const float OpenTweenTime = 0.15f;

	private static PopupManager m_inst = null;

	private List<Popup> m_popups = new List<Popup>();
	private int m_loadingCount = 0;

	public static PopupManager Inst
	{
		get
		{
			// This is looked up once by object name. With no "PopupManager" object in the scene,
			// go is null and GetComponent throws.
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
		get { return m_popups.Count == 0; }
	}

	void Update()
	{
		// the queued notices, one after another
		if (isPopupEmpty)
		{
			string notice = UserData.Inst.userStuff.TakeNotice();
			if (notice != null)
			{
				AddNoticeSimpleText(Notice.Type.Ok, notice);
			}
		}
	}

	// opens the popup of the param's type on the others
	public void AddPopup(PopupParam param, bool playOpenTween = true)
	{
		GameObject go = NGUITools.AddChild(gameObject, m_prefabPopups[(int)param.type].gameObject);
		Popup popup = go.GetComponent<Popup>();
		m_popups.Add(popup);
		// The depth comes from the position in the list, counted after the Add. For example, the
		// third open popup gets m_depthBase + 2 * m_depthStep, which puts it above the earlier
		// ones.
		popup.Init(m_depthBase + m_depthStep * (m_popups.Count - 1), param);

		if (playOpenTween)
		{
			TweenScale tween = UITweener.Begin<TweenScale>(go, OpenTweenTime);
			tween.from = Vector3.one * OpenTweenScale;
			tween.to = Vector3.one;
		}
	}

	// closes the last opened popup of the type
	public void ClosePopup(PopupType type)
	{
		// FindLast means that with two popups of one type, the newest one closes.
		Popup popup = m_popups.FindLast(p => p.type == type);
		if (popup != null)
		{
			popup.ClosePopup();
		}
	}

	// takes the popup away (Popup.ClosePopup)
	public void RemovePopup(Popup popup)
	{
		m_popups.Remove(popup);
		// The object is deactivated at once because Unity's Destroy only takes effect at the end
		// of the frame.
		popup.gameObject.SetActive(false);
		Destroy(popup.gameObject);
	}

	// takes every popup away, with no answer
	public void ClosePopupAll()
	{
		while (m_popups.Count > 0)
		{
			// This always takes index 0, since RemovePopup shrinks the list. The loop ends when
			// the list is empty.
			RemovePopup(m_popups[0]);
		}
		// The count is reset so that the next AddLoading opens a new Loading popup.
		m_loadingCount = 0;
	}

	// the Loading popup stays until every caller closes it
	public void AddLoading()
	{
		// Only the first of nested callers opens the popup. For example, two AddLoading calls need
		// two CloseLoading calls before it closes.
		if (m_loadingCount++ == 0)
		{
			AddPopup(new PopupParam(PopupType.Loading), false);
		}
	}

	public void CloseLoading()
	{
		// An extra call at zero is ignored, so the count never goes below zero.
		if (m_loadingCount > 0 && --m_loadingCount == 0)
		{
			ClosePopup(PopupType.Loading);
		}
	}

	public void AddNoticeSimple(Notice.Type type, int textKey, Popup.Callback func = null, bool playOpenTween = true)
	{
		AddNoticeSimple(type, textKey.ToString(), func, playOpenTween);
	}

	public void AddNoticeSimple(Notice.Type type, string textKey, Popup.Callback func = null, bool playOpenTween = true)
	{
		AddPopup(new NoticeParam(PopupType.Notice, type, null, null, textKey, new object[0], func), playOpenTween);
	}

	// a label with no key shows the text
	public void AddNoticeSimpleText(Notice.Type type, string text, Popup.Callback func = null, bool playOpenTween = true)
	{
		AddPopup(new NoticeParam(PopupType.Notice, type, null, null, string.Empty, new object[] { text }, func), playOpenTween);
	}

	public void AddProtocolErroNotice(int where, int error, int errorCode, Popup.Callback func)
	{
		AddPopup(new NoticeParam(PopupType.Notice, Notice.Type.Ok, null, null, TextKey_ProtocolError, new object[] { where, error, errorCode }, func));
	}

	public void AddShowAdErrorNotice(string message, Popup.Callback func = null)
	{
		AddNoticeSimpleText(Notice.Type.Ok, message, func);
	}
}
