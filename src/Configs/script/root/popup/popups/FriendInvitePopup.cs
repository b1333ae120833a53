using UnityEngine;

//===========================
// FriendInvitePopup : the three invite rewards, each given once the player has its number of Facebook
// friends (counted as PageChapter counts them for its invite button)
//===========================
public class FriendInvitePopup : Popup
{
	//======================
	// UI
	//======================
	public UILabel[] m_goFriendCount;		// friends / friends needed
	public UILabel[] m_goRewardCoin;
	public GameObject[] m_goRewarded;

	///////////////////////////////////
	// Init
	///////////////////////////////////
	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		UpdateUI();
	}

	// the friends counted for the reward (up to its need), the need and the coins
	private int GetFriendCount(int index, out int reqInvite, out int coin)
	{
		// Reward index i reads the key 2*i past the first. For example, index 2 reads
		// InviteFriendCount_01 + 4 and InviteRewardCoin_01 + 4, so each count key must sit just
		// before its coin key.
		reqInvite = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.InviteFriendCount_01 + index * 2);
		coin = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.InviteRewardCoin_01 + index * 2);
		// The count is capped at the need, so the label never goes past, say, 5/5. Without a
		// Facebook id it is always 0.
		return UserData.Inst.isFacebookId ? Mathf.Min(UserData.Inst.friend.friendList.Count, reqInvite) : 0;
	}

	private void UpdateUI()
	{
		// This loops over m_goFriendCount's length, so m_goRewardCoin, m_goRewarded and
		// inviteReward need at least as many entries.
		for (int i = 0; i < m_goFriendCount.Length; ++i)
		{
			int reqInvite, coin;
			int curInvite = GetFriendCount(i, out reqInvite, out coin);
			m_goFriendCount[i].SetParam(string.Format("{0}/{1}", curInvite, reqInvite));
			m_goRewardCoin[i].SetParam(coin);
			m_goRewarded[i].SetActive(UserData.Inst.friendInvite.inviteReward[i].Data);
		}
	}

	///////////////////////////////////
	// Callback
	///////////////////////////////////
	public void OnClickedReward(int index)
	{
		int reqInvite, coin;
		if (UserData.Inst.friendInvite.inviteReward[index].Data || GetFriendCount(index, out reqInvite, out coin) < reqInvite)
		{
			return;
		}

		// The reward is marked taken before the coins are added and saved, so a second click
		// returns at the check above.
		UserData.Inst.friendInvite.SetReward(index);
		UserData.Inst.AddCoin(coin, Const.LogCoin.GetInviteReward);
		UserData.Inst.Save();
		UserData.Inst.SaveToServer();
		UpdateUI();
		PopupManager.Inst.AddNoticeSimpleText(Notice.Type.Ok, string.Format(ExLocalization.Instance.GetString("82"), coin));
	}
}
