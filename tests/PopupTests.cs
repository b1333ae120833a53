/*
 * Drives the lobby through the popup manager and checks what each popup shows and how it answers:
 * stacking and panel depth, closing by type or all at once, queued notices, loading, rewards, the
 * gacha, language switching, the item sale, continuing, friends and handing off to the game. Each
 * test starts a fresh lobby and acts through the statically imported Tap, AddPopup or direct
 * UserData edits. It advances game time with TestGame.Run or Engine.RunUntil, then reads results
 * back through the helpers below, which search the popup manager's children. Answer callbacks
 * append button codes to lists so their order can be compared.
 */
using static TestGame;
using System.Collections.Generic;
using System.Linq;
using PlayerStandIn;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class PopupTests
{
    /// <summary>
    /// Adds the popup straight through the manager, then lets 0.1 seconds of game time pass so it
    /// is built before the caller inspects it.
    /// </summary>
    static void Open(PopupParam param)
    {
        PopupManager.Inst.AddPopup(param);
        TestGame.Run(0.1f);
    }

    // the open popups, first opened first
    static string[] Opened()
    {
        // Type names instead of objects let a whole stack be compared against a string array; the
        // generic base class shows up as "Popup".
        return PopupManager.Inst.GetComponentsInChildren<Popup>().Select(p => p.GetType().Name).ToArray();
    }

    static T Top<T>() where T : Popup
    {
        // The last match in child order is treated as the most recently opened popup of that type;
        // Last throws when none is open, so a missing popup fails the test here.
        return PopupManager.Inst.GetComponentsInChildren<T>().Last();
    }

    static string[] Labels(Component c)
    {
        // Gathers the text of every UILabel under the component, nested ones included, so
        // assertions find a string whichever label holds it.
        return c.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
    }

    /// <summary>
    /// The stacking test expects each later popup to carry a larger panel depth than the one under
    /// it.
    /// </summary>
    static int Depth(Popup p) { return p.GetComponent<UIPanel>().depth; }

    [Fact]
    public void PopupsStackOnDeeperPanelsCloseByTypeOrAllAndQueuedNoticesFollowOneAfterAnother()
    {
        TestGame.StartLobby();
        var answers = new List<int>();
        // Both notices are queued before any popup opens and must not appear until the stack is
        // empty.
        UserData.Inst.userStuff.AddNotice("first");
        UserData.Inst.userStuff.AddNotice("second");

        Tap("PageChapter.OnClickedOption");
        OptionPopup option = Top<OptionPopup>();
        Assert.True(option.transform.localScale.x < 1f);    // its open tween plays
        Tap("OptionPopup.OnClickedLanguage");
        // The yes/no notice is added while two popups are open; it goes on top, but the queued
        // notices keep waiting.
        PopupManager.Inst.AddNoticeSimple(Notice.Type.YesNo, 14, answers.Add);
        TestGame.Run(1f);
        Assert.Equal(Vector3.one, option.transform.localScale);
        Assert.Equal(new[] { "OptionPopup", "LanguagePopup", "Notice" }, Opened());    // no queued notice while one is open
        // The notice must sit more than one depth above the language popup; for example, language
        // depth 20 requires notice depth 22 or more.
        Assert.True(Depth(option) < Depth(Top<LanguagePopup>()) && Depth(Top<LanguagePopup>()) + 1 < Depth(Top<Notice>()));

        // Closing by type removes only the option popup and leaves the ones above it open.
        PopupManager.Inst.ClosePopup(PopupManager.PopupType.Option);
        Assert.Equal(new[] { "LanguagePopup", "Notice" }, Opened());
        PopupManager.Inst.ClosePopupAll();
        Assert.True(PopupManager.Inst.isPopupEmpty);
        // Closing everything does not call the notice's answer callback, so no code was recorded.
        Assert.Empty(answers);

        // Once the stack is empty, a short run opens the first queued notice, and each OK brings
        // up the next in queue order.
        TestGame.Run(0.1f);
        Assert.Contains("first", Labels(Top<Notice>()));
        Tap("Notice.OnClickedOk");
        Assert.Contains("second", Labels(Top<Notice>()));
        Tap("Notice.OnClickedOk");
        TestGame.Run(0.1f);
        Assert.True(PopupManager.Inst.isPopupEmpty);
    }

    [Fact]
    public void NoticesAnswerTheirButtonsAndEmptySpaceByTypeAndShowKeysTextsAndProtocolErrors()
    {
        TestGame.StartLobby();
        var answers = new List<int>();
        (Notice.Type, string)[] taps =
        {
            (Notice.Type.Ok, "OnClickedOk"), (Notice.Type.OkCancel, "OnClickedCancel"), (Notice.Type.YesNo, "OnClickedYes"),
            (Notice.Type.YesNo, "OnClickedNo"), (Notice.Type.OkClose, "OnClickedClose"), (Notice.Type.Ok, "OnClickedEmptySpace"),
            (Notice.Type.OkCancel, "OnClickedEmptySpace"), (Notice.Type.YesNo, "OnClickedEmptySpace"), (Notice.Type.OkClose, "OnClickedEmptySpace"),
        };
        // Each notice is opened and answered by a single tap, and the callback records the code
        // its button reports.
        foreach (var (type, tap) in taps)
        {
            PopupManager.Inst.AddNoticeSimpleText(type, "?", answers.Add);
            Tap("Notice." + tap);
        }
        // Codes are OK 0, Cancel 1, Yes 2, No 3 and Close 4. Empty space answers with the type's
        // dismissing code, so a yes/no notice gives 3 like No, and an OK notice gives 0.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 0, 1, 3, 4 }, answers);
        Assert.True(PopupManager.Inst.isPopupEmpty);
        // A null callback is accepted; the notice is still closed later by No.
        PopupManager.Inst.AddNoticeSimpleText(Notice.Type.YesNo, "?", null);
        Assert.NotNull(Session.Tap("Notice.OnClickedOk"));     // a yes/no notice has no OK button
        Tap("Notice.OnClickedNo");

        Tap("LobbyStage.SetPage", "Shop");
        Tap("PageShop.OnClickedPurchaseChar");      // no coins for the gacha
        Assert.Contains("Not enough coins.", Labels(Top<Notice>()));
        Tap("Notice.OnClickedOk");

        // The error notice is queued first and the ad error notice opens over it, so the ad one is
        // the last child and is answered through index 1.
        PopupManager.Inst.AddProtocolErroNotice(9, (int)ProtocolError.Err_Network, 0, answers.Add);
        PopupManager.Inst.AddShowAdErrorNotice("The ad was skipped.");
        TestGame.Run(0.1f);
        Assert.Contains("The ad was skipped.", Labels(Top<Notice>()));
        Tap("Notice[1].OnClickedOk");
        // The message ends with the first argument, the error's numeric value and the last
        // argument, joined by hyphens.
        Assert.Contains("A network error occurred. (9-104-0)", Labels(Top<Notice>()));
        Tap("Notice.OnClickedOk");
        // OK on the error notice passes 0 to its callback.
        Assert.Equal(0, answers.Last());
        Assert.True(PopupManager.Inst.isPopupEmpty);
    }

    [Fact]
    public void LoadingStaysWhileNestedWaitsRun()
    {
        TestGame.StartLobby();
        // The outer loading must outlive the coroutine's own wait, which starts and ends inside
        // it.
        PopupManager.Inst.AddLoading();
        ProtocolManager.Inst.StartCoroutine(ProtocolManager.Inst.WaitProtocol(null));     // a wait of its own inside
        TestGame.Run(0.1f);
        // Only one Loading popup exists while both waits overlap.
        Assert.Equal(new[] { "Loading" }, Opened());
        TestGame.Run(1f);                                   // the inner wait is over
        Assert.Equal(new[] { "Loading" }, Opened());
        // One close after the inner wait has ended is enough to remove the loading.
        PopupManager.Inst.CloseLoading();
        Assert.True(PopupManager.Inst.isPopupEmpty);
        PopupManager.Inst.CloseLoading();                   // nothing left to close
        // After the surplus close, a new AddLoading still opens exactly one popup.
        PopupManager.Inst.AddLoading();
        Assert.Equal(new[] { "Loading" }, Opened());
    }

    [Fact]
    public void TheBonusStageRewardGivesItsCoinsOnceAndIsRecordedAndSaved()
    {
        // The returned save path is reused at the end to restart from the saved data.
        string path = TestGame.StartLobby();
        UserData.Inst.clearStageNum = 10;
        TestGame.Run(0.1f);
        int coin = UserData.Inst.coin;
        // The enabled bonus button is searched for instead of being assumed at a fixed index.
        int index = Session.FindActive("BonusStage").FindIndex(b => b.GetComponent<BonusStage>().m_button.isEnabled);
        Tap("BonusStage[" + index + "].OnClicked");

        Assert.Equal(new[] { "BonusStageRewardPopup" }, Opened());
        Assert.Contains("50", Labels(Top<BonusStageRewardPopup>()));
        // The coins and the Rewarded status are applied when the popup opens, before OK is tapped.
        Assert.Equal(coin + 50, UserData.Inst.coin);
        Assert.Equal(Const.BonusStageStatus.Rewarded, UserData.Inst.GetBonusStageStatus(1, 0));
        Tap("BonusStageRewardPopup.OnClickedOk");

        // Restarting from the same save shows that status and coins were persisted and not granted
        // a second time.
        TestGame.StartLobby(path);
        Assert.Equal(Const.BonusStageStatus.Rewarded, UserData.Inst.GetBonusStageStatus(1, 0));
        Assert.Equal(coin + 50, UserData.Inst.coin);
    }

    [Fact]
    public void TheGachaAddsACharacterAndSpendsItsPriceFreeCoinsOrLegendPoints()
    {
        TestGame.StartLobby();
        UserDynamic dynamic = UserData.Inst.dynamic;
        Tap("LobbyStage.SetPage", "Shop");
        int chars = UserData.Inst.inven.charData.Count;

        // The 500 coins added here pay for the paid draw, which also gives 10 gacha points.
        UserData.Inst.AddCoin(500, Const.LogCoin.GetTestCode);
        int coin = UserData.Inst.coin;
        Tap("PageShop.OnClickedPurchaseChar");
        Assert.Equal(coin - 500, UserData.Inst.coin);
        Assert.Equal(chars + 1, UserData.Inst.inven.charData.Count);
        Assert.Equal(10, dynamic.gachaPoint);
        int key = UserData.Inst.inven.charData.Last().charId;
        // The popup shows the localized name of the character added last.
        Assert.Contains(ExLocalization.Instance.GetString(CSVManager.Inst.charInfo[key].nameKey.ToString()), Labels(Top<CharGachaPopup>()));
        Tap("CharGachaPopup.OnClickedOk");
        TestGame.Run(1f);
        string shown = Session.Show();
        // 10 points show as a 0.1 fill, which puts the full gauge at 100 points.
        Assert.Contains("m_goGachaPointGauge  sprite shop_gacha_gauge fill 0.1", shown);
        Assert.Contains("m_goNewChar  sprite lobby_new", shown);

        // The free draw costs nothing but starts its charge timer and schedules the notification
        // with id 2.
        Tap("PageShop.OnClickedPurchaseCharFree");
        Assert.Equal(chars + 2, UserData.Inst.inven.charData.Count);
        Assert.True(UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.CharGachaFree) > 0);
        Assert.Contains(Assets.SimpleAndroidNotifications.NotificationManager.scheduled, s => s.id == 2);
        Tap("CharGachaPopup.OnClickedOk");

        dynamic.gachaPoint = 120;
        TestGame.Run(2f);      // the gauge fills, the legend button is enabled (also above the price)
        Assert.Contains("m_goGachaPointFull  sprite shop_gacha_full", Session.Show());
        Tap("PageShop.OnClickedPurchaseCharLegend");
        // The legend draw takes 100 of the 120 points, leaving 20, while coins stay where the paid
        // draw left them.
        Assert.Equal(20, dynamic.gachaPoint);
        Assert.Equal(chars + 3, UserData.Inst.inven.charData.Count);
        // The legend draw picks from these three character ids only.
        Assert.Contains(UserData.Inst.inven.charData.Last().charId, new[] { 12, 13, 20 });
        Assert.Equal(coin - 500, UserData.Inst.coin);
        Assert.True(UserData.Inst.userStuff.newPageChar);
    }

    [Fact]
    public void TheOptionsLanguagePopupSwitchesTheLanguageOfTheOpenPages()
    {
        TestGame.StartLobby();
        Tap("LobbyStage.SetPage", "Skill");
        // A skill info is opened so that its name label also has to be relabeled.
        Tap("InvenSkill[0].OnClicked");
        Tap("PageTop.OnClickedOption");
        Tap("OptionPopup.OnClickedLanguage");
        // Picking the second language closes the language popup and relabels the pages that are
        // already open.
        Tap("SelectLanguage[1].OnClicked");
        Assert.Equal(new[] { "OptionPopup" }, Opened());
        Assert.Contains("금수저", Labels(LobbyStage.Inst));
        Assert.Contains("멀티샷 1", Labels(LobbyStage.Inst));      // the open skill info's name
        Tap("OptionPopup.OnClickedLanguage");
        Assert.Single(Session.Show().Split('\n'), l => l.Contains("m_goSelected  sprite option_language_selected"));     // one marked
        // Switching back to the first language replaces every label that the earlier switch had
        // changed.
        Tap("SelectLanguage[0].OnClicked");
        Assert.Contains("Golden Spoon", Labels(LobbyStage.Inst));
        Assert.DoesNotContain("금수저", Labels(LobbyStage.Inst));
    }

    [Fact]
    public void TheLobbyOffersTheItemSaleWhoseCheckBoxHidesItForADay()
    {
        string path = TestGame.StartLobby();
        // Clearing up to the configured stage count and restarting from the save makes the lobby
        // offer the sale at start.
        UserData.Inst.TestChangeClearStageNum(Value(CSVSystemValue.Key.ItemSalePopupStageNum));
        TestGame.Start(path);
        // The sale opens after other start-up steps, so the test waits up to ten seconds for it.
        Assert.True(Engine.RunUntil(() => Session.FindActive("ItemSalePopup").Count > 0, 10f));
        string[] labels = Labels(Top<ItemSalePopup>());
        Assert.Contains("-50%", labels);
        Assert.Contains("2.99", labels);
        Assert.DoesNotContain("3300", labels);      // only the market's price
        int cash = UserData.Inst.cash;
        Tap("ItemSalePopup.OnClickedPurchaseSkill");    // billing answers unpaid: the loading closes, nothing is given
        Assert.Equal(new[] { "ItemSalePopup" }, Opened());
        Assert.Equal(cash, UserData.Inst.cash);
        // The check box closes the popup and keeps the sale from being offered again that day.
        Tap("ItemSalePopup.OnClickedCheckBox");
        Assert.True(PopupManager.Inst.isPopupEmpty);
        TestGame.StartLobby(path);                      // no sale within the day
    }

    [Fact]
    public void TheNewSkillAndNewSlotPopupsTurnLockedIntoOwnedAndOpen()
    {
        TestGame.StartLobby();
        Open(new NewInvenSkillParam(PopupManager.PopupType.NewInvenSkill, (int)Const.SkillType.MultiShot));
        // The icon starts locked; half a second later its unlock has played.
        InvenSkill icon = Top<NewInvenSkillPopup>().m_goIcon;
        Assert.True(icon.m_goLocked.activeSelf);
        TestGame.Run(0.5f);
        Assert.True(icon.m_goPurchased.activeSelf && !icon.m_goLocked.activeSelf);
        Assert.Contains("sprite skill_multishot_on", Session.Show());
        Tap("NewInvenSkillPopup.OnClickedOk");

        Open(new PopupParam(PopupManager.PopupType.NewSkillSlot));
        // The slot popup follows the same pattern: locked at first, open after half a second.
        SkillSlot slot = Top<NewSkillSlotPopup>().m_goSkillSlot;
        Assert.True(slot.m_goLocked.activeSelf);
        TestGame.Run(0.5f);
        Assert.True(slot.m_goOpen.activeSelf && !slot.m_goLocked.activeSelf);
        Assert.Contains("m_goSkillSlot/m_goOpen  sprite lobby_skill_slot_open", Session.Show());
    }

    [Fact]
    public void TheContinuePopupSendsToTheCashShopOrPaysSavesAndAnswersOk()
    {
        TestGame.StartLobby();
        var answers = new List<int>();
        // Continuing costs 10 cash; with none, the cash shop opens as a generic Popup over the
        // continue popup.
        Open(new InGameContinueParam(PopupManager.PopupType.InGameContinue, 1, answers.Add));
        Assert.Contains("10", Labels(Top<InGameContinuePopup>()));
        Tap("InGameContinuePopup.OnClickedContinue");
        Assert.Equal(new[] { "InGameContinuePopup", "Popup" }, Opened());     // the cash shop
        Tap("Popup.OnClickedOk");

        // With 12 cash, Yes spends 10 and leaves 2. A loading then covers the save until both
        // popups close and the callback gets 0.
        UserData.Inst.AddCash(12, Const.LogCash.GetTestCode);
        Tap("InGameContinuePopup.OnClickedContinue");
        Assert.Contains("Continue for 10 cash?", Labels(Top<Notice>()));
        Tap("Notice.OnClickedYes");
        Assert.Equal(2, UserData.Inst.cash);
        Assert.Equal(new[] { "InGameContinuePopup", "Loading" }, Opened());
        Assert.True(Engine.RunUntil(() => PopupManager.Inst.isPopupEmpty, 5f));
        Assert.Equal(new[] { 0 }, answers);

        // after an ad, the sale price, once per its charge time
        Open(new InGameContinueParam(PopupManager.PopupType.InGameContinue, 1, answers.Add));
        // Ten more cash makes the sale price payable.
        UserData.Inst.AddCash(10, Const.LogCash.GetTestCode);
        int cash = UserData.Inst.cash;
        Tap("InGameContinuePopup.OnClickedContinueShowAd");
        Tap("Notice.OnClickedYes");
        Assert.True(Engine.RunUntil(() => PopupManager.Inst.isPopupEmpty, 5f));
        Assert.Equal(cash - Value(CSVSystemValue.Key.CashPriceByGameContinueSaleAd), UserData.Inst.cash);
        Assert.Equal(new[] { 0, 0 }, answers);
        // The sale's charge timer is started, so the sale is not offered again until it runs out.
        Assert.True(UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.GameContinueSaleAd) > 0);
    }

    [Fact]
    public void FriendPopupsLinkFacebookListFriendsForHeartRequestsAndShowChallengeRanks()
    {
        TestGame.StartLobby();
        Tap("PageChapter.OnClickedHeartFriend");
        // With no friends, the heart button opens the empty-list popup.
        Assert.Equal(PopupManager.PopupType.HeartFriendEmpty, Top<Popup>().type);
        Tap("Popup.OnClickedOk");
        Tap("LobbyStage.SetPage", "Challenge");
        Tap("PageChallenge.OnClickedFriendRanking");
        Assert.Equal(PopupManager.PopupType.FacebookLinkNotice, Top<Popup>().type);
        Tap("Popup.OnClickedOk");                   // signs in; Alice asked for a heart
        // Waits for sign-in, two friends holding a valid member id, and the heart request notice.
        Assert.True(Engine.RunUntil(() => UserData.Inst.isFacebookId && UserData.Inst.friend.friendList.Values.Count(f => f.IsValidNid()) == 2
            && Session.FindActive("Notice").Count > 0, 10f));
        Tap("Notice.OnClickedNo");

        Tap("LobbyStage.SetPage", "Chapter");
        Tap("PageChapter.OnClickedHeartFriend");
        // Only friends with member ids are listed for heart requests.
        string[] names = Labels(Top<HeartRequestPopup>());
        Assert.Contains("Alice", names);
        Assert.Contains("Bob", names);
        Assert.DoesNotContain("Carol", names);
        Tap("HeartRequestPopup.OnClickedRequest");
        Assert.True(Engine.RunUntil(() => PopupManager.Inst.isPopupEmpty, 5f));
        // The request time is stored as the current Unix time in seconds.
        Assert.True(Help.GetUnixTimeNow() - UserData.Inst.userStuff.heartRequestTime < 5);
        Assert.NotNull(Session.Tap("PageChapter.OnClickedHeartFriend"));     // not again within its time

        // three friends: the rewards for one and for three friends, once each; five are not there yet
        int coin = UserData.Inst.coin;
        Tap("PageChapter.OnClickedInviteFriend");
        for (int i = 0; i < 3; ++i)
        {
            // Each reward tap may raise notices, and all of them are dismissed before the next
            // tap.
            Tap("FriendInvitePopup.OnClickedReward", i.ToString());
            while (Session.FindActive("Notice").Count > 0) Tap("Notice.OnClickedOk");
        }
        Assert.Contains("3/3", Labels(Top<FriendInvitePopup>()));
        // Only the two rewards for one and three friends are marked as taken.
        Assert.Equal(2, Session.Show().Split('\n').Count(l => l.Contains("m_goRewarded")));    // the taken ones marked
        // Tapping the first reward again must not pay a second time.
        Tap("FriendInvitePopup.OnClickedReward", "0");
        Tap("FriendInvitePopup.OnClickedOk");
        // 100 coins for one friend plus 300 for three friends.
        Assert.Equal(coin + 100 + 300, UserData.Inst.coin);
        Assert.Equal(new[] { true, true, false }, UserData.Inst.friendInvite.inviteReward.Select(r => r.Data));
        Assert.True(PopupManager.Inst.isPopupEmpty);

        // a stage's popup asks for its friends' points, best first
        Open(new StageInfoParam(PopupManager.PopupType.StageInfo, 1, 0, 0));
        // Rows appear only after the server answers, so the test waits for both.
        Assert.True(Engine.RunUntil(() => Top<StageInfoPopup>().GetComponentsInChildren<FriendRanking>().Length == 2, 5f));
        FriendRanking[] stageRows = Top<StageInfoPopup>().GetComponentsInChildren<FriendRanking>();
        Assert.Contains("Alice", Labels(stageRows[0]));
        Assert.Contains("1000", Labels(stageRows[1]));
        Tap("StageInfoPopup.OnClickedOk");
        TestGame.Run(1f);
        Open(new StageInfoParam(PopupManager.PopupType.StageInfo, 1, 0, 0));     // the rows' pictures, loaded since
        Assert.Equal(2, Top<StageInfoPopup>().GetComponentsInChildren<FriendRanking>().Count(r => r.m_goUserProfile.gameObject.activeSelf));
        Tap("StageInfoPopup.OnClickedOk");
        Open(new StageInfoParam(PopupManager.PopupType.StageInfo, 1, 1100, 2));  // the player's own best ranks among them
        // With a best of 1100, the second row shows the player's own score.
        Assert.Contains("1100", Labels(Top<StageInfoPopup>().GetComponentsInChildren<FriendRanking>()[1]));
        Tap("StageInfoPopup.OnClickedOk");

        // Challenge ranks load in the background; the popup lists one row per entry, and the first
        // row carries the top rank mark.
        Assert.True(Engine.RunUntil(() => UserData.Inst.friend.challengeRank.Count > 0, 5f));
        Tap("LobbyStage.SetPage", "Challenge");
        Tap("PageChallenge.OnClickedFriendRanking");
        FriendRanking[] rows = Top<ChallengeRankingPopup>().GetComponentsInChildren<FriendRanking>();
        Assert.Equal(UserData.Inst.friend.challengeRank.Count, rows.Length);
        Assert.Contains(UserData.Inst.friend.challengeRank[0].name, Labels(rows[0]));
        Assert.True(rows[0].m_goRanking[0].activeSelf);
    }

    [Fact]
    public void TutorialStageInfoAndChallengeStartPopupsShowTheirValuesAndHandOnToTheGame()
    {
        TestGame.StartLobby();
        var answers = new List<int>();
        // 136 is used as a localization key; the popup shows its text and the Good marker.
        Open(new TutorialGameParam(PopupManager.PopupType.TutorialGame, 136, TutorialGamePopup.Status.Good, answers.Add));
        Assert.Contains(ExLocalization.Instance.GetString("136"), Labels(Top<TutorialGamePopup>()));
        Assert.True(Top<TutorialGamePopup>().m_goGood.activeSelf && !Top<TutorialGamePopup>().m_goNormal.activeSelf);
        Tap("TutorialGamePopup.OnClickedOk");
        Assert.Equal(new[] { 0 }, answers);

        Open(new StageInfoParam(PopupManager.PopupType.StageInfo, 1, 1234, 2));
        StageInfoPopup info = Top<StageInfoPopup>();
        Assert.Contains("1234", Labels(info));
        // A star count of 2 lights the first two of the three stars.
        Assert.Equal(new[] { true, true, false }, info.m_goStar.Select(s => s.m_iconStar[(int)IconStar.Status.Enable].activeSelf));
        Tap("StageInfoPopup.OnClickedPlay");
        // Play hands control to the game stage within three seconds.
        Assert.True(Engine.RunUntil(() => StageManager.Inst.currStage == StageManager.StageType.Game, 3f));

        Open(new PopupParam(PopupManager.PopupType.ChallengeStart));
        // Yes sets the game stage's flag for using the saved turn and closes the popup.
        Tap("ChallengeStartPopup.OnClickedYes");
        Assert.True(GameStage.Inst.challengeUseSaveTurn);
        Assert.True(PopupManager.Inst.isPopupEmpty);
    }
}
