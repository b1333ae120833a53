/*
 * Opening the popup grants the reward. It marks the bonus stage rewarded, adds the system value's
 * coins, updates achievements and saves, then shows the amount.
 */
using UnityEngine;

//===========================
// BonusStageRewardPopup : a bonus stage's coins, given and recorded when it opens
//===========================
public class BonusStageRewardPopup : Popup
{
	//======================
	// UI
	//======================
	public UILabel m_goCoin;

	///////////////////////////////////
	// Init
	///////////////////////////////////
	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);

		BonusStageRewardParam _param = (BonusStageRewardParam)param;
		// The system value is a float and the cast truncates it, so 150.9 gives 150 coins.
		int coin = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.BonusStageRewardCoin);

		UserData.Inst.bonusStage.SetBonusStageRewarded(_param.chapterNum, _param.index);
		UserData.Inst.AddCoin(coin, Const.LogCoin.GetBonusStageReward);
		UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.BonusStageReward);
		UserData.Inst.Save();

		m_goCoin.SetParam(coin);
	}
}
