/*
 * Exercises the game's links to outside services: in-app billing, rewarded ads and their timers,
 * local notifications, Facebook login and pictures, platform sign-in, push registration and
 * Tapjoy. Each test starts a lobby, acts by tapping UI targets or calling UserData, advances game
 * time, then checks the wallet, timers, popups, printed log lines and TestGame.Errors. Flags that
 * make billing succeed are set inside try blocks and reset in finally, so other tests see unpaid
 * purchases.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using PlayerStandIn;
using Prime31;
using TapjoyUnity.Internal.UnityCompat;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// Session.Tap returns null when the tap succeeds, so any other result fails the test. One
    /// second of game time then lets popups and coroutines settle.
    /// </summary>
    static void Tap(string target, params string[] args)
    {
        Assert.Null(Session.Tap(target, args));
        TestGame.Run(1f);
    }

    static bool Opened<T>() where T : Popup { return PopupManager.Inst.GetComponentsInChildren<T>().Length > 0; }

    // the lines the game prints while the action runs
    static List<string> Printed(System.Action action)
    {
        var lines = new List<string>();
        Application.LogCallback log = (text, stack, type) => lines.Add(text);
        // The handler listens only while the action runs; the finally removes it even if an
        // assertion inside throws, so later tests collect nothing.
        Application.logMessageReceived += log;
        try { action(); }
        finally { Application.logMessageReceived -= log; }
        return lines;
    }

    /// <summary>
    /// Coins, cash and hearts in a fixed order, so wallets taken before and after compare as
    /// arrays.
    /// </summary>
    static int[] Wallet() { return new[] { UserData.Inst.coin, UserData.Inst.cash, UserData.Inst.GetHeartCount() }; }

    [Fact]
    public void APurchaseIsUnpaidUnlessTheTestPaysThenItIsVerifiedConsumedGrantedAndLoggedOnce()
    {
        TestGame.StartLobby();
        try
        {
            // Korean is set only for this check and restored afterwards; the product query's
            // currency stays USD.
            Application.systemLanguage = SystemLanguage.Korean;
            Assert.Equal(IABManager.CurrencyCode.USD, IABManager.Inst.currencyCode);    // the product query's currency
        }
        finally
        {
            Application.systemLanguage = SystemLanguage.English;
        }

        int[] before = Wallet();
        Tap("LobbyStage.SetPage", "Shop");
        // Without the paid flag the purchase does not complete: no loading is left and the wallet
        // is unchanged.
        Tap("ShopItem.OnClicked");
        Assert.False(Opened<Loading>());
        Assert.Equal(before, Wallet());

        // Billing and the server's receipt check are made to succeed for this block only.
        GoogleIAB.SetPurchasesPaidForTest(true);
        TestGame.Server.acceptReceipts = true;
        List<string> logs;
        try
        {
            logs = Printed(() =>
            {
                UserData.Inst.PurchaseInApp(CSVManager.Inst.inAppPurchaseInfo[1000]);
                TestGame.Run(2f);
                int[] granted = Wallet();
                UserData.Inst.PurchaseInApp(CSVManager.Inst.inAppPurchaseInfo[1000]);    // the starter package is sold once
                TestGame.Run(2f);
                Assert.Equal(granted, Wallet());
            });
        }
        finally
        {
            GoogleIAB.SetPurchasesPaidForTest(false);
            TestGame.Server.acceptReceipts = false;
        }
        Assert.False(Opened<Loading>());
        Assert.Equal(1, UserData.Inst.dynamic.salePurchased);
        // The single package gave 3000 coins, 30 cash and 5 hearts.
        Assert.Equal(new[] { before[0] + 3000, before[1] + 30, before[2] + 5 }, Wallet());
        // Both purchases log a consume event, but only one purchase log is saved to the server.
        Assert.Equal(2, logs.Count(l => l.StartsWith("consumePurchaseSucceededEvent")));
        Assert.Single(logs, l => l.StartsWith("[SaveToServer] UserPurchaseLog"));
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void AnAdGivesItsCoinsAndStartsItsTimerAndTheFreeGachaAdShortensItsTimerAndSchedulesTheNotification()
    {
        TestGame.StartLobby();
        int coin = UserData.Inst.coin;
        Tap("LobbyStage.SetPage", "Challenge");
        Tap("PageChallenge.OnClickedShowAd");
        Tap("Notice.OnClickedOk");
        // Confirming the ad grants its coins and starts the coin-ad timer within its configured
        // charge time.
        Assert.Equal(coin + TestGame.Value(CSVSystemValue.Key.RewardCoinCountByAd), UserData.Inst.coin);
        Assert.InRange(UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.CoinAd), 1, TestGame.Value(CSVSystemValue.Key.TimeCoinAdCharge));
        Assert.True(Opened<Notice>());    // the reward's notice
        Tap("Notice.OnClickedOk");
        // The left-time label shows digits, a colon and two digits, such as 4:59.
        Assert.Matches(@"^\d+:\d\d$", ((PageChallenge)Session.FindActive("PageChallenge").Single()).m_showAdLeftTime.text);

        Tap("LobbyStage.SetPage", "Shop");
        // Starting the free gacha timer gives the ad something to shorten.
        UserData.Inst.SetChargeTime(UserDynamic.ChargeTimeType.CharGachaFree);
        TestGame.Run(0.1f);
        Tap("PageShop.OnClickedPurchaseCharFreeShowAd");
        int left = UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.CharGachaFree);
        // The ad removes the configured reduce time, so what remains cannot exceed full charge
        // time minus that reduction.
        Assert.InRange(left, 1, TestGame.Value(CSVSystemValue.Key.TimeCharGachaFreeCharge) - TestGame.Value(CSVSystemValue.Key.CharGachaFreeShowAdReduceTime));
        Assert.Equal(1, UserData.Inst.dynamic.charGachaFreeShowAdCount);
        NotificationManager.Scheduled note = NotificationManager.scheduled.Single(n => n.id == 2);
        // The notification with id 2 fires when the timer ends, allowing one second of rounding.
        Assert.InRange((int)note.delay.TotalSeconds, left, left + 1);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void FacebookLoginSetsTheAccountFillsTheFriendsSendsThemToTheServerAndShowsTheProfile()
    {
        TestGame.StartLobby();
        UserData.Inst.LoginFacebook();
        TestGame.Run(2f);
        Assert.Equal("10000000000000001", UserData.Inst.facebookUniqueID);
        Assert.Equal("StandIn Player", UserData.Inst.account.userName);
        Dictionary<string, FacebookFriendInfo> friends = UserData.Inst.friend.friendList;
        Assert.Equal(new[] { "Alice", "Bob", "Carol" }, friends.Values.Select(f => f.name).OrderBy(n => n));
        Assert.Equal(new[] { true, true, false }, friends.Values.OrderBy(f => f.name).Select(f => f.nid.Data != 0));    // Carol is no member
        // The friend list has just been synced, so it is not marked as modified.
        Assert.False(UserData.Inst.friend.isModified);

        // the pictures come from the picture host: the member's on the chapter map, a friend's in a ProfileTexture
        ChapterUserIcon icon = ((PageChapter)LobbyStage.Inst.pageList.pageList[(int)LobbyStage.Page.Chapter]).m_goUserInfo;
        Assert.True(icon.m_goFacebook.activeSelf && !icon.m_goDefault.activeSelf);
        Assert.Equal(130, icon.m_goFacebookProfile.mainTexture.width);
        ProfileTexture picture = new GameObject("Picture").AddComponent<ProfileTexture>();
        // A friend's picture loads asynchronously, hence the 2.5-second run.
        picture.Init("10000000000000002");
        TestGame.Run(2.5f);
        Assert.True(picture.m_goProfile.activeSelf && !picture.m_goDefault.activeSelf);
        Assert.Equal(130, picture.m_goTexture.mainTexture.width);

        // a friend who is no member keeps no picture, and may be asked for it again
        FacebookFriendInfo carol = friends.Values.Single(f => f.name == "Carol");
        UserData.Inst.friend.RequestProfileTexture(carol.id);
        TestGame.Run(2.5f);
        // The failed load leaves no texture and clears the request flag, so the picture can be
        // requested again.
        Assert.True(carol.profileTexture == null && !carol.isRequestProfile);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void AfterTheRankingsFacebookSignInItListsTheFriendsAndShowsTheirPicturesAtTheNextOpening()
    {
        TestGame.StartLobby();
        Tap("LobbyStage.SetPage", "Challenge");
        Tap("PageChallenge.OnClickedFriendRanking");
        Tap("Popup.OnClickedOk");
        TestGame.Run(2f);
        // Signing in through the ranking popup raises the heart request notice, which is declined
        // here.
        Tap("Notice.OnClickedNo");                  // Alice asked for a heart
        Tap("PageChallenge.OnClickedFriendRanking");
        string show = Session.Show();
        Assert.Contains("m_goUserName  label \"Alice\"", show);
        Assert.Contains("m_goUserName  label \"Bob\"", show);
        // Pictures are not loaded at the first opening; the reopening shows both rows at 130x130.
        Assert.DoesNotContain("m_goUserProfile  texture", show);
        Tap("ChallengeRankingPopup.OnClickedOk");
        Tap("PageChallenge.OnClickedFriendRanking");
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(Session.Show(), "m_goUserProfile  texture 130x130").Count);
    }

    [Fact]
    public void AtTheStartThePlatformSignsInPushRegistersAndTapjoyAsksItsCallbacksAndTheDevPageShowsThePlatformScreens()
    {
        // The counter is read before start-up to show that start-up adds exactly one session.
        int sessions = UnityDependency.sessions;
        List<string> logs = Printed(() => TestGame.StartLobby());
        Assert.Contains("[Social] Authenticate ok", logs);
        Assert.StartsWith("APA91b-standin-", GCMManager.Instance.RegId);
        Assert.Equal(sessions + 1, UnityDependency.sessions);
        Assert.Equal(string.Empty, UnityDependency.lastUserId);    // TapjoyCallbacksSample's answer

        // the dev page's ad button takes turns: the achievements, an ad, the leaderboard
        Const.Inst.showPageSelectDev = true;
        LobbyStage.Inst.Reload();
        int coin = UserData.Inst.coin;
        // Three taps cycle through the button's three actions; notices are dismissed between taps.
        logs = Printed(() => { for (int i = 0; i < 3; i++) { Tap("PageChapterDev.OnClickedShowAd"); while (Session.FindActive("Notice").Count > 0) Tap("Notice.OnClickedOk"); } });
        // Only the ad tap pays, so coins rise by a single ad reward.
        Assert.Equal(coin + TestGame.Value(CSVSystemValue.Key.RewardCoinCountByAd), UserData.Inst.coin);
        Assert.Single(logs, "[Social] ShowAchievementsUI");
        Assert.Single(logs, "[Social] ShowLeaderboardUI");
        Assert.Empty(TestGame.Errors);
    }
}
