using System;

/// <summary>
/// System values (game settings by key)
/// </summary>
[Serializable]
public class CSVSystemValue
{
    public enum Key
    {
        TimeFriendHeartRequest = 10,
        TutorialBarAngleRange = 20,
        LobbyStageButtonCnt = 30,
        ChallengeEnableStageNum = 40,
        RewardCoinCountByAd = 100,
        CharGachaCoinPrice = 200,
        CharLegendGachaPointPrice = 201,
        CharGachaFreeShowAdCount = 202,
        CharGachaFreeShowAdReduceTime = 203,
        CashPriceByGameContinueSaleAd = 300,
        ActiveSkillSlotUnlock_T01 = 400,
        ActiveSkillSlotUnlock_T02 = 401,
        ActiveSkillSlotUnlock_T03 = 402,
        OFFLINE_ITEM_DEFAULT_COUNT = 500,      // + Const.CountItemType
        InviteFriendCount_01 = 600,            // 600 + 2i : friends to invite
        InviteRewardCoin_01 = 601,             // 601 + 2i : reward coins
        InviteFriendCount_02 = 602,
        InviteRewardCoin_02 = 603,
        InviteFriendCount_03 = 604,
        InviteRewardCoin_03 = 605,
        TimeHeartCharge = 11,                  // seconds to charge one heart back
        TimeActionLogSend = 12,                // seconds between the action log uploads
        TimeCoinAdCharge = 101,                // seconds between the coin ads
        TimeCharGachaFreeCharge = 204,         // seconds between the free gachas
        TimeGameContinueSaleAdCharge = 301,    // seconds between the continue sale ads
        CharGachaPoint = 205,                  // legend gacha points a free or coin gacha gives
        BonusStageRewardCoin = 700,            // coins of a bonus stage's reward
        ItemSalePopupStageNum = 701,           // the lobby offers the item sale from this clear stage
    }

    public int key;
    public string name;
    public float value;
}
