/*
 * Debug panel that shows test values each frame and changes them from button handlers. LateUpdate
 * writes the stage-clear count, Time.timeScale, the hit-sound check type and four tuning statics
 * (the pre-ball time-scale add and three GameStage drag-angle values) into UILabels. Each handler
 * edits one of those shared statics or singletons, clamping it to a range. Handlers that touch
 * user data, time scale or CSV reload return early on Release or Review servers. The sound-type
 * and tuning handlers have no such check.
 */
using UnityEngine;

public class _TestClearStageNum : MonoBehaviour {
	public	UILabel		m_goClearStageNum; 
	public	UILabel		m_goTimeScaleNum; 
	public	UILabel		m_goSoundType; 
	public	UILabel		m_goSoundIgnoreTime; 
	public	UILabel		m_goSoundVolumnBallCount; 
	public	UILabel		m_goSoundVolumnDiscountPercent; 
	public	UILabel	m_goSoundVolumnMin;

	/// <summary>
	/// Runs after the frame's Update calls, so the labels show values as they stand after that
	/// frame's changes. Several labels are named for other values: the ball-count label shows
	/// DragAngleFixedTime, and the discount and min labels show DragAngleMin and DragAngleMax. The
	/// {0:f2} format rounds to two decimals, so 0.30000001 shows as 0.30.
	/// </summary>
	void	LateUpdate()
	{
		m_goClearStageNum.text = string.Format ("ClearStageNum : {0}", UserData.Inst.clearStageNum);
		m_goTimeScaleNum.text = string.Format ("TimeScale : {0}", Time.timeScale);
		m_goSoundType.text = SoundManager.Inst.hitOption.checkType.ToString ();
		m_goSoundIgnoreTime.text = string.Format ("PreBallTimeScale : {0}", UserBall.TimeScaleAddAtShowPreBall);
		m_goSoundVolumnBallCount.text = string.Format ("PreBallDragAngleFixedTime : {0:f2}", GameStage.DragAngleFixedTime);
		m_goSoundVolumnDiscountPercent.text = string.Format ("PreBallDragAngleMin : {0:f2}", GameStage.DragAngleMin);
		m_goSoundVolumnMin.text = string.Format ("PreBallDragAngleMax : {0:f2}", GameStage.DragAngleMax);
	}

	public	void	OnClickedClearStageNumPlus()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		// The cap is 20 stages per chapter row. With 5 chapters, max is 100.
		int num = UserData.Inst.clearStageNum + 1;
		int max = CSVManager.Inst.chapterInfo.Count * 20;
		if (num > max) {
			num = max;
		}

