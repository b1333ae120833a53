using UnityEngine;
using System;
using Assets.SimpleAndroidNotifications;

//===========================
// CharGachaPopup : draws a character, pays the gacha's price and shows what was drawn
//===========================
public class CharGachaPopup : Popup
{
	public enum Type
	{
		Free,
		Normal,
		Legend,
	}

	//======================
	// UI
	//======================
	public UISprite m_goCharIcon;
	public UILabel m_goCharName;

	///////////////////////////////////
	// Init
	///////////////////////////////////
	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);

		CharGachaParam _param = (CharGachaParam)param;
		CSVGachaProb.GachaType gachaType = (_param.gachaType == Type.Legend) ? CSVGachaProb.GachaType.Legend : CSVGachaProb.GachaType.Normal;
		CSVGachaProb gacha = CSVManager.Inst.GetRandomGachaNoDuplication(gachaType) ?? CSVManager.Inst.GetRandomGacha(gachaType);
		CSVCharInfo csv = null;
		if (gacha == null || !CSVManager.Inst.charInfo.TryGetValue(gacha.itemKey, out csv))
		{
			Debug.LogError("[CharGachaPopup] Invalid gacha : " + gachaType);
			return;
		}

		Pay(_param.gachaType);

		// as a character rewarded by the server
		if (UserData.Inst.inven.GetInvenCharStatus(csv.key) == Const.InvenCharStatus.None)
		{
			UserData.Inst.inven.AddChar(csv.key);
			UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.CharAdd);
			UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.CharAll);
			UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.CharSpoonzAll);
			UserData.Inst.userStuff.newPageChar = true;
		}
		UserData.Inst.Save();
		UserData.Inst.SaveToServer();

		m_goCharIcon.spriteName = string.Format("{0}{1}", csv.charSpriteName, "_00");
		m_goCharName.SetKey(csv.nameKey.ToString());
	}

	private void Pay(Type type)
	{
		UserDynamic dynamic = UserData.Inst.dynamic;
		int pointPrice = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharLegendGachaPointPrice);
		switch (type)
		{
		case Type.Free:
			// the next free gacha after the charge time, and the ads that shorten it again
			UserData.Inst.SetChargeTime(UserDynamic.ChargeTimeType.CharGachaFree);
			dynamic.charGachaFreeShowAdCount = 0;
			int leftTime = UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.CharGachaFree);
			NotificationManager.SendWithAppIcon(2, TimeSpan.FromSeconds(leftTime), ExLocalization.Instance.GetString("71"), ExLocalization.Instance.GetString("178"), new Color(137f / 255f, 154f / 255f, 162f / 255f));
			break;

		case Type.Normal:
			UserData.Inst.UseCoin((int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharGachaCoinPrice), Const.LogCoin.UseCharGacha);
			break;

		case Type.Legend:
			dynamic.gachaPoint -= pointPrice;
			break;
		}

		// a free or coin gacha fills the legend gacha's gauge, up to its price (PageShop shows it full at the price)
		if (type != Type.Legend)
		{
			int point = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharGachaPoint);
			dynamic.gachaPoint = Mathf.Min(dynamic.gachaPoint + point, pointPrice);
		}
	}
}
