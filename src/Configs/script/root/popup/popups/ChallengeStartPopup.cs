using UnityEngine;

//===========================
// ChallengeStartPopup : the challenge from its saved turn (yes) or from the start (no)
//===========================
public class ChallengeStartPopup : Popup
{
	///////////////////////////////////
	// Callback
	///////////////////////////////////
	public void OnClickedYes()
	{
		StartChallenge(true);
	}

	public void OnClickedNo()
	{
		StartChallenge(false);
	}

	private void StartChallenge(bool useSaveTurn)
	{
		ClosePopup();
		PageChallenge page = (PageChallenge)LobbyStage.Inst.pageList.pageList[(int)LobbyStage.Page.Challenge];
		page.StartChallenge(useSaveTurn);
	}
}
