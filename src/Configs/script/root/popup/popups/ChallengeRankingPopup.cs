/*
 * Builds one FriendRanking row per entry of the friends' challenge ranks, in the list's order,
 * with rank numbers starting at 1. It then lays out the grid once.
 */
using UnityEngine;
using System.Collections.Generic;

//===========================
// ChallengeRankingPopup : the friends' challenge records, best first
//===========================
public class ChallengeRankingPopup : Popup
{
	//======================
	// UI
	//======================
	public UIGrid m_grid;
	public GameObject m_prefabRanking;		// FriendRanking

	///////////////////////////////////
	// Init
	///////////////////////////////////
	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);

		List<FriendChallengeRank> ranks = UserData.Inst.friend.challengeRank;
		for (int i = 0; i < ranks.Count; ++i)
		{
			FriendChallengeRank rank = ranks[i];
			CSVCharInfo csv;
			// A charId missing from the table leaves csv null, so the row gets an empty icon name
			// instead of failing.
			CSVManager.Inst.charInfo.TryGetValue(rank.charId, out csv);
			string iconName = (csv != null) ? csv.profileSpriteName : string.Empty;

			// The third entry, at i = 2, is shown as rank 3.
			FriendRanking row = NGUITools.AddChild(m_grid.gameObject, m_prefabRanking).GetComponent<FriendRanking>();
			row.Init(i + 1, new StageRankData(rank.myself, rank.record, rank.name, iconName, UserData.Inst.friend.GetProfileTexture(rank.id)));
			UserData.Inst.friend.RequestProfileTexture(rank.id);	// a friend's picture not loaded yet shows at the next opening
		}
		m_grid.Reposition();
	}
}
