/*
 * Checks the lobby's stage map, bonus stages, ad reward, challenge, skill, character and shop
 * pages, top bar, developer stage list, test panel and start-up requests, and a set of layout
 * helpers. Each case starts the lobby, moves between pages with SetPage taps, and uses the test
 * panel's cheats on the challenge page to add stages, coins, hearts and cash. It then checks what
 * shows through the widgets' fields and through Session.Show's text dump.
 * StartWithTenStagesCleared starts a second time from the first start's path, so saved progress is
 * read back as a new start would read it. Every case ends by asserting that TestGame.Errors is
 * empty.
 */
using static TestGame;
using System.Linq;
using PlayerStandIn;
using UnityEngine;
using UnityStandIn;
using Xunit;
using P = LobbyStage.Page;

/// <summary>
/// Tap and Value are called below without a class name; they come from TestGame through the using
/// static above, so Tap here is TestGame's own.
/// </summary>
public class LobbyTests
{
    // a second start after the test panel's cheats cleared the first ten stages
    static void StartWithTenStagesCleared()
    {
        // The path returned by the first start is passed to the second, so the second start reads
        // what the first one saved after the cheat and the reload.
        string path = TestGame.StartLobby();
        Panel.OnClickedClearStageNumPlus10();
        Panel.OnClickedReload();
        TestGame.Run(0.5f);
        TestGame.StartLobby(path);
    }

    /// <summary>
    /// Looks a page up by using the Page enum value as an index into pageList, then casts it;
    /// asking for the wrong type throws.
    /// </summary>
    static T Page<T>(P page) where T : PageListPage { return (T)LobbyStage.Inst.pageList.pageList[(int)page]; }

    /// <summary>
    /// The panel is the _TestClearStageNum on the challenge page's m_goTest object, whether or not
    /// that object is showing; the release-server case shows that object removed.
    /// </summary>
    static _TestClearStageNum Panel { get { return Page<PageChallenge>(P.Challenge).m_goTest.GetComponent<_TestClearStageNum>(); } }

    static void SetPage(P page) { Tap("LobbyStage.SetPage", page.ToString()); }

    /// <summary>
    /// True only when the object and all its parents are active, unlike the activeSelf checks in
    /// GameTests.
    /// </summary>
    static bool Shows(GameObject go) { return go.activeInHierarchy; }

    /// <summary>
    /// Includes inactive objects, so a stage is found even when its chapter is hidden; a number not
    /// on the map makes First throw.
    /// </summary>
    static StageInfo Stage(int num) { return Page<PageChapter>(P.Chapter).GetComponentsInChildren<StageInfo>(true).First(s => s.stageNum == num); }

    /// <summary>
    /// Waits up to 3 seconds of frames for the switch to the game stage.
    /// </summary>
    static bool ReachesTheGame() { return Engine.RunUntil(() => StageManager.Inst.currStage == StageManager.StageType.Game, 3f); }

