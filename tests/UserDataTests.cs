/*
 * Tests of UserData: coins and cash, hearts and charge timers, skill slots and the skill
 * inventory, stage and bonus stage status, achievements, saving and loading across a restart, and
 * uploads to the game server. Start waits until the login stage is active. Without a path it
 * resets UserData, so each test begins from the default data. With a path it keeps what the last
 * start saved. ActionLog first saves, then reads the action log back through SecurityPlayerPrefs
 * as (type, log1) pairs.
 */
using System.Collections.Generic;
using System.Linq;
using PlayerStandIn;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class UserDataTests
{
    // the start, until its sign-in has loaded the tables and the local data; a new start is a new player
    static UserData Start(string path = null)
    {
        TestGame.Start(path);
        Assert.True(Engine.RunUntil(() => StageManager.Inst.loginStage.gameObject.activeSelf, 5f));
        // The reset happens only on a fresh start. A restart in a kept folder must read back the
        // saved data.
        if (path == null) UserData.Inst.Reset();
        return UserData.Inst;
    }

    static UserData StartInLobby()
    {
        UserData ud = Start();
        Assert.True(Engine.RunUntil(() => StageManager.Inst.currStage == StageManager.StageType.Lobby && !ProtocolManager.Inst.isWaiting, 30f));
        return ud;
    }

    static int Now { get { return Help.GetUnixTimeNow(); } }

    // the action log as saved: (type, log1) of each entry
    static List<(int, int)> ActionLog()
    {
        UserData.Inst.Save();
        int count = SecurityPlayerPrefs.GetInt("Log_ActionCount", 0);
        // Entry i's keys are Log_Action{i}_Type and Log_Action{i}_Log1, for example
        // Log_Action0_Type. A missing key reads 0.
        return Enumerable.Range(0, count).Select(i => (SecurityPlayerPrefs.GetInt("Log_Action" + i + "_Type", 0), SecurityPlayerPrefs.GetInt("Log_Action" + i + "_Log1", 0))).ToList();
    }

    [Fact]
    public void CoinsAndCashAreAddedAndSpentWithTheirReasonLoggedAndTheTopBarShowsThem()
    {
        UserData ud = StartInLobby();
        ud.AddCoin(500, Const.LogCoin.GetShowAd);
        ud.UseCoin(200, Const.LogCoin.UseCharGacha);
        ud.AddCash(30, Const.LogCash.GetPurchaseInApp);
        ud.UseCash(12, Const.LogCash.UseContinue);
        // 500 - 200 = 300 coins and 30 - 12 = 18 cash.
        Assert.Equal((300, 18), (ud.coin, ud.cash));
        List<(int, int)> log = ActionLog();
        // Spending is logged as a negative log1. Only the last four entries are compared, since
        // the start's own entries come first.
        Assert.Equal(new[] { ((int)Const.LogCoin.GetShowAd, 500), ((int)Const.LogCoin.UseCharGacha, -200), ((int)Const.LogCash.GetPurchaseInApp, 30), ((int)Const.LogCash.UseContinue, -12) },
            log.Skip(log.Count - 4));
    }

    [Fact]
    public void HeartsAboveFiveAreExtraBelowFiveOneChargesBackPerIntervalAndChargeTimersRunFromTheSystemValues()
    {
        UserData ud = Start();
        int interval = TestGame.Value(CSVSystemValue.Key.TimeHeartCharge);
        // Five hearts are full, so no charge runs.
        Assert.Equal((5, 0), (ud.GetHeartCount(), ud.GetHeartChargeLeftTime()));

        // spent below five: the charge starts, one heart per interval, up to five
        ud.AddHeart(-3, Const.LogHeart.UseGameStart);
        Assert.Equal(2, ud.GetHeartCount());
        // Spending to 2 starts a charge with about one interval left. The range allows two seconds
        // for the engine's run.
        Assert.InRange(ud.GetHeartChargeLeftTime(), interval - 2, interval);
        // Moving the charge start back by interval + 5 seconds gives one heart, 3, and leaves
        // about interval - 5 seconds.
        ud.dynamic.SetChargetStartTime(UserDynamic.ChargeTimeType.Heart, Now - interval - 5);
        Assert.Equal(3, ud.GetHeartCount());
        Assert.InRange(ud.GetHeartChargeLeftTime(), interval - 7, interval - 5);
        // Ten intervals back would charge ten, but the count stops at five and the timer at 0.
        ud.dynamic.SetChargetStartTime(UserDynamic.ChargeTimeType.Heart, Now - 10 * interval);
        Assert.Equal((5, 0), (ud.GetHeartCount(), ud.GetHeartChargeLeftTime()));

        // extra hearts don't charge; spending them down to five starts no charge
        ud.AddHeart(3, Const.LogHeart.GetFriendHeart);
        ud.AddHeart(-3, Const.LogHeart.UseGameStart);
        // 5 + 3 = 8 hearts, spent back down to 5, which starts no charge.
        Assert.Equal((5, 0), (ud.GetHeartCount(), ud.GetHeartChargeLeftTime()));
        Assert.Equal(((int)Const.LogHeart.GetFriendHeart, 3), ActionLog().Last(l => l.Item1 == (int)Const.LogHeart.GetFriendHeart));

        // the other timers: ready until set, then their system value counts down
        Assert.Equal(0, ud.GetChargeLeftTime(UserDynamic.ChargeTimeType.CoinAd));
        ud.SetChargeTime(UserDynamic.ChargeTimeType.CoinAd);
        Assert.InRange(ud.GetChargeLeftTime(UserDynamic.ChargeTimeType.CoinAd), TestGame.Value(CSVSystemValue.Key.TimeCoinAdCharge) - 2, TestGame.Value(CSVSystemValue.Key.TimeCoinAdCharge));
        ud.dynamic.SetChargetStartTime(UserDynamic.ChargeTimeType.CoinAd, Now - TestGame.Value(CSVSystemValue.Key.TimeCoinAdCharge));
        Assert.Equal(0, ud.GetChargeLeftTime(UserDynamic.ChargeTimeType.CoinAd));
    }

    [Fact]
    public void SkillSlotsAndInventorySkillsUnlockByClearedStagesAndPurchaseSkillPaysAndLevelsUp()
    {
        UserData ud = Start();
        CSVSkillInfo csv, slot;
        CSVSkillInfo first = CSVManager.Inst.GetSkillInfo((int)Const.SkillType.MultiShot, 1);
        int unlock0 = TestGame.Value(CSVSystemValue.Key.ActiveSkillSlotUnlock_T01);
        int unlock1 = TestGame.Value(CSVSystemValue.Key.ActiveSkillSlotUnlock_T02);
        // One below openStageNum, MultiShot is Locked, and the out row is its level 1 row.
        ud.clearStageNum = first.openStageNum - 1;
        Assert.Equal(Const.InvenSkillStatus.Locked, ud.GetInvenSkillStatus(Const.SkillType.MultiShot, out csv));
        Assert.Same(first, csv);

        ud.clearStageNum = unlock0;
        Assert.Equal(Const.SkillSlotStatus.Open, ud.GetSkillSlotStatus(0, unlock0, out slot));
        // At slot 0's unlock value, slot 1 is still Locked, so its unlock value is higher.
        Assert.Equal(Const.SkillSlotStatus.Locked, ud.GetSkillSlotStatus(1, unlock1, out slot));
        Assert.Equal(Const.InvenSkillStatus.NoPurchased, ud.GetInvenSkillStatus(Const.SkillType.MultiShot, out csv));
        Assert.True(ud.IsEnableTutorialSkillEquip());

        // bought, equipped, levelled up to the top: the slot follows the level
        ud.AddCoin(10000, Const.LogCoin.GetTestCode);
        // PurchaseSkill takes the level's price from the coins and puts the skill in the inventory
        // unequipped.
        ud.PurchaseSkill(first);
        Assert.Equal((10000 - first.price, Const.InvenSkillStatus.LevelUpAndUnequip), (ud.coin, ud.GetInvenSkillStatus(Const.SkillType.MultiShot, out csv)));
        ud.SetSkillSlot(0, csv);
        ud.userStuff.showTutorialSkillEquip = true;
        // Once the equip tutorial is marked shown, it is no longer enabled, and the level-up
        // tutorial shows.
        Assert.False(ud.IsEnableTutorialSkillEquip());
        Assert.True(ud.IsShowTutorialSkillLevelUp());
        Assert.Equal(Const.SkillSlotStatus.Equipped, ud.GetSkillSlotStatus(0, unlock0, out slot));
        Assert.Equal(Const.InvenSkillStatus.LevelUpAndEquip, ud.GetInvenSkillStatus(Const.SkillType.MultiShot, out csv));
        for (int level = 2; level <= first.levelMax; level++)
            ud.PurchaseSkill(CSVManager.Inst.GetSkillInfo(first.skillType, level));
        Assert.Equal(Const.InvenSkillStatus.LevelMaxAndEquip, ud.GetInvenSkillStatus(Const.SkillType.MultiShot, out csv));
        Assert.Equal(first.levelMax, ud.GetSkillSlot(0).level);
        Assert.False(ud.IsShowTutorialSkillLevelUp());
        // The coins lost are the prices of levels 1 to levelMax added together.
        int paid = Enumerable.Range(1, first.levelMax).Sum(l => CSVManager.Inst.GetSkillInfo(first.skillType, l).price);
        Assert.Equal(10000 - paid, ud.coin);

        // Emptying the slot leaves the slot Open with a null row, and the inventory skill at its
        // top level, unequipped.
        ud.ResetSkillSlot(0);
        Assert.Equal(Const.SkillSlotStatus.Open, ud.GetSkillSlotStatus(0, unlock0, out slot));
        Assert.Null(slot);
        Assert.Equal(Const.InvenSkillStatus.LevelMaxAndUnequip, ud.GetInvenSkillStatus(Const.SkillType.MultiShot, out csv));
    }

    [Fact]
    public void StagesOpenByClearStageNumAndUpdateGamePointKeepsTheBestPointStarsAndStarCoins()
    {
        UserData ud = Start();
        CSVStageTable csv = CSVManager.Inst.stageTable[1];
        // The highest point is blockCount times the largest multiplier percent.
        int max = csv.blockCount * CSVManager.Inst.gamePointMultiTable.Max(m => m.multiplePercent);
        // A star's point is max × percent / 100, rounded up by adding 99 before the integer
        // division. For example, max 101 at 50 percent gives (5050 + 99) / 100 = 51.
        int[] point = csv.star.Select(s => (max * s.gamePointPercent + 99) / 100).ToArray();
        Assert.Equal((Const.StageInfoStatus.Open, Const.StageInfoStatus.Locked, 1), (ud.GetStageStatus(1), ud.GetStageStatus(2), ud.lastStageNum));

        ud.UpdateGamePoint(1, point[1]);
        // The second star's point earns two stars and both of their coins, clears stage 1, opens
        // stage 2, and makes lastStageNum 2.
        Assert.Equal((point[1], 2, csv.star[0].coin + csv.star[1].coin), (ud.GetStageData(1).gamePoint, ud.GetStageData(1).starCount, ud.coin));
        Assert.Equal((Const.StageInfoStatus.Cleared, Const.StageInfoStatus.Open, 2), (ud.GetStageStatus(1), ud.GetStageStatus(2), ud.lastStageNum));

        ud.UpdateGamePoint(1, point[0]);
        // A lower point keeps the best point and its stars and pays no coins.
        Assert.Equal((point[1], 2, csv.star[0].coin + csv.star[1].coin), (ud.GetStageData(1).gamePoint, ud.GetStageData(1).starCount, ud.coin));
        ud.UpdateGamePoint(1, point[2]);
        // The third star adds only its own coin.
        Assert.Equal((point[2], 3, csv.star.Sum(s => s.coin)), (ud.GetStageData(1).gamePoint, ud.GetStageData(1).starCount, ud.coin));
        Assert.True(ud.stage.isModified);

        ud.clearStageNum = CSVManager.Inst.stageNumMax;
        // lastStageNum is one past the cleared count until every stage is cleared, where it stays
        // at stageNumMax.
        Assert.Equal(CSVManager.Inst.stageNumMax, ud.lastStageNum);
    }

    [Fact]
    public void BonusStagesAreLockedUntilTheirStagesAreClearedThenEnabledThenRewarded()
    {
        UserData ud = Start();
        ud.TestChangeClearStageNum(29);
        // With 29 stages cleared, bonus stage 1 is enabled and bonus stage 2 is still locked.
        Assert.Equal(Const.BonusStageStatus.Enable, ud.GetBonusStageStatus(1, 0));
        Assert.Equal(Const.BonusStageStatus.Locked, ud.GetBonusStageStatus(2, 0));
        ud.bonusStage.SetBonusStageRewarded(1, 0);
        Assert.Equal(Const.BonusStageStatus.Rewarded, ud.GetBonusStageStatus(1, 0));

        // the test panel's lower clear stage number drops the reward
        ud.TestChangeClearStageNum(9);
        // Lowering the cleared count to 9 locks bonus stage 1 and drops its reward. At 10 it is
        // enabled again, not rewarded.
        Assert.Equal(Const.BonusStageStatus.Locked, ud.GetBonusStageStatus(1, 0));
        ud.TestChangeClearStageNum(10);
        Assert.Equal(Const.BonusStageStatus.Enable, ud.GetBonusStageStatus(1, 0));
    }

    [Fact]
    public void ACompletedAchievementIsReportedOnce()
    {
        UserData ud = Start();
        CSVAchievementInfo coin = CSVManager.Inst.achiInfo.First(a => a.achiType == (int)Const.AchievementType.Coin);
        Social.reportedAchievements.Clear();
        ud.AddCoin(coin.param, Const.LogCoin.GetTestCode);
        ud.AddCoin(1, Const.LogCoin.GetTestCode);
        // Reaching the achievement's param reports it. The coin after that reports nothing more.
        Assert.Equal(new[] { coin.googleKey }, Social.reportedAchievements);
    }

    [Fact]
    public void EveryPartReadsBackAtTheNextStartWhatWasSaved()
    {
        UserData ud = Start();
        // The data folder is kept, so the restart below loads what this start saved.
        string path = Application.persistentDataPath;
        ud.account.memberNo = 77;
        ud.AddCoin(1234, Const.LogCoin.GetTestCode);
        ud.AddCash(56, Const.LogCash.GetTestCode);
        ud.AddHeart(2, Const.LogHeart.GetTestCode);
        ud.dynamic.gachaPoint = 7;
        ud.inven.AddChar(2);
        ud.charId = 2;
        ud.UpdateGamePoint(1, 100);
        ud.TestChangeClearStageNum(12);
        ud.inven.AddSkill((int)Const.SkillType.UFO, 2);
        ud.SetSkillSlot(1, ud.inven.GetSkillData((int)Const.SkillType.UFO).csv);
        ud.challenge.record = 42;
        ud.bonusStage.SetBonusStageRewarded(1, 0);
        ud.friend.SetFacebookFriend(new List<FriendInfo> { new FriendInfo("10000000000000002", "Alice") });
        ud.friendInvite.SetReward(1);
        ud.userStuff.bgmOn = false;
        ud.userStuff.showRatingPopup = true;
        ud.purchaseLog.AddPurchaseItemLog(Now, "coin_pack", 1, 0, (int)Const.ItemCategory.Coin, 0, 100);
        ud.timestamp = 99;
        Social.reportedAchievements.Clear();
        // The coin achievement is reported before the save, to check below that it is not reported
        // again.
        ud.AddCoin(CSVManager.Inst.achiInfo.First(a => a.achiType == (int)Const.AchievementType.Coin).param, Const.LogCoin.GetTestCode);
        int coin = ud.coin, logCount = ActionLog().Count;
        ud.Save();
        Engine.Quit();

        ud = Start(path);
        // The hearts were the default five plus two, 7.
        Assert.Equal((77, coin, 56, 7, 7, 2), (ud.account.memberNo, ud.coin, ud.cash, ud.GetHeartCount(), ud.dynamic.gachaPoint, ud.charId));
        Assert.Equal((12, 100, Const.BonusStageStatus.Rewarded), (ud.clearStageNum, ud.GetStageData(1).gamePoint, ud.GetBonusStageStatus(1, 0)));
        Assert.Equal((2, Const.SkillType.UFO), (ud.inven.GetSkillData((int)Const.SkillType.UFO).level, (Const.SkillType)ud.GetSkillSlot(1).skillType));
        Assert.Equal((42, "Alice", true), (ud.challenge.record, ud.friend.GetFriend("10000000000000002").name, ud.friendInvite.inviteReward[1].Data));
        // showRatingPopup set true makes IsEnableRatingPopup false after the restart.
        Assert.Equal((false, false, 99), (ud.userStuff.bgmOn, ud.IsEnableRatingPopup(), ud.timestamp));
        Assert.True(ud.isModifiedNormal && ud.stage.isModified);
        // The quit and the new start each add one connect entry.
        Assert.Equal(logCount + 2, ActionLog().Count);      // and the quit's and the new start's connect logs
        Assert.Equal(1, SecurityPlayerPrefs.GetInt("Log_PurchaseCount", 0));
        ud.AddCoin(1, Const.LogCoin.GetTestCode);
        // The list still holds only the report made before the quit. A coin added after loading
        // does not report the achievement again.
        Assert.Single(Social.reportedAchievements);
    }

    [Fact]
    public void SaveToServerSendsTheModifiedDataThenTheStages()
    {
        UserData ud = StartInLobby();
        ud.AddCoin(300, Const.LogCoin.GetTestCode);
        ud.UpdateGamePoint(1, 10);
        // The forced save sends a request at once. The plain save that follows while it waits
        // leaves no Already error and is sent after it.
        ud.SaveToServer(true);
        Assert.True(NetworkManager.Inst.WaitingResponse());
        ud.SaveToServer();  // a plain save while one runs is left for the next
        Assert.True(Engine.RunUntil(() => !ud.isModifiedNormal && !ud.stage.isModified, 10f));
        TestGame.Run(0.1f);
        Assert.DoesNotContain(TestGame.Errors, e => e.Contains("Already"));
        // Once both modified flags are cleared, the server's answer has set a timestamp.
        Assert.True(ud.timestamp > 0);
    }

    [Fact]
    public void ConnectLogUploadsTheLogsOncePerIntervalAndThePurchaseLogIsUploaded()
    {
        UserData ud = StartInLobby();
        // With actionLogTime at 0 the interval has passed, so ConnectLog uploads the log.
        ud.userStuff.actionLogTime = 0;
        ud.ConnectLog(false);
        ud.purchaseLog.AddPurchaseItemLog(Now, "coin_pack", 1, 0, (int)Const.ItemCategory.Coin, 0, 100);
        ud.SaveServerPurchaseLog();
        Assert.True(Engine.RunUntil(() => !ProtocolManager.Inst.isWaiting, 10f));
        Assert.Empty(ActionLog());
        // Both uploads emptied their local logs, and actionLogTime is now.
        Assert.Equal(0, SecurityPlayerPrefs.GetInt("Log_PurchaseCount", -1));
        Assert.InRange(ud.userStuff.actionLogTime, Now - 2, Now);

        // within the interval the log waits
        ud.ConnectLog(true);
        Assert.False(ProtocolManager.Inst.isWaiting);
        Assert.Equal(new[] { (1, 1) }, ActionLog());
    }

    [Fact]
    public void TheQuitsFocusOutIsKeptAndThePlayersFocusOutPastTheIntervalUploadsIt()
    {
        string path = TestGame.StartLobby();
        // This change is saved by the quit.
        UserData.Inst.SetSkillSlot(0, CSVManager.Inst.skillInfo[101]);   // a page's change, saved by the quit
        Engine.Quit();
        TestGame.StartLobby(path);
        Assert.Equal(101, UserData.Inst.GetSkillSlot(0).key);
        // The start writes (1, 1) and the quit writes (1, 0). The first upload has not happened,
        // so all three are still local.
        Assert.Equal(new[] { (1, 1), (1, 0), (1, 1) }, ActionLog());    // the first start's, the quit's, this start's
        // The focus-out is past the interval, so it uploads the three entries and its own. The
        // focus-in then leaves a new (1, 1).
        Assert.Null(Program.Run(new[] { "focus", "out" }));
        Assert.True(Engine.RunUntil(() => !ProtocolManager.Inst.isWaiting, 10f));
        Assert.Null(Program.Run(new[] { "focus", "in" }));
        Assert.Equal(new[] { (1, 1) }, ActionLog());
        // the server's store holds the uploaded rows: the connect logs' focus, the quit's included
        var rows = System.Xml.Linq.XElement.Load(System.IO.Path.Combine(path, "server-store.xml")).Elements("member")
            .Single(m => (int)m.Attribute("nid") == UserData.Inst.account.memberNo).Elements("actionlog");
        // The member's rows in the server store whose T is 1 have L1 values 1, 0, 1, 0: the three
        // kept entries and the focus-out.
        Assert.Equal(new[] { 1, 0, 1, 0 }, rows.Where(r => (int)r.Attribute("T") == 1).Select(r => (int)r.Attribute("L1")));
    }
}
