using UnityEngine;
using System.Collections.Generic;

//===========================
// StageInfoPopup : a stage's number, best point and stars, and with Facebook the friends' points there
// (asked of the server when the ranks kept are older than an hour); Play starts it
//===========================
public class StageInfoPopup : Popup
{
	//======================
	// UI
	//======================
	public UILabel m_goStageNum;
	public UILabel m_goPoint;
	public IconStar[] m_goStar;
	public UIGrid m_grid;
	public GameObject m_prefabRanking;		// FriendRanking

	private int m_stageNum;
	private int m_point;

	///////////////////////////////////
	// Init
	///////////////////////////////////
	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);

		StageInfoParam _param = (StageInfoParam)param;
		m_stageNum = _param.stageNum;
		m_point = _param.point;
		m_goStageNum.SetParam(_param.stageNum);
		m_goPoint.SetParam(_param.point);
		for (int i = 0; i < m_goStar.Length; ++i)
		{
			// Stars below _param.star light up. For example, a star value of 2 lights the first
			// two.
			m_goStar[i].SetStatus(i < _param.star ? IconStar.Status.Enable : IconStar.Status.Disable);
		}

		if (UserData.Inst.isFacebookId)
		{
			if (UserData.Inst.friend.ContainStageRank(m_stageNum))
			{
				ShowRanking();
			}
			else
			{
				// The coroutine runs on ProtocolManager, so the request goes on even if this popup
				// is destroyed first.
				ProtocolManager.Inst.StartCoroutine(ProtocolManager.Inst.GetFriendStageRank(m_stageNum, OnCallbackStageRank));
			}
		}
	}

	private void OnCallbackStageRank(int ret, ProtocolError error, int errorCode)
	{
		// Unity's == treats a destroyed popup as null, so a reply that arrives after closing does
		// nothing.
		if (this != null && ret == (int)ProtocolState.Ok)
		{
			ShowRanking();
		}
	}

	// the best first; the server holds the friends' points, the player's own best joins them with no friend's id
	private void ShowRanking()
	{
		List<FriendStageRank> ranks = new List<FriendStageRank>(UserData.Inst.friend.GetStageRank(m_stageNum));
		// Only a stage with points adds the player's own row.
		if (m_point > 0) ranks.Add(new FriendStageRank(string.Empty, m_point));
		ranks.Sort(FriendStageRank.SortDescByGamePoint);
		UserAccount account = UserData.Inst.account;
		for (int i = 0; i < ranks.Count; ++i)
		{
			FacebookFriendInfo info = UserData.Inst.friend.GetFriend(ranks[i].id);
			// Any row whose id gives no friend info is shown as the player's own. The player's
			// empty id is one such row.
			bool myself = info == null;
			FriendRanking row = NGUITools.AddChild(m_grid.gameObject, m_prefabRanking).GetComponent<FriendRanking>();
			// Ranks start at 1 and follow the descending sort above.
			row.Init(i + 1, new StageRankData(myself, ranks[i].gamePoint, myself ? account.userName : info.name, account.iconName,
				myself ? account.profile : UserData.Inst.friend.GetProfileTexture(ranks[i].id)));
			UserData.Inst.friend.RequestProfileTexture(ranks[i].id);	// a friend's picture not loaded yet shows at the next opening
		}
		// This lays out the rows added above.
		m_grid.Reposition();
	}

	///////////////////////////////////
	// Callback
	///////////////////////////////////
	public void OnClickedPlay()
	{
		OnClickedOk();
		StageInfo.PlayStage(m_stageNum);
	}
}