		UserData.Inst.TestChangeClearStageNum (num);
	}

	public	void	OnClickedClearStageNumMinus()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		// Unlike the plus handlers, this decrements UserData.Inst.clearStageNum in place before
		// clamping. Only the local copy is clamped to 0, and that copy is what goes to
		// TestChangeClearStageNum.
		int num = --UserData.Inst.clearStageNum;
		if (num < 0) {
			num = 0;
		}

		UserData.Inst.TestChangeClearStageNum (num);
	}

	public	void	OnClickedClearStageNumPlus10()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		// Clamped to the same chapter-based cap as single steps. With 5 chapters and a count of
		// 95, 95 + 10 = 105 becomes 100.
		int num = UserData.Inst.clearStageNum + 10;
		int max = CSVManager.Inst.chapterInfo.Count * 20;
		if (num > max) {
			num = max;
		}

		UserData.Inst.TestChangeClearStageNum (num);
	}

	public	void	OnClickedClearStageNumMinus10()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		// The compound assignment lowers the stored field by 10 first. The result goes into num,
		// which is clamped at 0 before being passed on.
		int num = UserData.Inst.clearStageNum -= 10;
		if (num < 0) {
			num = 0;
		}

		UserData.Inst.TestChangeClearStageNum (num);
	}

	public	void	OnClickedSoundTypeNext()
	{
		// Cycles only the first two enum values: 0 becomes 1, and 1 + 1 = 2 wraps to 0.
		int num = (int)SoundManager.Inst.hitOption.checkType + 1;
		if (num >= 2) {
			num = 0;
		}

		SoundManager.Inst.hitOption.checkType = (SoundManager.SoundHitType)num;
	}

	public	void	OnClickedSoundVolumnPercentMinus()
	{
		// Steps of 0.1 within [0, 100]. Float steps can gather rounding error, which the
		// two-decimal label hides.
		GameStage.DragAngleMin -= 0.1f;
		if (GameStage.DragAngleMin < 0f) {
			GameStage.DragAngleMin = 0f;
		}
	}

	public	void	OnClickedSoundVolumnPercentPlus()
	{
		GameStage.DragAngleMin += 0.1f;
		if (GameStage.DragAngleMin > 100f) {
			GameStage.DragAngleMin = 100f;
		}
	}

	public	void	OnClickedSoundVolumnBallCountMinus()
	{
		// DragAngleFixedTime moves in steps of 0.5, clamped to [0, 100].
		GameStage.DragAngleFixedTime -= 0.5f;
		if (GameStage.DragAngleFixedTime < 0f) {
			GameStage.DragAngleFixedTime = 0f;
		}
	}

	public	void	OnClickedSoundVolumnBallCountPlus()
	{
		GameStage.DragAngleFixedTime += 0.5f;
		if (GameStage.DragAngleFixedTime > 100f) {
			GameStage.DragAngleFixedTime = 100f;
		}
	}

	public	void	OnClickedSoundVolumnMinMinus()
	{
		// DragAngleMax is clamped on its own. Nothing here keeps it at or above DragAngleMin.
		GameStage.DragAngleMax -= 0.1f;
		if (GameStage.DragAngleMax < 0f) {
			GameStage.DragAngleMax = 0f;
		}
	}

	public	void	OnClickedSoundVolumnMinPlus()
	{
		GameStage.DragAngleMax += 0.1f;
		if (GameStage.DragAngleMax > 100f) {
			GameStage.DragAngleMax = 100f;
		}
	}

	public	void	OnClickedSoundIgnoreTimeMinus()
	{
		// Moves by whole units and stops at 0. The plus handler below has no upper limit.
		--UserBall.TimeScaleAddAtShowPreBall;
		if (UserBall.TimeScaleAddAtShowPreBall < 0f) {
			UserBall.TimeScaleAddAtShowPreBall = 0f;
		}
	}

	public	void	OnClickedSoundIgnoreTimePlus()
	{
		++UserBall.TimeScaleAddAtShowPreBall;
	}

	public	void	OnClickedReload()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		// If no stage record exists for the current clear count, one is created with 0 points. It
		// is then saved before reloadCSV is raised.
		if (UserData.Inst.GetStageData (UserData.Inst.clearStageNum) == null) {
			UserData.Inst.UpdateGamePoint (UserData.Inst.clearStageNum, 0);
		}

		UserData.Inst.Save ();

		Const.Inst.reloadCSV = true;
	}

	public	void	OnClickedUserDataReset()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		// After the reset, build-index 0 scene is loaded so the game restarts from its first
		// scene.
		UserData.Inst.Reset ();
		UnityEngine.SceneManagement.SceneManager.LoadScene(0);
	}

	public	void	OnClickedPageChapterDev()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		UserData.Inst.Save();
		// Toggles the dev page-select flag. User data is saved first, and the CSV reload is
		// requested along with the toggle.
		Const.Inst.showPageSelectDev = !Const.Inst.showPageSelectDev;
		Const.Inst.reloadCSV = true;
	}

	public	void	OnClickedTimeScaleAdd()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		// Each press adds 1 on top of the base speed. Two presses from 0 give Time.timeScale = 1 +
		// 2 = 3.
		Const.Inst.timeScaleAdd += 1;

		Time.timeScale = 1.0f + Const.Inst.timeScaleAdd;
	}

	public	void	OnClickedTimeScaleOne()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		// Clearing the add returns Time.timeScale to exactly 1.
		Const.Inst.timeScaleAdd = 0;

		Time.timeScale = 1.0f + Const.Inst.timeScaleAdd;
	}

	public	void	OnClickedHeartCharge()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		// Each grant is tagged with a test log code and saved straight away. The same pattern is
		// used for the coin, cash and item grants below.
		UserData.Inst.AddHeart (5, Const.LogHeart.GetTestCode);
		UserData.Inst.Save ();
	}

	public	void	OnClickedCoinCharge()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		UserData.Inst.AddCoin (100000, Const.LogCoin.GetTestCode);
		UserData.Inst.Save ();
	}

	public	void	OnClickedCashCharge()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		UserData.Inst.AddCash (100, Const.LogCash.GetTestCode);
		UserData.Inst.Save ();
	}

	public	void	OnClickedCountItem01Charge()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		// Adds 10 PowerHammer count items. The next handler does the same for SuperPowerHammer.
		UserData.Inst.inven.AddCountItem (Const.CountItemType.PowerHammer, 10);
		UserData.Inst.Save ();
	}

	public	void	OnClickedCountItem02Charge()
	{
		if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review) {
			return;
		}

		UserData.Inst.inven.AddCountItem (Const.CountItemType.SuperPowerHammer, 10);
		UserData.Inst.Save ();
	}
}
