/*
 * Plays the ball game's stages through the shared session and checks aiming, bouncing, scoring,
 * turns, the continue popup, clearing, the challenge mode and the tutorial. Setup rewrites one
 * stage's table entry so that its board comes from the given row strings. Load then loads that
 * stage, switches to the game stage and runs 1.2 seconds of frames, and Play does both. After
 * loading, Place writes blocks straight into the live board, Touch and Shoot feed input to
 * GamePlayInput, and Box reads a cell back. Shoot blocks until the turn label changes, a popup
 * opens or the clear effect shows.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using PlayerStandIn;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>
/// Every case begins with TestGame.StartLobby, directly or through Setup, before it edits the
/// shared tables or reads the GameStage.Inst, CSVManager.Inst and UserData.Inst singletons.
/// </summary>
public class GameTests
{
    // the field: columns' centres 77 + 154 x, rows' centres 1309 - 154 y, the shooter at (539, 0)
    const float ShotX = 539f;

    // the stage's game with its rows replaced: one string of 7 cells a row, the first on the board
    // ("." empty, "B<duration>" a box)
    static GameStage Play(int stageNum, int ballCnt, params string[] rows)
    {
        // Kept as two calls so a case can change options between the table edits and the load, as
        // the sound case does, or add a tutorial row, as the tutorial case does.
        Setup(stageNum, ballCnt, rows);
        return Load(stageNum);
    }

    static void Setup(int stageNum, int ballCnt, params string[] rows)
    {
        TestGame.StartLobby();
        CSVStageTable csv = CSVManager.Inst.stageTable[stageNum];
        csv.fixedTable = 1;
        csv.rowCnt = rows.Length;
        csv.ballCnt = ballCnt;
        // One row is on the board at the start and one more comes each turn: in the turn case the
        // row "B9 . . ." starts at y 1, and after one shot it sits at y 2 with the row ending in
        // B8 at y 1.
        csv.firstRowCnt = 1;
        csv.turnRowCnt = 1;
        var fixedTable = new CSVStageFixedTable { stageNum = stageNum };
        // Row r of the strings is stored under key r, so the first string is row 0 of the fixed
        // table and the first one put on the board.
        for (int r = 0; r < rows.Length; ++r) fixedTable.rows.Add(r, Row(rows[r]));
        // Counts the B tokens of every row, e.g. 1 for ". . . B1 . . .", or 2 for "B9 . . ." with
        // ". . . . . . B8"; blocks added later with Place are not counted. Cells must be separated
        // by single spaces, since an empty token has no t[0].
        fixedTable.blockCount = rows.Sum(r => r.Split(' ').Count(t => t[0] == 'B'));
        CSVManager.Inst.stageFixedTable[stageNum] = fixedTable;
        // Drops every tutorial row, so no turn of this stage gets one unless the case adds it
        // afterwards, as the tutorial case does.
        CSVManager.Inst.stageTutorialInfo.Clear();
    }

    static GameStage Load(int stageNum)
    {
        GameStage.Inst.LoadStage(stageNum);
        StageManager.Inst.ChangeStage(StageManager.StageType.Game);
        // The 1.2 seconds of frames let the stage change and the board's setup run before the case
        // reads the board or sends a touch.
        TestGame.Run(1.2f);
        return GameStage.Inst;
    }

    /// <summary>
    /// A token starting with B becomes blockKey 10 with the digits after the B as its duration; any
    /// other token becomes blockKey 1 with duration 0. So "B12" gives 10 and 12, "." gives 1 and 0,
    /// and a bare "B" makes int.Parse throw.
    /// </summary>
    static CSVStageFixedTable.StageRow[] Row(string cells)
    {
        string[] tokens = cells.Split(' ');
        var row = new CSVStageFixedTable.StageRow[tokens.Length];
        for (int x = 0; x < tokens.Length; ++x)
        {
            bool box = tokens[x][0] == 'B';
            row[x] = new CSVStageFixedTable.StageRow { blockKey = box ? 10 : 1, boxDuration = box ? int.Parse(tokens[x].Substring(1)) : 0 };
        }
        return row;
    }

    static void Place(int x, int y, int blockKey, int duration)
    {
        // x is the column from 0 to 6 and y the row, counted downward as in the field's centres;
        // the one duration is passed for both of ChangeBlock's duration arguments.
        GameStage.Inst.BlockList.ChangeBlock(x, y, CSVManager.Inst.blockInfo[blockKey], duration, duration);
    }

    static void Touch(string phase, float x, float y)
    {
        // Session.Touch returns null when the event reached GamePlayInput; any other return fails
        // the case at once.
        Assert.Null(Session.Touch("GamePlayInput", phase, x, y));
    }

    // a shot at the point, run until the next turn can aim, the continue popup opens or the stage is cleared
    static void Shoot(float x, float y)
    {
        GameStage game = GameStage.Inst;
        // The turn label is read before the touch so the wait below can tell when the next turn
        // starts. A shot that ends in the continue popup or the clear effect does not change it,
        // so those also end the wait, and after 10 seconds the case fails.
        string turn = game.m_goTurn.text;
        Touch("down", x, y);
        Touch("up", x, y);
        Assert.True(Engine.RunUntil(() => game.m_goTurn.text != turn || !PopupManager.Inst.isPopupEmpty || game.m_goEffectClear.gameObject.activeSelf, 10f));
    }

    static void Tap(string target, params string[] args)
    {
        Assert.Null(Session.Tap(target, args));
        // A fixed 1.5 seconds of frames follows each tap to let popups and pages open; it waits on
        // no condition.
        TestGame.Run(1.5f);
    }

    static BlockBox Box(int x, int y)
    {
        // The range x..x, y..y asks about a single cell; an empty cell, or one whose box has
        // broken, gives null, otherwise the first entry's block is cast to BlockBox.
        List<BlockInfo> list = GameStage.Inst.BlockList.GetBlockBoxEnableList(x, x, y, y);
        return list.Count == 0 ? null : (BlockBox)list[0].block;
    }

    /// <summary>
    /// Atan2 of the first aim vector's y and x, in degrees: straight up gives 90, right of the
    /// shooter less and left more, e.g. a vector (1, 1) gives 45.
    /// </summary>
    static float AimAngle() { return Mathf.Atan2(GameStage.Inst.force[0].y, GameStage.Inst.force[0].x) * Mathf.Rad2Deg; }

    [Fact]
    public void TheAimFollowsTheTouchNoFlatterThanTheLimitAndTurnsByLimitedStepsAfterTheFixedTime()
    {
        GameStage game = Play(2, 1, ". . . . . . .");
        // Seen from the shooter at (539, 0), the touch at (2000, 10) is about 0.4 degrees above
        // the horizontal, flatter than AngleMin, so the aim is held at AngleMin; the drag to the
        // far left mirrors it to 180 - AngleMin.
        Touch("down", 2000f, 10f);
        Assert.Equal(UserBall.AngleMin, AimAngle(), 3);
        Touch("drag", -2000f, 10f);
        Assert.Equal(180f - UserBall.AngleMin, AimAngle(), 3);
        Touch("drag", ShotX, -50f);                       // under the shooter: no aim, a release shoots nothing
        Assert.Empty(game.force);
        Touch("up", ShotX, -50f);
        // With no shot fired, the turn label still reads 1 a second after the release.
        TestGame.Run(1f);
        Assert.Equal("1", game.m_goTurn.text);

        // Straight above the shooter the aim is 90 degrees, following the touch directly because
        // DragAngleFixedTime has not yet passed.
        Touch("down", ShotX, 800f);
        Assert.Equal(90f, AimAngle(), 3);
        TestGame.Run(GameStage.DragAngleFixedTime + 0.1f);
        Touch("drag", ShotX + 800f, 800f);                // 45 degrees away: one step of DragAngleMax
        Assert.Equal(90f - GameStage.DragAngleMax, AimAngle(), 3);
        // The target is 800 * tan(2.1 degrees) to the right at height 800, which aims 2.1 degrees
        // right of vertical.
        Touch("drag", ShotX + 800f * (float)System.Math.Tan(2.1 * System.Math.PI / 180), 800f);   // 0.1 degree: one step of DragAngleMin
        Assert.Equal(90f - GameStage.DragAngleMax - GameStage.DragAngleMin, AimAngle(), 3);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void BallsBounceOffWallsAndBoxesEachHitTakesOneABoxAtZeroBreaksAndAnItemAddsABall()
    {
        GameStage game = Play(2, 3, ". . . B5 . . .", ". . . . . . .", ". . . . . . .");
        // Column 3 is the shooter's column (77 + 154 * 3 = 539), so a shot straight up meets the
        // block at y 4 before the box in row y 1.
        Place(3, 4, 50, 0);
        Shoot(ShotX, 800f);                               // straight up: the item, then the box, three times
        // Each of the three balls took one from the box of 5, leaving 2, and the turn moved its
        // row from y 1 to y 2. The ball count is 3 plus one from the item, and with nothing broken
        // the points stay 0.
        Assert.Equal("2", Box(3, 2).m_goDuration.text);
        Assert.Equal("x4", game.m_goBallCount.text);
        Assert.Equal("0", game.m_goPoint.text);

        // Four balls against the box's remaining 2 break it, now one row lower at y 3, and that
        // one broken box scores 100.
        Shoot(ShotX, 800f);
        Assert.Null(Box(3, 3));
        Assert.Equal("100", game.m_goPoint.text);

        // a triangle's slope turns a ball off the vertical, no flatter than the limit, and the ball lands elsewhere
        Place(3, 4, 20, 10);
        Shoot(ShotX, 800f);
        // The triangle placed with 10 takes the four balls' hits, leaving 6, and the turn moves it
        // from y 4 to y 5.
        Assert.Equal(6, Box(3, 5).duration);
        Assert.NotEqual(ShotX, game.m_goBallShotPos.ballNextPos.x);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void WithEffectSoundsOffInTheOptionPopupATurnsHitsPlayNoSound()
    {
        Setup(2, 1, ". . . B9 . . .");
        // The sound option is turned off from the lobby's option popup between Setup and Load, so
        // the game loads with it already off.
        Tap("PageTop.OnClickedOption");
        Tap("OptionPopup.OnClickedSfx");
        Load(2);
        Touch("down", ShotX, 800f);
        Touch("up", ShotX, 800f);
        // Waits only until the box of 9 has taken a hit, so the check below covers a turn in which
        // a hit happened.
        Assert.True(Engine.RunUntil(() => Box(3, 1).duration < 9, 5f));
        // After that hit, Session.Show's dump holds no AudioHit_ text.
        Assert.DoesNotContain("AudioHit_", Session.Show());
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void TheTurnMovesTheRowsDownBringsTheNextRowAndShootsNextFromTheFirstBallDown()
    {
        GameStage game = Play(2, 2, "B9 . . . . . .", ". . . . . . B8", ". . . . . . .");
        // Aimed at (1000, 300), about 33 degrees above the horizontal to the right, so the balls
        // leave the vertical and the next shot position ends away from ShotX.
        Shoot(1000f, 300f);
        Assert.Equal("2", game.m_goTurn.text);
        // initDuration is checked rather than duration because the balls may have hit the box of
        // 9. Its row has moved from y 1 to y 2, and the next row's box at y 1 is still untouched
        // at 8.
        Assert.Equal(9, Box(0, 2).initDuration);
        Assert.Equal(8, Box(6, 1).duration);
        Assert.NotEqual(ShotX, game.m_goBallShotPos.ballNextPos.x);
        // The character's position tween ends where the next shot starts.
        Assert.Equal(game.m_goBallShotPos.ballNextPos, (Vector2)game.m_goCharacter.m_goTweenCharacterPos.to);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void ATurnsPointsMultiplyByTheTableForTheBoxesItBreaks()
    {
        GameStage game = Play(2, 3, ". . . B1 . . .", ". . . . . . .");
        // Two more boxes of 1 in the shooter's column, at y 3 and y 5, give three boxes for three
        // balls. The 330 is 3 * 110, where a lone box in the other cases scores 100.
        Place(3, 3, 10, 1);
        Place(3, 5, 10, 1);
        Shoot(ShotX, 800f);                               // three boxes: 110 percent each
        Assert.Equal("330", game.m_goPoint.text);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void InAChapterWithTheComboOnATurnShowsTheBoxesItBreaksUntilTheNextTurn()
    {
        foreach (int stageNum in new[] { 2, 21 })        // chapter 1: the combo off; chapter 2: on
        {
            GameStage game = Play(stageNum, 2, ". . . B1 . . .", ". . . . . . .");
            Place(3, 4, 10, 1);
            Touch("down", ShotX, 800f);
            Touch("up", ShotX, 800f);
            // The box at y 1 is the farther one from the shooter, so once it is gone both boxes
            // have broken within this turn.
            Assert.True(Engine.RunUntil(() => Box(3, 1) == null, 5f));
            // Collects, in the order they appear in the dump, the sprite names that start with
            // indi_.
            string[] digits = Regex.Matches(Session.Show(), @"sprite (indi_\S+)").Select(m => m.Groups[1].Value).ToArray();
            // Chapter 2 shows the get sprite and a 2 for the two boxes; chapter 1 shows no such
            // sprite.
            Assert.Equal(stageNum == 21 ? new[] { "indi_block_count_get", "indi_block_count_2" } : new string[0], digits);
            // By the next turn the count is gone in both chapters.
            Assert.True(Engine.RunUntil(() => game.m_goTurn.text == "2", 10f));
            Assert.DoesNotContain("indi_", Session.Show());
            Assert.Empty(TestGame.Errors);
        }
    }

    [Fact]
    public void ABoxInTheBottomRowOffersTheContinueWhoseOkClearsTheBottomRowsAndWhoseCloseEndsTheGame()
    {
        GameStage game = Play(2, 1, ". . . . . . .", ". . . . . . .", ". . . . . . .");
        // The turn moves this box from y 7 to y 8, the bottom row here (centre 1309 - 154 * 8 =
        // 77), which opens the continue popup; the box at (1, 4) ends at y 5.
        Place(0, 7, 10, 99);
        Place(1, 4, 10, 99);
        Shoot(ShotX, 800f);
        Assert.Equal(typeof(InGameContinuePopup), PopupManager.Inst.GetComponentInChildren<Popup>().GetType());

        // The added cash pays for the continue, which the Notice's yes confirms. Afterwards cash
        // is 90, the box at y 8 is gone while the one at y 5 stays, and play resumes at turn 2.
        UserData.Inst.AddCash(100, Const.LogCash.GetTestCode);
        Assert.Null(Session.Tap("InGameContinuePopup.OnClickedContinue"));
        TestGame.Run(0.5f);
        Assert.Null(Session.Tap("Notice.OnClickedYes"));
        TestGame.Run(3f);
        Assert.Equal(90, UserData.Inst.cash);
        Assert.Null(Box(0, 8));
        Assert.NotNull(Box(1, 5));
        Assert.Equal("2", game.m_goTurn.text);

        Place(2, 7, 10, 99);
        Shoot(ShotX, 800f);
        // A tap on the popup's empty space closes it without continuing, so the game ends in the
        // lobby and stage 2 has no saved data.
        Assert.Null(Session.Tap("InGameContinuePopup.OnClickedEmptySpace"));
        TestGame.Run(4f);
        Assert.Equal(StageManager.StageType.Lobby, StageManager.Inst.currStage);
        Assert.Null(UserData.Inst.GetStageData(2));
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void BreakingTheStagesBlocksClearsItSavesThePointAndTheCoinsTakenAndReturnsToTheLobbyWithTheStageMove()
    {
        GameStage game = Play(2, 1, ". . . B1 . . .");
        Place(3, 4, 60, 0);                               // a coin on the way
        int coin = UserData.Inst.coin;
        Shoot(ShotX, 800f);
        // A tenth of a second after the shot, the clear effect's particles are already playing.
        TestGame.Run(0.1f);
        Assert.True(game.m_goEffectClear.GetComponentInChildren<ParticleSystem>().isPlaying && game.m_goEffectClear.GetPlayingTime() > 0);
        Assert.True(LobbyStage.Inst.showStageMove);       // PageChapter shows the move to the next stage
        TestGame.Run(4f);
        Assert.Equal(StageManager.StageType.Lobby, StageManager.Inst.currStage);
        StageData data = UserData.Inst.GetStageData(2);
        Assert.Equal((100, 2), (data.gamePoint, data.starCount));  // one box of one at the base multiplier: half the maximum, two stars
        Assert.Equal(2, UserData.Inst.clearStageNum);
        // The coin picked up adds 1, and the two stars add the coin values of the first two star
        // entries of stage 2's table.
        Assert.Equal(coin + 1 + CSVManager.Inst.stageTable[2].star[0].coin + CSVManager.Inst.stageTable[2].star[1].coin, UserData.Inst.coin);
        // One finished game is counted in the saved Log_GameCount.
        Assert.Equal(1, SecurityPlayerPrefs.GetInt("Log_GameCount", 0));
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void PlayOnTheChallengePageStartsTheChallengeWhoseEndSavesTheRecordAndTheTurnToContinueFrom()
    {
        TestGame.StartLobby();
        // Clearing exactly the challenge's enable stage count lets the challenge page's play
        // button start a game.
        UserData.Inst.clearStageNum = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ChallengeEnableStageNum);
        Tap("LobbyStage.SetPage", "Challenge");
        Tap("PageChallenge.OnClickedPlay");
        GameStage game = GameStage.Inst;
        Assert.Equal(StageManager.StageType.Game, StageManager.Inst.currStage);
        // Starting the challenge leaves 4 hearts.
        Assert.Equal(4, UserData.Inst.GetHeartCount());
        // the first two rows of the challenge's first part: durationNum, then one more a row
        CSVStageTable csv = CSVManager.Inst.stageTable[GameStage.ChallengeStageNum];
        Assert.True(game.BlockList.GetBlockBoxEnableList(0, 6, 2, 2).TrueForAll(b => ((BlockBox)b.block).duration == csv.durationNum));
        Assert.True(game.BlockList.GetBlockBoxEnableList(0, 6, 1, 1).TrueForAll(b => ((BlockBox)b.block).duration == csv.durationNum + 1));
        Assert.Empty(game.BlockList.GetBlockBoxEnableList(0, 6, 3, 8));
        Assert.Equal(string.Format("x{0}", csv.ballCnt), game.m_goBallCount.text);

        // A box of 99 at y 7 in column 0 stays out of the straight-up shot's way and reaches the
        // bottom row after the turn. The game therefore ends after one turn, with a record of 1
        // and a saved turn of 1.
        Place(0, 7, 10, 99);
        Shoot(ShotX, 1300f);
        Tap("InGameContinuePopup.OnClickedEmptySpace");
        TestGame.Run(3f);
        Assert.Equal(StageManager.StageType.Lobby, StageManager.Inst.currStage);
        Assert.Equal(1, UserData.Inst.challenge.record);
        Assert.Equal(1, UserData.Inst.challenge.saveTurn);

        // With a saved turn of 5, the play button asks whether to continue; yes starts at turn 5
        // with ballCnt + 4 balls, four more than at turn 1.
        UserData.Inst.challenge.saveTurn = 5;
        Tap("PageChallenge.OnClickedPlay");
        Tap("ChallengeStartPopup.OnClickedYes");
        Assert.Equal("5", game.m_goTurn.text);
        Assert.Equal(string.Format("x{0}", csv.ballCnt + 4), game.m_goBallCount.text);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void AfterAChallengeGameThatRaisesTheRecordThePageShowsThePlayersPlaceAmongTheFriends()
    {
        TestGame.StartLobby();
        UserData.Inst.clearStageNum = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ChallengeEnableStageNum);
        UserData.Inst.LoginFacebook();      // Alice's record is 42, Bob's 17
        Assert.True(Engine.RunUntil(() => Session.FindActive("Notice").Count > 0, 10f));
        Tap("Notice.OnClickedNo");          // Alice asked for a heart
        Tap("LobbyStage.SetPage", "Challenge");
        Tap("PageChallenge.OnClickedPlay");
        // The same one-turn game as in the challenge case, so the record becomes 1.
        Place(0, 7, 10, 99);
        Shoot(ShotX, 1300f);
        Tap("InGameContinuePopup.OnClickedEmptySpace");
        TestGame.Run(3f);
        Assert.Equal(1, UserData.Inst.challenge.record);
        // With that record, below both friends' records noted at the login, the page's ranking
        // label shows 3.
        Assert.Equal("3", ((PageChallenge)Session.FindActive("PageChallenge").Single()).m_goRanking.text);
    }

    [Fact]
    public void ATutorialTurnShowsItsBarAndTheStepsFromTouchDownToReleaseAndTheCharacterPlaysItsAnimation()
    {
        Setup(2, 1, ". . . . . . .", ". . . . . . .");
        // A tutorial row for turn 1 of stage 2 with angle 60 and length 700; Setup already cleared
        // any others.
        CSVManager.Inst.stageTutorialInfo.Add(new CSVStageTutorialInfo { stageNum = 2, gameTurn = 1, angle = 60f, length = 700f });
        UserData.Inst.charId = 12;                        // a character with its animation: its frames play once
        GameStage game = Load(2);
        Assert.Equal("char_ani_00_03", game.m_goCharacter.GetComponentInChildren<CharAni>().m_goSprite.spriteName);
        Assert.True(game.m_goTutorialBar.gameObject.activeSelf);
        Assert.Equal(TutorialGameInput.Step.TouchDown, game.m_goTutorialInput.currStep);
        // The dump shows the bar's off sprite and, on a later line, the touch-down prompt.
        Assert.Matches("bar_off\n.*touch_down\n", Session.Show());  // what the tutorial shows
        Touch("down", ShotX, 800f);
        Assert.Equal(TutorialGameInput.Step.DragRight, game.m_goTutorialInput.currStep);
        // The touch is 800 / tan(60 degrees), about 462, to the right of the shooter at height
        // 800, so the aim is 60 degrees, the tutorial row's angle.
        Touch("drag", ShotX + 800f / (float)System.Math.Tan(System.Math.PI / 3), 800f);
        TestGame.Run(0.1f);
        // A tenth of a second after the drag reaches the row's angle, the tutorial is at TouchOut
        // with the bar switched on.
        Assert.Equal(TutorialGameInput.Step.TouchOut, game.m_goTutorialInput.currStep);
        Assert.True(game.m_goTutorialBar.isEnable);
        Assert.Matches("bar_on\n.*touch_out\n", Session.Show());
        Touch("up", ShotX, 800f);
        // Releasing ends the tutorial turn and hides the bar.
        Assert.False(game.m_goTutorialBar.gameObject.activeSelf);
        Assert.Empty(TestGame.Errors);
    }
}
