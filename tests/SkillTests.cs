/*
 * Tests of the in-game skills and the special boxes. Each test builds its game through Play, which
 * starts the lobby, raises the cleared stage count, fills the skill slots and, outside the
 * challenge, rewrites the stage's tables so only the blocks that Place adds stand on the board.
 * Place puts a block at a cell. Box reads back the enabled block at one cell. Turn shoots straight
 * up the middle column and waits for the next turn. A box placed at row y is read at y + 1 after
 * one Turn, y + 2 after two, and so on. Touch and Tap fail the test unless the session returns
 * null for the input.
 */
using System.Linq;
using PlayerStandIn;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class SkillTests
{
    // the game of the stage (a stage other than the challenge: one empty row, one ball) with the skills
    // equipped in the slots; the blocks are placed in the tests
    static GameStage Play(int stageNum, params int[] skills)
    {
        TestGame.StartLobby();
        // Slot status depends on the cleared stage count (UserDataTests shows slot 1 locked below
        // its unlock value), so the count is raised before any slot is filled.
        UserData.Inst.TestChangeClearStageNum(20);
        // Slot i gets the skill row keyed skills[i]. Slots past skills.Length are left alone, so
        // Play(2, 202) leaves slot 1 empty, which the UFO test taps.
        for (int i = 0; i < skills.Length; ++i) UserData.Inst.SetSkillSlot(i, CSVManager.Inst.skillInfo[skills[i]]);
        if (stageNum != GameStage.ChallengeStageNum)
        {
            CSVStageTable csv = CSVManager.Inst.stageTable[stageNum];
            // The chained assignment sets all five fields to 1: the fixed board, one row at the
            // start and per turn, and one ball. With one ball, each box in the middle column takes
            // one hit a turn.
            csv.fixedTable = csv.rowCnt = csv.ballCnt = csv.firstRowCnt = csv.turnRowCnt = 1;
            var fixedTable = new CSVStageFixedTable { stageNum = stageNum };
            // Row 0 is seven cells of block key 1, the empty row named in the comment above.
            fixedTable.rows.Add(0, Enumerable.Repeat(new CSVStageFixedTable.StageRow { blockKey = 1 }, 7).ToArray());
            CSVManager.Inst.stageFixedTable[stageNum] = fixedTable;
        }
        // The tutorial table is emptied before the stage loads.
        CSVManager.Inst.stageTutorialInfo.Clear();
        GameStage.Inst.LoadStage(stageNum);
        StageManager.Inst.ChangeStage(StageManager.StageType.Game);
        // Play runs 1.2 seconds so the change to the game stage has finished before a test places
        // blocks or sends input.
        TestGame.Run(1.2f);
        return GameStage.Inst;
    }

    static void Place(int x, int y, int blockKey, int duration)
    {
        // The duration is passed for both of the last two arguments. The chess test reads the
        // box's initDuration back as the duration it was placed with.
        GameStage.Inst.BlockList.ChangeBlock(x, y, CSVManager.Inst.blockInfo[blockKey], duration, duration);
    }

    static T Box<T>(int x, int y) where T : BlockBox
    {
        // The range x..x, y..y covers one cell. The cast gives null when the block there is
        // another type, and FirstOrDefault gives null when the cell is empty. Callers read members
        // of the result straight away, so a missing box fails the test with a
        // NullReferenceException.
        return GameStage.Inst.BlockList.GetBlockBoxEnableList(x, x, y, y).Select(info => info.block as T).FirstOrDefault();
    }

    /// <summary>
    /// Session.Touch returns null when the input was taken, and a message otherwise.
    /// </summary>
    static void Touch(string phase, float x, float y) { Assert.Null(Session.Touch("GamePlayInput", phase, x, y)); }

    static void Tap(int button) { Assert.Null(Session.Tap(string.Format("SkillButton[{0}].OnClicked", button))); }

    // a shot straight up the middle column from the bottom (539, 0), run until the next turn can aim
    static void Turn()
    {
        GameStage game = GameStage.Inst;
        // The turn label is read before the shot. The wait ends when the label changes, or fails
        // after 20 seconds.
        string turn = game.m_goTurn.text;
        // A down and up at the same point is a shot with no drag, straight up from x 539.
        Touch("down", 539f, 800f);
        Touch("up", 539f, 800f);
        Assert.True(Engine.RunUntil(() => game.m_goTurn.text != turn, 20f));
    }

    [Fact]
    public void AChargedSkillButtonsTapSendsTheUfoWhoseBeamsCutTheColumnsHoldingTheMostBoxesByItsPercent()
    {
        // Placed at rows 2 to 5, the boxes fill columns 1 (three boxes), 3, 5 and 6. Of the pairs
        // two columns apart, 1 and 3 hold four boxes, against two for 3 and 5, so the beams cut
        // columns 1 and 3. Each 10 there loses 60 percent (6), leaving 4.
        GameStage game = Play(2, 202);                   // UFO2: two columns two apart, 60 percent
        Place(1, 2, 10, 10);
        Place(1, 5, 10, 10);
        Place(3, 3, 10, 10);
        Place(5, 4, 10, 20);
        Place(6, 2, 10, 10);
        // This box has duration 1, so the beam breaks it. That is why columns 1 and 3 still win,
        // and why the box is left out of the durations read below.
        Place(1, 3, 10, 1);                               // broken by the beam: a box of the turn
        Tap(0);
        Tap(1);                                           // an empty slot does nothing
        // No Turn has passed yet, so the boxes are read at the rows where they were placed.
        TestGame.Run(9f);
        // The boxes in columns 5 and 6 keep 20 and 10, since the beams missed them.
        Assert.Equal(new[] { 4, 4, 4, 20, 10 }, new[] { Box<BlockBox>(1, 2), Box<BlockBox>(1, 5), Box<BlockBox>(3, 3), Box<BlockBox>(5, 4), Box<BlockBox>(6, 2) }.Select(b => b.duration));
        Assert.False(game.m_goUFO.gameObject.activeSelf);
        Assert.Equal((int)Const.SkillType.UFO, game.csvSkillInfo.skillType);
        SkillButton ufo = game.m_goSkillButton[0];
        Assert.True(ufo.isUsed);
        Assert.Equal(new Vector3(15f, 0f, 0f), ufo.GetComponent<SkillUseTween>().m_goTweenPosition.to);

        // The stage's skill was used once, so a turn passing does not charge it again.
        Turn();                                           // a stage's skill charges no more: once a game
        Assert.Equal("100", game.m_goPoint.text);
        Assert.Equal(ufo.csv.challengeStep, ufo.skillStep);
        Assert.Equal((int)Const.SkillType.None, game.csvSkillInfo.skillType);
        Assert.Empty(TestGame.Errors);
        // Init is given four columns, and the UFO logs one error naming that count and does not
        // start.
        game.m_goUFO.Init(Vector3.zero, new System.Collections.Generic.List<int> { 0, 2, 4, 6 }, 50);    // more columns than its beams' rows
        Assert.False(game.m_goUFO.isPlaying);
        Assert.Equal(new[] { "[UFO] attackLineX Count Error : 4" }, TestGame.Errors);
    }

    [Fact]
    public void InTheChallengeASkillLocksTheOthersForItsTurnButtonsWaitWhileBallsFlyAndChargeAStepATurn()
    {
        // The challenge stage keeps its own tables, so Play leaves it unchanged and it fills three
        // slots.
        GameStage game = Play(GameStage.ChallengeStageNum, 102, 201, 901);    // MultiShot2, UFO1, Rocket1
        SkillButton[] buttons = game.m_goSkillButton;
        // Tapping slot 0 locks the other two buttons for the turn. The tap on slot 1 that follows
        // neither uses it nor sends the UFO.
        Tap(0);
        Tap(1);                                           // locked: one skill a turn
        Assert.True(buttons[1].isLocked && buttons[2].isLocked);
        Assert.False(buttons[1].isUsed);
        Assert.False(game.m_goUFO.gameObject.activeSelf);
        Touch("down", 539f, 800f);                        // MultiShot2: the aim and two more directions
        // Each force vector's angle is atan2(y, x) in degrees, rounded. The straight aim gives 90,
        // and MultiShot2 adds 95 and 85, five degrees to either side.
        Assert.Equal(new[] { 90f, 95f, 85f }, game.force.Select(f => Mathf.Round(Mathf.Atan2(f.y, f.x) * Mathf.Rad2Deg)));
        Touch("up", 539f, 800f);
        TestGame.Run(0.1f);
        // A tenth of a second after the shot the balls are in flight, and an unlocked button waits
        // instead of firing.
        Assert.True(buttons[1].isWaiting);
        Assert.True(Engine.RunUntil(() => game.m_goTurn.text == "2", 20f));
        Assert.False(buttons[1].isLocked || buttons[1].isWaiting);
        // MultiShot's skillStep counts down a turn at a time. It reads 2 at turn two and 0 at turn
        // four, when Tap(0) selects MultiShot again.
        Assert.Equal(2, buttons[0].skillStep);

        Tap(2);                                           // the rocket turns the guide ball to the aim
        // An aim 800 right and 800 up from the next ball position is 45 degrees up-right. The
        // guide sprite's z then reads 315, checked to one decimal place, and goes back to 0 once
        // the rocket's turn has ended.
        Vector2 aim = game.m_goBallShotPos.ballNextPos + new Vector2(800f, 800f);
        Touch("down", aim.x, aim.y);
        Assert.Equal(315f, game.m_goBallShotPos.m_goBallSprite.transform.localEulerAngles.z, 1);
        Touch("up", aim.x, aim.y);
        Assert.True(Engine.RunUntil(() => game.m_goTurn.text == "3", 20f));
        Assert.Equal(0f, game.m_goBallShotPos.m_goBallSprite.transform.localEulerAngles.z);
        Turn();
        Assert.Equal(0, buttons[0].skillStep);
        Tap(0);                                           // charged again
        Assert.Equal((int)Const.SkillType.MultiShot, game.csvSkillInfo.skillType);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void InARocketsTurnABallsHitTakesItsPercentOfOneRoundedUp()
    {
        Play(2, 902);                                     // Rocket2: 250 percent, 3 a hit
        Place(3, 3, 10, 10);
        Turn();
        // The first, normal turn takes one from the 10.
        Assert.Equal(9, Box<BlockBox>(3, 4).duration);
        Tap(0);
        Turn();
        // In the rocket's turn the hit takes 250 percent of one, 2.5, rounded up to 3, so 9
        // becomes 6.
        Assert.Equal(6, Box<BlockBox>(3, 5).duration);
        Turn();                                           // the next turn: one a hit again
        // The turn after takes one again: 6 becomes 5.
        Assert.Equal(5, Box<BlockBox>(3, 6).duration);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void ADrillsIconWarnsTheTurnBeforeItsMissileCutsEachBoxOnItsWayLessEachTime()
    {
        Play(2);
        // Column 3 is empty here, so the shot hits nothing and only the drill cuts the boxes.
        Place(0, 3, 71, 20);                              // a drill shooting right every third turn: 50 percent, 10 less a box
        Place(1, 3, 10, 10);
        Place(2, 3, 10, 10);
        Place(4, 3, 10, 10);
        BoxIcon icon = Box<BlockBoxDrill>(0, 3).m_goIcon;
        Turn();
        Assert.True(icon.m_showIcon.activeSelf && !icon.m_hideIcon.activeSelf);
        Turn();
        Assert.True(!icon.m_showIcon.activeSelf && icon.m_hideIcon.activeSelf);
        // On the warning turn, the second, the hidden icon shows the warning sprite named in the
        // session's dump.
        Assert.Contains("m_hideIcon  sprite ingame_box_icon_warning", Session.Show());
        Assert.True(icon.m_effectParent.transform.GetChild(2).gameObject.activeSelf);
        Turn();
        Assert.True(!icon.m_showIcon.activeSelf && !icon.m_hideIcon.activeSelf);
        Assert.True(icon.m_effectParent.transform.GetChild(1).gameObject.activeSelf);
        // The missile cuts the three 10s by 50, 40 and 30 percent in turn, leaving 5, 6 and 7.
        Assert.Equal(new[] { 5, 6, 7 }, new[] { 1, 2, 4 }.Select(x => Box<BlockBox>(x, 6).duration));
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void AChessKingTurnsANormalBoxIntoItsPawnWithTheDurationPercentAndItsPawnsFallWithIt()
    {
        Play(2);
        Place(0, 2, 80, 30);                              // every second turn, 50 percent more
        Place(5, 2, 10, 10);
        Turn();
        Assert.IsType<BlockBoxNormal>(Box<BlockBox>(5, 3));
        Turn();
        BlockBoxChessPawn pawn = Box<BlockBoxChessPawn>(5, 4);
        // On the king's second turn the normal 10 becomes a pawn that keeps 10 as its initDuration
        // and has 10 plus 50 percent, 15.
        Assert.Equal(new[] { 10, 15 }, new[] { pawn.initDuration, pawn.duration });

        BlockBoxChessKing king = Box<BlockBoxChessKing>(0, 4);
        // Cutting the king by its whole duration empties every cell from column 0 to 6 and row 0
        // to 8, so the pawn goes with it.
        GameStage.Inst.BlockList.Discount(king, king.duration, true);
        Assert.Empty(GameStage.Inst.BlockList.GetBlockBoxEnableList(0, 6, 0, 8));
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void AFireBallBurnsANormalBoxOneATurnAndADragonsFireCutsItByItsPercent()
    {
        Play(2);
        // param[3] is changed in the loaded table before the blocks are placed. The comments give
        // it as the turns between a fire ball and between a dragon fire.
        CSVManager.Inst.blockInfo[100].param[3].Data = 1;  // a fire ball every turn: three turns of burning
        CSVManager.Inst.blockInfo[110].param[3].Data = 2;  // a dragon fire every second turn: 30 percent
        Place(0, 2, 100, 20);
        Place(1, 2, 110, 20);
        Place(5, 2, 10, 20);
        Turn();
        Assert.Equal(20, Box<BlockBox>(5, 3).duration);
        Turn();
        // 13 is consistent with the dragon's 30 percent of 20 (6) and one point of burning.
        Assert.Equal(13, Box<BlockBox>(5, 4).duration);
        Turn();
        // The next turn only burns, so 13 becomes 12.
        Assert.Equal(12, Box<BlockBox>(5, 5).duration);
        Assert.Empty(TestGame.Errors);
    }

    [Fact]
    public void AnIceBoxFreezesOverItsTurnsTakesNoHitsWhileFrozenAndThenIcesAgain()
    {
        Play(2);
        // Column 3 is the shot's column, so each turn's ball hits this box.
        Place(3, 2, 120, 10);                             // in the ball's way; frozen after two turns
        Turn();
        Turn();
        BlockBoxIce ice = Box<BlockBoxIce>(3, 4);
        // Two turns of hits take the 10 to 8, and the box is frozen.
        Assert.Equal(8, ice.duration);
        Assert.True(ice.m_goIce.IsFrozen());
        Assert.Contains("m_goIce/m_goTweenStep[1]  sprite ingame_ice_full", Session.Show());
        Turn();
        // While frozen, the third turn's ball takes nothing. The freeze then ends, and the fourth
        // turn's hit leaves 7.
        Assert.Equal(8, ice.duration);
        Assert.False(ice.m_goIce.IsFrozen());
        Turn();
        Assert.Equal(7, ice.duration);
        Assert.Empty(TestGame.Errors);
    }
}