    [Fact]
    public void TheStageMapShowsEveryStageWithItsStatusAndStarsAndScrollsToTheLastStage()
    {
        TestGame.StartLobby();
        // At the start the page list stands at x 0 with the chapter map in view; later cases find
        // the challenge page at -1080 and the shop at -4320.
        Assert.Equal(Vector3.zero, LobbyStage.Inst.pageList.transform.localPosition);
        Chapter[] chapters = Page<PageChapter>(P.Chapter).GetComponentsInChildren<Chapter>(true);
        Assert.Equal(CSVManager.Inst.chapterInfo.Count, chapters.Length);
        // Each chapter holds 20 stages, and the first chapter's labels read 1 to 20.
        Assert.All(chapters, c => Assert.Equal(20, c.stageList.Count));
        Assert.Equal(Enumerable.Range(1, 20).Select(n => n.ToString()), chapters[0].stageList.Select(s => s.m_goStageNum.text));
        // With nothing cleared, stage 1 is open and stage 2 is locked with its button disabled.
        Assert.True(Shows(Stage(1).m_goOpen) && Shows(Stage(2).m_goLocked) && !Stage(2).m_button.isEnabled);
        string screen = Session.Show();     // each status shows its sprite, the player's icon at the last stage, the coming page
        Assert.True(screen.Contains("m_goStageNum  label \"1\"") && screen.Contains("m_goOpen  sprite") && screen.Contains("m_goUserInfo/m_goDefault  sprite")
            && screen.Contains("m_goBgSprite  sprite"), screen);
        // The map scrolls to y -120 for the first stage, and further, to -1000, once ten stages
        // are cleared below.
        Assert.Equal(-120.0, Page<PageChapter>(P.Chapter).m_goScrollView.transform.localPosition.y, 1);

        // an open stage shows its info popup (whose Play plays it); a locked one nothing
        Assert.NotNull(Session.Tap("StageInfo[1].OnClicked"));     // stage 2's button is disabled
        // The refused tap opened no popup.
        Assert.True(PopupManager.Inst.isPopupEmpty);
        // Called directly, stage 1's handler opens the info popup without making a second chapter
        // page.
        Stage(1).OnClicked();
        Assert.Contains("popups: StageInfoPopup", Session.Show());
        Assert.Single(LobbyStage.Inst.GetComponentsInChildren<PageChapter>());  // the stage's page, no new one

        // the next start shows the saved progress and scrolls to the last stage
        StartWithTenStagesCleared();
        // Stages 1 to 10 read Cleared, 11 reads Open and 12 reads Locked.
        for (int n = 1; n <= 12; n++)
        {
            Const.StageInfoStatus status = UserData.Inst.GetStageStatus(n);
            Assert.Equal(n <= 10 ? Const.StageInfoStatus.Cleared : n == 11 ? Const.StageInfoStatus.Open : Const.StageInfoStatus.Locked, status);
            // The widget is picked by the status's int value, so this relies on Locked, Open and
            // Cleared being 0, 1 and 2; stage 11's Open, for example, picks m_goOpen.
            Assert.True(Shows(new[] { Stage(n).m_goLocked, Stage(n).m_goOpen, Stage(n).m_goCleared }[(int)status]));
        }
        Assert.Contains("m_goCleared  sprite", Session.Show());
        int stars = UserData.Inst.GetStageData(10).starCount;
        // Stage 10's three star widgets light their first icon for each star earned, so two stars
        // light the first two.
        Assert.Equal(Enumerable.Range(0, 3).Select(i => i < stars), Stage(10).m_goStar.Select(s => Shows(s.m_iconStar[0])));
        Assert.Equal(-1000.0, Page<PageChapter>(P.Chapter).m_goScrollView.transform.localPosition.y, 1);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void TheBonusStageOfAChapterOpensAfterItsTenthStageAndShowsItsReward()
    {
        // Ten cleared stages open the first chapter's first bonus stage.
        StartWithTenStagesCleared();
        Panel.OnClickedReload();        // the map built again: its backgrounds shown, one coming page
        TestGame.Run(0.5f);
        Assert.Single(Page<PageChapter>(P.Chapter).GetComponentsInChildren<ChapterComing>(true));
        Chapter chapter = Page<PageChapter>(P.Chapter).GetComponentsInChildren<Chapter>()[0];
        BonusStage[] bonus = chapter.m_goStageBonus.ToArray();
        GameObject road = chapter.m_parent.GetComponentInChildren<ChapterBg>().goRoads[0];
        ParticleSystem glow = road.GetComponentInChildren<ParticleSystem>();
        // The open bonus stage's button works and the glow on the first road plays, while the
        // second bonus stage stays disabled.
        Assert.True(bonus[0].m_button.isEnabled && glow.isPlaying && !bonus[1].m_button.isEnabled);
        // The glow's RenderQueueModifier points at the road it sits on.
        Assert.Same(road, glow.GetComponent<RenderQueueModifier>().target);

        // Once the reward is marked taken, a frame of 0.1 seconds is enough for the first bonus
        // stage to show its rewarded mark, disable its button and stop the glow.
        UserData.Inst.bonusStage.SetBonusStageRewarded(1, 0);
        TestGame.Run(0.1f);
        Assert.True(Shows(bonus[0].m_goRewarded) && !bonus[0].m_button.isEnabled && !glow.isPlaying);
        Assert.Contains("m_goRewarded  sprite", Session.Show());
        // With both bonus buttons disabled, the tap on BonusStage.OnClicked is refused and returns
        // a message.
        Assert.NotNull(Session.Tap("BonusStage.OnClicked"));
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void WatchingAnAdOnTheChapterPageGivesCoinsAndStartsTheChargeTimer()
    {
        TestGame.StartLobby();
        PageChapter page = Page<PageChapter>(P.Chapter);
        // The coins before the ad and the reward from the system values; the page's first coin
        // label shows that reward.
        int coins = UserData.Inst.coin, reward = Value(CSVSystemValue.Key.RewardCoinCountByAd);
        // Before any ad, the enabled ad button shows and neither the disabled one nor the
        // countdown does.
        Assert.True(Shows(page.m_showAdEnable) && !Shows(page.m_showAdDisable) && !Shows(page.m_showAdLeftTime.gameObject));
        Assert.Equal(reward.ToString(), page.m_showAdCoinCount[0].text);

        Tap("PageChapter.OnClickedShowAd");
        // The notice's OK is tapped without running frames, yet the coin label already shows the
        // reward in that frame.
        Assert.Null(Session.Tap("Notice.OnClickedOk"));
        Assert.Contains("m_goCoinCount  label \"" + (coins + reward) + "\"", Session.Show());  // the tap's frame shows them
        // After the reward, the ad button is disabled and the countdown label has text.
        Assert.True(!Shows(page.m_showAdEnable) && Shows(page.m_showAdDisable) && page.m_showAdLeftTime.text.Length > 0);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void TheChallengePageStaysLockedUntilEnoughStages()
    {
        TestGame.StartLobby();
        SetPage(P.Challenge);
        PageChallenge page = Page<PageChallenge>(P.Challenge);
        // The page list slides left to -1080 to show the challenge page.
        Assert.Equal(new Vector3(-1080, 0, 0), LobbyStage.Inst.pageList.transform.localPosition);
        Assert.True(Shows(page.m_goBtLocked) && !Shows(page.m_goBtStart));
        // Before any challenge game, the ranking reads "-" and the record reads 0.
        Assert.Equal(new[] { "-", "0" }, new[] { page.m_goRanking.text, page.m_goStageRecord.text });
        Assert.Equal(3, page.m_goSkillButton.Length);
        Assert.False(Shows(page.m_goSkillButton[0].m_goSkillLevel.gameObject) || Shows(page.m_goSkillButton[0].m_goIconSprite.gameObject) || Shows(page.m_showAdLeftTime.gameObject));  // no skill, the ad ready

        // Adds ten cleared stages a step until the enable count is reached or passed: with a count
        // of 25 the loop runs for i 0, 10 and 20, three steps and 30 stages.
        for (int i = 0; i < Value(CSVSystemValue.Key.ChallengeEnableStageNum); i += 10) Panel.OnClickedClearStageNumPlus10();
        // Leaving the page and coming back lets it show the new stage count.
        SetPage(P.Chapter);
        SetPage(P.Challenge);
        // Enough stages replace the locked button with the start button.
        Assert.True(Shows(page.m_goBtStart) && !Shows(page.m_goBtLocked));
        Assert.Matches(@"\[1\]/m_goNoEquip  sprite \S+\n(.|\n)*\[2\]/m_goLocked  sprite", Session.Show());   // the skill slots open at 10, locked
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void TheSkillPageBuysLevelsEquipsAndUnequipsASkill()
    {
        TestGame.StartLobby();
        // Coins for the purchase and ten cleared stages, with the lobby reloaded so the skill page
        // and its slots are built with them.
        Panel.OnClickedCoinCharge();
        Panel.OnClickedClearStageNumPlus10();
        Panel.OnClickedReload();
        SetPage(P.Skill);
        PageSkill page = Page<PageSkill>(P.Skill);
        InvenSkill[] cells = page.GetComponentsInChildren<InvenSkill>();
        // The list fills whole rows of four, and the spare cells have no csv.
        Assert.Equal(0, cells.Length % 4);
        // The cells with a csv are exactly the level 1 entries of skillInfo whose skillType is not
        // 0.
        Assert.Equal(CSVManager.Inst.skillInfo.Values.Count(c => c.level == 1 && c.skillType != 0), cells.Count(c => c.csv != null));
        for (int i = 0; i < 3; i++)
        {
            // The three unlock keys are read as ActiveSkillSlotUnlock_T01 plus the slot index, so
            // they must follow one another in the key enum.
            int unlock = Value(CSVSystemValue.Key.ActiveSkillSlotUnlock_T01 + i);
            // Each slot's status matches what UserData reports for its unlock level, and its label
            // shows that level.
            Assert.Equal(UserData.Inst.GetSkillSlotStatus(i, unlock, out CSVSkillInfo _), page.m_goSkillSlotList[i].status);
            Assert.Equal(unlock.ToString(), page.m_goSkillSlotList[i].m_goUnlockLevel.text);
        }

        Assert.NotEmpty(Session.FindActive("TutorialGamePopup"));     // the equip tutorial
        // The tutorial popup is closed first so the taps below reach the page.
        PopupManager.Inst.ClosePopupAll();
        InvenSkill multiShot = cells.First(c => c.csv != null && c.csv.skillType == (int)Const.SkillType.MultiShot);
        // Selecting the skill fills the info panel that the purchase and equip taps act on.
        multiShot.OnClicked();
        int coins = UserData.Inst.coin;
        Tap("PageSkill.OnClickedPurchase");
        // Buying takes the skill's price from the coins.
        Assert.Equal(coins - multiShot.csv.price, UserData.Inst.coin);
        Tap("PageSkill.OnClickedEquip");
        // Equipping puts the skill in slot 0 with its on icon and level 1, and marks the equip
        // tutorial as shown.
        SkillSlot slot = page.m_goSkillSlotList[0];
        Assert.Equal(Const.SkillSlotStatus.Equipped, slot.status);
        Assert.Equal(multiShot.csv.spriteNameOn, slot.m_goIcon.spriteName);
        Assert.Equal("1", slot.m_goSkillLevel.m_goLevel.text);
        Assert.True(UserData.Inst.userStuff.showTutorialSkillEquip);
        Assert.Single(Session.Show().Split('\n'), l => l.EndsWith("m_goEquipped  sprite lobby_skill_equipped"));   // the list marks it

        // a tap on the slot shows its skill, to level up or unequip
        Tap("SkillSlot.OnClicked");
        // After the slot's tap, the level-up raises both the slot's label and the saved slot to 2.
        Tap("PageSkill.OnClickedLevelUp");
        Assert.Equal("2", slot.m_goSkillLevel.m_goLevel.text);
        Assert.Equal(2, UserData.Inst.GetSkillSlot(0).level);
        // The info of an owned, equipped skill shows neither a purchase button nor an equip
        // button.
        Assert.DoesNotMatch("m_goSkillInfo(Purchase|EquipBt)", Session.Show());    // an owned, equipped skill's info
        Tap("PageSkill.OnClickedLevelUp");      // its last level: the slot, the info and the list show the max mark
        // Three lines carry the max mark: the slot's, the info's and the list cell's.
        Assert.Equal(3, Session.Show().Split('\n').Count(l => l.Contains("m_goLevelMax  ")));
        Tap("SkillSlot.OnClicked");
        Tap("PageSkill.OnClickedUnequip");
        // Unequipping reopens slot 0 with no icon and clears its saved skill.
        Assert.True(slot.status == Const.SkillSlotStatus.Open && !Shows(slot.m_goIcon.gameObject));
        Assert.Null(UserData.Inst.GetSkillSlot(0));
        cells.First(c => c.csv != null && c.csv.skillType == (int)Const.SkillType.UFO).OnClicked();     // its price, then the page is left and shown again
        SetPage(P.Chapter);
        SetPage(P.Skill);

        // the info hides with its parts; the list shows each skill's one icon; the slots only a locked one's level; no tap adds a button
        string show = Session.Show();
        Assert.DoesNotContain("LobbyStage  button", show);
        Assert.DoesNotContain("m_goSkillInfo", show);
        Assert.DoesNotContain("m_goFocusSkillSlot", show);
        Assert.Single(show.Split('\n'), l => l.Contains("m_goUnlockLevel"));
        PopupManager.Inst.ClosePopupAll();
        // With the info hidden, the help button is hidden too, so the tap is refused with a
        // message saying so.
        Assert.Contains("hidden", Session.Tap("PageSkill.OnClickedHelp"));     // its help shows with the info
        // The sprite name of each listed skill, followed by an underscore, appears on exactly one
        // line of the dump taken above.
        Assert.All(cells.Where(c => c.csv != null), c => Assert.Single(show.Split('\n'), l => l.Contains("sprite " + c.csv.spriteName + "_")));
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void TheCharacterPageSelectsACharacterAndEquipsItWhenOwned()
    {
        TestGame.StartLobby();
        // Raising the new-character flag shows the lobby's mark after one frame, and opening the
        // character page clears both the mark and the flag.
        UserData.Inst.userStuff.newPageChar = true;
        TestGame.Run(0.05f);
        Assert.True(Shows(LobbyStage.Inst.m_goNewChar));
        SetPage(P.Char);
        Assert.False(Shows(LobbyStage.Inst.m_goNewChar) || UserData.Inst.userStuff.newPageChar);
        InvenChar[] cells = Page<PageChar>(P.Char).GetComponentsInChildren<InvenChar>();
        // The list fills whole rows of three.
        Assert.Equal(0, cells.Length % 3);
        InvenChar equipped = cells.First(c => c.csv != null && c.csv.key == UserData.Inst.charId);
        InvenChar other = cells.First(c => c.csv != null && c.csv.key != UserData.Inst.charId);
        // The equipped character shows its mark and no price, while another one starts out not
        // bought.
        Assert.True(Shows(equipped.m_goEquipped) && Shows(other.m_goNoPurchased));
        Assert.False(Shows(equipped.m_goPurchaseCoinPrice.gameObject) || Shows(equipped.m_goPurchaseCashPrice.gameObject));

        // not owned: selected only; owned (back on the page): equipped
        other.OnClicked();
        // A character that is not owned is only selected, and the equipped id stays the same.
        Assert.True(Shows(other.m_goSelected) && other.csv.key != UserData.Inst.charId);
        UserData.Inst.inven.AddChar(other.csv.key);
        // Once the character is owned and the page is shown again, the list shows its ball sprite
        // on one line.
        SetPage(P.Char);
        // Counts the dump lines that end with this character's ball sprite.
        int Balls() => Session.Show().Split('\n').Count(l => l.EndsWith("sprite " + other.csv.ballSpriteName));
        Assert.Equal(1, Balls());
        other.OnClicked();
        // Now that it is owned, the same tap equips it: the id changes, only one equipped mark
        // remains, and the old character shows as bought.
        Assert.Equal(other.csv.key, UserData.Inst.charId);
        Assert.Single(Session.Show().Split('\n'), l => l.EndsWith("m_goEquipped  sprite lobby_char_equipped"));
        Assert.True(Shows(other.m_goEquipped) && Shows(equipped.m_goPurchased) && Shows(other.m_goSelectedEffect));

        // its ball bounces in with its TweenController
        TweenScale bounce = (TweenScale)other.m_goBallTween[0].tweenOpenAnim.tweenList.Single();
        Assert.True(bounce.enabled);
        Assert.Equal(1, Balls());     // the selected ball
        // The opening tween lasts 0.3 seconds, so after 0.4 it has stopped with the ball at full
        // scale.
        Assert.Equal(0.3f, other.m_goBallTween[0].GetPlayingTimeOpenAnim());
        TestGame.Run(0.4f);
        Assert.True(!bounce.enabled && bounce.transform.localScale == Vector3.one);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void TheShopPageListsTheInAppCoinsInOrder()
    {
        TestGame.StartLobby();
        SetPage(P.Shop);
        PageShop page = Page<PageShop>(P.Shop);
        // The coin items are the category 1 rows marked for the shop, sorted by shopOrder.
        CSVInAppPurchaseInfo[] rows = CSVManager.Inst.inAppPurchaseInfo.Values.Where(c => c.itemCategory == 1 && c.showShop).OrderBy(c => c.shopOrder).ToArray();
        ShopItem[] items = page.GetComponentsInChildren<ShopItem>();
        // Each item shows its row's count and dollar price, in the same order as the rows.
        Assert.Equal(rows.Select(r => r.count + " " + r.priceDollar), items.Select(i => i.m_goCount.text + " " + i.m_goPriceDollar.m_goLabel.text));
        // Items stack downward 160 apart, so the third sits at -320.
        Assert.Equal(Enumerable.Range(0, items.Length).Select(i => -160f * i), items.Select(i => i.transform.localPosition.y));
        // The second item's background takes the page's second coin background colour.
        Assert.Equal(page.m_shopItemCoinBgColor[1], items[1].m_goBg.color);
        Assert.False(Shows(page.m_goCharGachaFreeShowAdButton.gameObject));     // the free draw is ready
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void TheTopBarAndTheCurrencyWidgetsShowTheUsersValues()
    {
        TestGame.StartLobby();
        PageTop top = LobbyStage.Inst.GetComponent<PageTop>();
        LobbyHeart heart = LobbyStage.Inst.m_goHeart;
        int hearts = UserData.Inst.GetHeartCount();
        Assert.Equal(new[] { hearts, UserData.Inst.coin, UserData.Inst.cash }.Select(n => n.ToString()),
            new[] { top.m_goHeartCount.text, top.m_goCoinCount.text, LobbyStage.Inst.GetComponent<Cash>().m_goCashText.text });
        // Five heart icons, with one lit for each heart held: 3 hearts light three and leave two
        // dark.
        Assert.Equal(Enumerable.Range(0, 5).Select(i => i < hearts), heart.m_goHearts.Select(Shows));
        // With no more than five hearts, no timer and no extra count show.
        Assert.False(Shows(top.m_goHeartTimeLeftTime.gameObject) || Shows(heart.m_goHeartTimeLeftTime.gameObject) || Shows(heart.m_goHeartOverCount.gameObject));

        // The panel's charges raise the hearts past five and add cash; a frame later the over mark
        // shows the count beyond five, so 8 hearts show 3.
        Panel.OnClickedHeartCharge();
        Panel.OnClickedCashCharge();
        TestGame.Run(0.1f);
        Assert.True(Shows(heart.m_goHeartOver));
        Assert.Equal((UserData.Inst.GetHeartCount() - 5).ToString(), heart.m_goHeartOverCount.text);
        Assert.Equal(UserData.Inst.cash.ToString(), top.m_goCashCount.text);

        // the hearts and cash open their shops, the coins the shop page
        Tap("PageTop.OnClickedHeart");
        // The heart count opens the heart shop popup, and the cash opens the cash shop popup.
        Assert.Equal(PopupManager.PopupType.HeartShop, PopupManager.Inst.GetComponentInChildren<Popup>().type);
        PopupManager.Inst.ClosePopupAll();
        Tap("Cash.OnClicked");
        Assert.Equal(PopupManager.PopupType.CashShop, PopupManager.Inst.GetComponentInChildren<Popup>().type);
        PopupManager.Inst.ClosePopupAll();
        Tap("Coin.OnClicked");
        // The coin count moves the page list to the shop page at -4320.
        Assert.Equal(new Vector3(-4320, 0, 0), LobbyStage.Inst.pageList.transform.localPosition);

        // A second tap while on the shop leaves the list where it is.
        Tap("Coin.OnClicked");
        Assert.Equal(new Vector3(-4320, 0, 0), LobbyStage.Inst.pageList.transform.localPosition);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void TheDevStageListReplacesTheMapPagesThroughTheStagesAndPlaysOne()
    {
        TestGame.StartLobby();
        PageChapterDev dev = LobbyStage.Inst.pageList.pageChapterDev;
        GameObject map = Page<PageChapter>(P.Chapter).gameObject;
        for (int i = 0; i < 3; i++)
        {
            // Each press swaps the two views: the dev list shows after the first and third
            // presses, the map after the second.
            Panel.OnClickedPageChapterDev();
            TestGame.Run(0.2f);
            Assert.True(Shows(dev.gameObject) != Shows(map) && Shows(map) == (i == 1));
        }

        // The number of stage buttons per page, read from the system values.
        int perPage = Value(CSVSystemValue.Key.LobbyStageButtonCnt);
        StageButton[] buttons = dev.GetComponentsInChildren<StageButton>();
        Assert.Equal(Enumerable.Range(1, perPage).Select(n => n.ToString()), buttons.Select(b => b.m_goStageNum.text));
        // The first button carries the selected colour and the next one the default; the first
        // page has no previous-page button.
        Assert.True(buttons[0].m_goBg.color == buttons[0].m_selectedColor && buttons[1].m_goBg.color == buttons[1].m_defaultColor);
        Assert.False(Shows(dev.m_goPrePage));
        // Next starts the list at perPage + 1, e.g. 21 with 20 a page, and previous returns it to
        // 1.
        Tap("PageChapterDev.DoNextPage");
        Assert.Equal((perPage + 1).ToString(), dev.GetComponentsInChildren<StageButton>()[0].m_goStageNum.text);
        Assert.True(Shows(dev.m_goPrePage));
        Tap("PageChapterDev.DoPrePage");
        Assert.Equal("1", dev.GetComponentsInChildren<StageButton>()[0].m_goStageNum.text);

        // Tapping the first stage's button reaches the game within 3 seconds.
        Tap("StageButton[1].OnClicked");
        Assert.True(ReachesTheGame());
        Assert.Empty(TestGame.Errors);

        // with no count per page, the one page lists every stage but the challenge
        TestGame.StartLobby();
        // A count of 0 a page; the dev selector is then switched on and the lobby reloaded so the
        // list is built with that count.
        CSVManager.Inst.systemValue[(int)CSVSystemValue.Key.LobbyStageButtonCnt].value = 0;
        Const.Inst.showPageSelectDev = true;
        LobbyStage.Inst.Reload();
        TestGame.Run(0.2f);
        dev = LobbyStage.Inst.pageList.pageChapterDev;
        // One page of buttons, one fewer than the stage table's entries, and no next-page button.
        Assert.Equal(CSVManager.Inst.stageTable.Count - 1, dev.GetComponentsInChildren<StageButton>().Length);
        Assert.False(Shows(dev.m_goNextPage));
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void TheTestPanelWorksOnlyOffTheReleaseAndReviewServers()
    {
        TestGame.StartLobby();
        SetPage(P.Challenge);
        GameObject panel = Page<PageChallenge>(P.Challenge).m_goTest;
        // The panel starts hidden; the page's test button shows it with a count of 0, and the
        // panel's plus raises the count to 1.
        Assert.False(Shows(panel));
        Tap("PageChallenge.OnClickedTest");
        Assert.Contains("label \"ClearStageNum : 0\"", Session.Show());
        Tap("_TestClearStageNum.OnClickedClearStageNumPlus");
        Assert.Contains("label \"ClearStageNum : 1\"", Session.Show());

        // On the review server, the panel's plus changes nothing and the test button leaves the
        // panel hidden.
        NetworkManager.Inst.ServerType = NetworkManager.GameServerType.Review;
        Panel.OnClickedClearStageNumPlus();
        Assert.Equal(1, UserData.Inst.clearStageNum);
        Tap("PageChallenge.OnClickedTest");
        Assert.False(Shows(panel));

        // on the release server the page drops the panel when it first shows
        TestGame.Start();
        // A new start with the release server type, still pointed at the test server's port.
        NetworkManager.Inst.ServerType = NetworkManager.GameServerType.Release;
        NetworkManager.Inst.ServerURL = "http://127.0.0.1:" + TestGame.Port + "/";
        Assert.True(Engine.RunUntil(() => StageManager.Inst.currStage == StageManager.StageType.Lobby, 30f));
        TestGame.Run(0.5f);
        // Compared with ==, which Unity also makes true for a destroyed object, so a removed panel
        // passes.
        Assert.True(Page<PageChallenge>(P.Challenge).m_goTest == null);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void WhenTheLobbyShowsItTakesTheRewardsAndWithFacebookTheFriendsHeartsAndStageNumbers()
    {
        // Every log text is collected, so the case can see which protocol requests a start makes.
        var asked = new System.Collections.Generic.List<string>();
        Application.LogCallback log = (text, stack, type) => asked.Add(text);
        Application.logMessageReceived += log;
        string path = TestGame.Start();
        Assert.True(Engine.RunUntil(() => StageManager.Inst.lobbyStage != null, 30f));
        int coins = UserData.Inst.coin;
        // A reward of 500 coins queued on the server is taken in while the lobby shows.
        TestGame.Server.QueueReward(UserData.Inst.account.memberNo, (int)Const.ItemCategory.Coin, 0, 500);
        Assert.True(Engine.RunUntil(() => UserData.Inst.coin == coins + 500, 10f));
        // Without Facebook, no friend hearts are asked for.
        Assert.DoesNotContain("[Protocol] GetFriendHeart", asked);

        // with Facebook: the friends' hearts (whatever other tests left on the shared server) and stage numbers
        int now = Help.GetUnixTimeNow();
        UserData.Inst.LoginFacebook();      // the sign-in asks for them too
        TestGame.Run(2f);
        // The log is cleared after the sign-in, so only the second start's requests are counted.
        asked.Clear();
        TestGame.StartLobby(path);
        Application.logMessageReceived -= log;
        Assert.Contains("[Protocol] GetFriendHeart", asked);
        // The friends' stage numbers were fetched, and their time stamp falls within a minute
        // after now.
        Assert.InRange(UserData.Inst.userStuff.friendStageNumTime, now, now + 60);

        // Alice asked for a heart: the lobby offers to send her one, which answers her request
        Assert.True(Engine.RunUntil(() => Session.FindActive("Notice").Count > 0, 5f));
        Assert.Contains("Alice asked you for a heart", Session.Show());
        Tap("Notice.OnClickedYes");
        // Runs GetFriendHeart with a null argument, then waits until ProtocolManager stops waiting
        // for the reply.
        ProtocolManager.Inst.StartCoroutine(ProtocolManager.Inst.GetFriendHeart(null));
        Assert.True(Engine.RunUntil(() => !ProtocolManager.Inst.isWaiting, 5f));
        Assert.Empty(UserData.Inst.heartRequest);

        // within its interval the friends' stage numbers are not asked again
        UserData.Inst.userStuff.friendStageNumTime = now - 60;
        UserData.Inst.userStuff.Save();
        TestGame.Run(0.1f);
        TestGame.StartLobby(path);
        Assert.Equal(now - 60, UserData.Inst.userStuff.friendStageNumTime);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void TheUIHelpersLayOutTheirPartsByTheirRules()
    {
        TestGame.StartLobby();
        ShopItem item = Page<PageShop>(P.Shop).GetComponentsInChildren<ShopItem>()[0];

        // the struck-through count: the line as wide as the text, none without text
        UILabelStrikeThrough strike = item.m_goOriginCount;
        strike.gameObject.SetActive(true);
        strike.m_goLabel.text = "1000";
        TestGame.Run(0.05f);
        // The line is 60 wide under the text "1000" and hides once the text is empty.
        Assert.Equal(60, strike.m_goStrikeThrough.width);
        strike.m_goLabel.text = "";
        TestGame.Run(0.05f);
        Assert.False(Shows(strike.m_goStrikeThrough.gameObject));

        // the price centred between its currency mark and its end
        UILabelPivotCenter price = item.m_goPriceDollar;
        // The currency mark goes half the printed width plus the 4 of spacing to the left, and the
        // end half the width to the right: with a width of 80 they land at -44 and 40.
        price.m_spacingFront = 4;
        TestGame.Run(0.05f);
        float half = price.m_goLabel.printedSize.x / 2f;
        Assert.Equal(new[] { -half - 4, half }, new[] { price.m_goFront.transform.localPosition.x, price.m_goEnd.transform.localPosition.x });

        // an image-number label in a combo: the digits centred, its front and end at the sides
        UIComboPivotCenter combo = new GameObject("Combo").AddComponent<UIComboPivotCenter>();
        combo.m_goLabel.text = "12+";
        TestGame.Run(0.05f);
        UIImageChar[] chars = combo.m_goLabel.m_parent.GetComponentsInChildren<UIImageChar>();
        // "12+" becomes the sprites for 1 and 2 and, for the +, indi_block_count_get, laid out 64
        // apart across 192 in all.
        Assert.Equal(new[] { "indi_block_count_1", "indi_block_count_2", "indi_block_count_get" }, chars.Select(c => c.m_goSprite.spriteName));
        Assert.Equal(new[] { -96f, -32f, 32f }, chars.Select(c => c.transform.localPosition.x));
        // The front sits at minus half the whole width; the 192 in the sum is the digits' part,
        // three steps of 64.
        Assert.Equal(-(100 + 192 + 100) / 2f, combo.m_goFront.transform.localPosition.x);
        combo.m_spacingEnd = 10;                      // a wider end: the digits move half the difference to the front
        TestGame.Run(0.05f);
        // An end spacing of 10 moves the digits 10 / 2 = 5 toward the front.
        Assert.Equal(-5f, combo.m_goLabel.transform.localPosition.x);
        Assert.Equal(0, chars[0].GetWidth(' '));      // a character with no sprite takes no room
        // The space logs exactly one error, which the case clears so its last check passes.
        Assert.Equal(new[] { "[UIImageFont] Invalid char :  " }, TestGame.Errors);
        TestGame.Errors.Clear();

        // labels side by side, centred together
        GameObject row = new GameObject("Row");
        // The row stays inactive until its labels and spacing are set, and is activated only
        // afterwards.
        row.SetActive(false);
        UILabelsPivotCenter labels = row.AddComponent<UILabelsPivotCenter>();
        labels.m_goLabels = new[] { "100", "20" }.Select(t => new GameObject(t).AddComponent<UILabel>()).ToArray();
        foreach (UILabel l in labels.m_goLabels) l.text = l.name;
        labels.m_spacing = 10;
        row.SetActive(true);
        TestGame.Run(0.05f);
        Assert.Equal(new[] { -42.5f, 12.5f }, labels.m_goLabels.Select(l => l.transform.localPosition.x));

        // a callback after its time
        float volume = -1;
        // The callback waits 0.5 seconds and then receives 0.3: it has not been called at 0.4 and
        // has been called by 0.6.
        new GameObject("Wait").AddComponent<WaitAndCallback>().SetCallback(0.5f, 0.3f, v => volume = v);
        TestGame.Run(0.4f);
        Assert.Equal(-1, volume);
        TestGame.Run(0.2f);
        Assert.Equal(0.3f, volume);

        // a stage on the map drags the map, vertically only, from the third drag
        Transform mapView = Page<PageChapter>(P.Chapter).m_goScrollView.transform;
        float y = mapView.localPosition.y;
        // The down and the first two drags, each 40 apart, leave the map in place; the third drag,
        // 40 up and 10 sideways, moves it by exactly 40 vertically.
        Session.Touch("UIDragScrollViewDouble", "down", 500, 500);
        Session.Touch("UIDragScrollViewDouble", "drag", 500, 540);
        Session.Touch("UIDragScrollViewDouble", "drag", 500, 580);
        Assert.Equal(y, mapView.localPosition.y);
        Session.Touch("UIDragScrollViewDouble", "drag", 510, 620);
        Assert.Equal(y + 40, mapView.localPosition.y);
        Assert.Empty(TestGame.Errors);
    }
}
