using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// GameStage : a game of a stage or of the challenge, created by StageManager from its prefab.
// A turn: the player aims (Press/Drag from GamePlayInput) and releases, the character's balls fly
// and land; then the rows move down and the next rows come from the tables. A box in the bottom
// row fails the game (a continue may clear the bottom rows); breaking the stage's blocks clears it.
//------------------------------------------------------------------------------
public class GameStage : MonoBehaviour
{
    private enum State
    {
        None,
        Load,       // loaded, the first turn starts when the stage shows
        Aim,
        Shoot,
        Turn,       // the rows move
        Continue,   // the continue popup is open
        Result,
    }

    public const int ChallengeStageNum = 9999;
    // new rows come in under the top row
    private const int NewRowY = 1;
    private const int ContinueClearRowCount = 3;
    private const float ShotInterval = 0.08f;
    private const float RowMoveTime = 0.3f;
    private const float ResultTime = 2f;
    private const float SkillUseTime = 0.3f;
    private const float MultiShotAngle = 5f;    // between MultiShot's directions
    private const float UFOHeight = 150f;       // over the board's top row

    // the aim's drag (the test panel tunes them): from DragAngleFixedTime seconds after the press on,
    // a drag turns the aim by DragAngleMin to DragAngleMax degrees
    public static float DragAngleFixedTime = 0.5f;
    public static float DragAngleMin = 0.5f;
    public static float DragAngleMax = 2f;

    public GameObject effectDepth;
    public GameObject m_effectDepthTop;
    public BlockList m_blockList;
    public GameCharacter m_goCharacter;
    public UserBallShotPos m_goBallShotPos;
    public GamePlayInput m_goInput;         // the touch area of the aim
    public WallHidden m_goWallBottom;       // the trigger that lets the balls land
    public TutorialBar m_goTutorialBar;
    public TutorialGameInput m_goTutorialInput;
    public EffectUI m_goEffectClear;
    public EffectUI m_goEffectFail;
    public UILabel m_goTurn;
    public UILabel m_goPoint;
    public UILabel m_goBallCount;
    public GameObject m_prefabUserBall;
    public SkillButton[] m_goSkillButton;   // the skill slots' buttons, each with its SkillUseTween
    public UFO m_goUFO;
    public UIComboPivotCenter m_goCombo;    // the boxes broken in the turn, in a chapter with the combo on

    public bool challengeUseSaveTurn = false;

    private State m_state = State.None;
    private int m_stageNum;
    private CSVStageTable m_csvStage;
    private CSVCharInfo m_csvChar;
    private CSVSkillInfo m_csvSkillInfo;
    private List<CSVStageTutorialInfo> m_tutorial;
    private List<Vector2> m_force = new List<Vector2>();
    private bool m_isPress = false;
    private float m_pressTime = 0f;

    // the rows to come, in order, and the next one
    private List<CSVStageFixedTable.StageRow[]> m_rows = new List<CSVStageFixedTable.StageRow[]>();
    private int m_rowNext;

    private int m_turn;
    private int m_ballCount;
    private int m_ballAdd;
    private int m_ballShot;
    private int m_ballLanded;
    private bool m_isShooting = false;
    private int m_turnBreak;
    private bool m_isCombo;
    private int m_breakCount;
    private int m_gamePoint;
    private int m_gameCoin;
    private int m_continueCount;
    private int[] m_skillUsed;              // the uses of each skill slot, for the game log
    private List<MonoBehaviour> m_effects = new List<MonoBehaviour>();  // the blocks' missiles and fires

    public static GameStage Inst
    {
        get { return StageManager.Inst.gameStage; }
    }

    // the aim: one direction, none while not aiming
    public List<Vector2> force { get { return m_force; } }
    // the skill in use (skill type None when none)
    public CSVSkillInfo csvSkillInfo { get { return m_csvSkillInfo; } }
    public BlockList BlockList { get { return m_blockList; } }

    private bool isChallenge { get { return m_stageNum == ChallengeStageNum; } }

    // A game uses a heart. The challenge's rows come from CSVStageChallengeTable (from the saved turn
    // with challengeUseSaveTurn), a stage's from its CSVStageFixedTable rows or its counts of blocks.
    public void LoadStage(int stageNum)
    {
        if (!CSVManager.Inst.stageTable.TryGetValue(stageNum, out m_csvStage))
        {
            Debug.LogError("[GameStage] LoadStage Invalid stageNum : " + stageNum);
            return;
        }
        UserData.Inst.AddHeart(-1, Const.LogHeart.UseGameStart);
        UserData.Inst.Save();

        m_stageNum = stageNum;
        m_csvChar = CSVManager.Inst.charInfo[UserData.Inst.charId];
        m_csvSkillInfo = new CSVSkillInfo();
        m_tutorial = CSVManager.Inst.GetStageTutorialInfo(stageNum);
        m_turn = isChallenge && challengeUseSaveTurn ? Mathf.Max(1, UserData.Inst.challenge.saveTurn) : 1;
        m_ballCount = m_csvStage.ballCnt + m_csvChar.addCount + m_turn - 1;
        m_ballAdd = m_breakCount = m_gamePoint = m_gameCoin = m_continueCount = 0;
        m_skillUsed = new int[3];
        CSVChapterInfo chapter;
        m_isCombo = CSVManager.Inst.chapterInfo.TryGetValue(m_csvStage.chapterNum, out chapter) && chapter.combo == 1;
        m_force.Clear();
        m_goTutorialBar.gameObject.SetActive(false);
        m_goTutorialInput.gameObject.SetActive(false);
        m_goEffectClear.gameObject.SetActive(false);
        m_goEffectFail.gameObject.SetActive(false);

        m_rows.Clear();
        m_rowNext = (m_turn - 1) * m_csvStage.turnRowCnt;
        if (!isChallenge && m_csvStage.fixedTable == 1)
        {
            foreach (KeyValuePair<int, CSVStageFixedTable.StageRow[]> pair in CSVManager.Inst.stageFixedTable[stageNum].rows)
            {
                if (pair.Key < m_csvStage.rowCnt)
                {
                    m_rows.Add(pair.Value);
                }
            }
        }
        else if (!isChallenge)
        {
            List<CSVStageFixedTable.StageRow> cells = new List<CSVStageFixedTable.StageRow>();
            foreach (CSVStageTable.BlockSpecial special in m_csvStage.block_special)
            {
                AddCells(cells, special.blockKey, special.blockCount, special.blockDuration);
            }
            AddRandomRows(m_csvStage.rowCnt, cells, m_csvStage.box, m_csvStage.triangle, m_csvStage.doubleBox,
                          m_csvStage.doublepointfiveBox, m_csvStage.item, m_csvStage.coin);
        }

        m_goBallShotPos.SetNextPos(m_goBallShotPos.ballStartPos);
        m_goBallShotPos.InitBall(m_csvChar.key);
        m_goCharacter.Init(m_csvChar, m_goBallShotPos.ballStartPos);
        m_goUFO.gameObject.SetActive(false);
        for (int i = 0; i < m_goSkillButton.Length; ++i)
        {
            CSVSkillInfo csv;
            Const.SkillSlotStatus status = UserData.Inst.GetSkillSlotStatus(i, (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ActiveSkillSlotUnlock_T01 + i), out csv);
            m_goSkillButton[i].InitSkill(i, status, status == Const.SkillSlotStatus.Equipped ? csv : null);
        }
        m_state = State.Load;
    }

    // the first rows are placed when the stage shows, so that their blocks wake on the board
    void OnEnable()
    {
        if (m_state == State.Load)
        {
            m_blockList.Clear(0);
            for (int i = 0; i < m_csvStage.firstRowCnt; ++i)
            {
                m_blockList.MoveDown();
                PlaceRow();
            }
            StartTurn();
        }
    }

    // count cells of a BlockInfo key, with a duration (0: its Param01 percent of the row's duration)
    private void AddCells(List<CSVStageFixedTable.StageRow> cells, int blockKey, int count, int duration)
    {
        for (int i = 0; i < count; ++i)
        {
            cells.Add(new CSVStageFixedTable.StageRow { blockKey = blockKey, boxDuration = duration });
        }
    }

    // rowCnt rows: the given cells, a random BlockInfo row of each kind as many times as its count, and blanks, in random places
    private void AddRandomRows(int rowCnt, List<CSVStageFixedTable.StageRow> cells, params int[] counts)
    {
        Const.BlockType[] types = { Const.BlockType.Box, Const.BlockType.Triangle, Const.BlockType.DoubleBox,
                                    Const.BlockType.DoublePointFiveBox, Const.BlockType.Item, Const.BlockType.Coin };
        for (int i = 0; i < types.Length; ++i)
        {
            for (int j = 0; j < counts[i]; ++j)
            {
                AddCells(cells, CSVManager.Inst.GetBlockInfoRandom(types[i]).key, 1, 0);
            }
        }
        int width = GameDefine.BlockListWidth;
        AddCells(cells, 0, rowCnt * width - cells.Count, 0);
        cells.ShuffleList();
        for (int r = 0; r < rowCnt; ++r)
        {
            m_rows.Add(cells.GetRange(r * width, width).ToArray());
        }
    }

    // the rows of the challenge's next part; after its last part the last comes again
    private void AddChallengeRows()
    {
        CSVStageChallengeTable part = null;
        int rowCount = 0;
        foreach (CSVStageChallengeTable row in CSVManager.Inst.stageChallengeTable)
        {
            part = row;
            if (rowCount + row.rowCnt > m_rows.Count)
            {
                break;
            }
            rowCount += row.rowCnt;
        }
        List<CSVStageFixedTable.StageRow> cells = new List<CSVStageFixedTable.StageRow>();
        foreach (CSVStageChallengeTable.BlockSpecial special in part.block_special)
        {
            AddCells(cells, special.blockKey, special.blockCount, 0);
        }
        AddRandomRows(part.rowCnt, cells, part.box, part.triangle, part.doubleBox, part.doublepointfiveBox, part.item, part.coin);
    }

    // the next row under the top row; a box's duration is its cell's, or its Param01 percent of the
    // stage's durationNum (in the challenge durationNum grows by one a row)
    private void PlaceRow()
    {
        while (isChallenge && m_rowNext >= m_rows.Count)
        {
            AddChallengeRows();
        }
        if (m_rowNext >= m_rows.Count)
        {
            return;
        }
        int rowDuration = m_csvStage.durationNum + (isChallenge ? m_rowNext : 0);
        CSVStageFixedTable.StageRow[] row = m_rows[m_rowNext++];
        for (int x = 0; x < row.Length; ++x)
        {
            CSVBlockInfo csv;
            if (!CSVManager.Inst.blockInfo.TryGetValue(row[x].blockKey, out csv) || csv.blockType == (int)Const.BlockType.None)
            {
                continue;
            }
            int duration = row[x].boxDuration > 0 ? row[x].boxDuration : rowDuration * csv.param[(int)CSVBlockInfo.Param.Param01].Data / 100;
            m_blockList.ChangeBlock(x, NewRowY, csv, duration, duration);
        }
    }

    // A skill holds for the turn it is used in. In the challenge the used skills charge a step a turn.
    private void StartTurn()
    {
        bool charge = isChallenge && m_state != State.Load;
        m_state = State.Aim;
        m_turnBreak = 0;
        m_csvSkillInfo = new CSVSkillInfo();
        m_goBallShotPos.ResetForce();
        m_goCombo.gameObject.SetActive(false);
        foreach (SkillButton button in m_goSkillButton)
        {
            if (charge && button.csv != null)
            {
                button.SetNextSkillStep(1);
            }
            if (button.isLocked)
            {
                button.SetLockEnable(false);
            }
            button.SetWaiting(false);
        }
        m_ballCount += m_ballAdd;
        m_ballAdd = 0;
        m_goTurn.text = m_turn.ToString();
        m_goPoint.text = m_gamePoint.ToString();
        m_goBallCount.text = string.Format("x{0}", m_ballCount);

        CSVStageTutorialInfo tutorial = m_tutorial.Find(info => info.gameTurn == m_turn);
        m_goTutorialBar.gameObject.SetActive(tutorial != null);
        m_goTutorialInput.gameObject.SetActive(tutorial != null);
        if (tutorial != null)
        {
            m_goTutorialBar.transform.localPosition = m_goBallShotPos.ballNextPos;
            m_goTutorialBar.InitAngle(tutorial.angle, tutorial.length);
            UpdateTutorialStep();
        }
    }

    //--------------------------------------------------------------------------
    // Aim and shoot
    //--------------------------------------------------------------------------
    public void Press(bool press, Vector2 pos)
    {
        if (m_state != State.Aim)
        {
            return;
        }
        if (press)
        {
            m_isPress = true;
            m_pressTime = Time.time;
            m_force.Clear();
            Aim(pos);
        }
        else if (m_isPress)
        {
            m_isPress = false;
            // a tutorial turn shoots only along its bar
            if (m_force.Count > 0 && (!m_goTutorialBar.gameObject.activeSelf || m_goTutorialBar.isEnable))
            {
                Shoot();
            }
            else
            {
                UpdateTutorialStep();
            }
        }
    }

    public void Drag(Vector2 pos)
    {
        if (m_state == State.Aim && m_isPress)
        {
            Aim(pos);
        }
    }

    // aims from the shot position at pos, no flatter than UserBall.AngleMin; pos under the shot
    // position takes the aim back
    private void Aim(Vector2 pos)
    {
        Vector2 dir = pos - m_goBallShotPos.ballNextPos;
        if (dir.y <= 0f)
        {
            m_force.Clear();
            m_goBallShotPos.SetGuideBallForce(m_force);
            UpdateTutorialStep();
            return;
        }
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        if (m_force.Count > 0 && Time.time - m_pressTime >= DragAngleFixedTime)
        {
            float prev = Mathf.Atan2(m_force[0].y, m_force[0].x) * Mathf.Rad2Deg;
            if (angle != prev)
            {
                angle = prev + Mathf.Sign(angle - prev) * Mathf.Clamp(Mathf.Abs(angle - prev), DragAngleMin, DragAngleMax);
            }
        }
        m_force.Clear();
        int count = m_csvSkillInfo.skillType == (int)Const.SkillType.MultiShot ? 1 + m_csvSkillInfo.param[(int)CSVSkillInfo.Param.Param01].Data : 1;
        for (int i = 0; i < count; ++i)
        {
            // the aim first, then MultiShot's more directions to either side in turn
            float a = Mathf.Clamp(angle + (i + 1) / 2 * (i % 2 == 1 ? MultiShotAngle : -MultiShotAngle), UserBall.AngleMin, 180f - UserBall.AngleMin) * Mathf.Deg2Rad;
            m_force.Add(new Vector2(Mathf.Cos(a), Mathf.Sin(a)));
        }
        m_goBallShotPos.SetGuideBallForce(m_force);
        UpdateTutorialStep();
    }

    // the tutorial's step: touch down, drag toward the bar, or release on it
    private void UpdateTutorialStep()
    {
        if (!m_goTutorialInput.gameObject.activeSelf)
        {
            return;
        }
        TutorialGameInput.Step step = TutorialGameInput.Step.TouchDown;
        if (m_isPress && m_force.Count == 1)
        {
            float diff = m_goTutorialBar.GetAngleDiff(m_force[0]);
            step = Mathf.Abs(diff) <= Const.Inst.GetSystemValue(CSVSystemValue.Key.TutorialBarAngleRange) ? TutorialGameInput.Step.TouchOut
                 : diff > 0f ? TutorialGameInput.Step.DragRight : TutorialGameInput.Step.DragLeft;
        }
        m_goTutorialInput.SetStep(step);
    }

    private void Shoot()
    {
        m_state = State.Shoot;
        m_goTutorialBar.gameObject.SetActive(false);
        m_goTutorialInput.gameObject.SetActive(false);
        foreach (SkillButton button in m_goSkillButton)
        {
            button.SetWaiting(true);
        }
        m_ballShot = m_ballLanded = 0;
        m_goBallShotPos.ShotBall();
        StartCoroutine(ShootBalls(m_goBallShotPos.ballNextPos, new List<Vector2>(m_force)));
        m_force.Clear();
    }

    private IEnumerator ShootBalls(Vector2 pos, List<Vector2> dirs)
    {
        m_isShooting = true;
        for (int i = 0; i < m_ballCount; ++i)
        {
            foreach (Vector2 dir in dirs)
            {
                GameObject go = NGUITools.AddChild(gameObject, m_prefabUserBall);
                go.GetComponent<UserBall>().Init(m_csvChar, pos, dir);
                ++m_ballShot;
            }
            m_goBallCount.text = string.Format("x{0}", m_ballCount - i - 1);
            yield return new WaitForSeconds(ShotInterval);
        }
        m_isShooting = false;
        Time.timeScale += UserBall.TimeScaleAddAtShowPreBall;
        CheckTurnEnd();
    }

    // the first ball down sets the next shot position
    public void OnBallLanded(Vector2 pos)
    {
        if (m_ballLanded++ == 0)
        {
            m_goBallShotPos.SetNextPos(pos);
            m_goCharacter.MovePosition(pos);
        }
        CheckTurnEnd();
    }

    // a block taken: a box counts in the turn's points, an item adds its balls from the next turn, a coin its coins
    public void OnBlockBreak(BlockInfo info)
    {
        switch ((Const.BlockType)info.csv.blockType)
        {
            case Const.BlockType.Item:
                m_ballAdd += info.csv.param[(int)CSVBlockInfo.Param.Param01].Data;
                break;
            case Const.BlockType.Coin:
                m_gameCoin += info.csv.param[(int)CSVBlockInfo.Param.Param01].Data;
                break;
            default:
                ++m_turnBreak;
                ++m_breakCount;
                if (m_isCombo)
                {
                    m_goCombo.gameObject.SetActive(true);
                    m_goCombo.m_goLabel.text = "+" + m_turnBreak;
                }
                break;
        }
    }

    //--------------------------------------------------------------------------
    // The turn's end
    //--------------------------------------------------------------------------
    private void CheckTurnEnd()
    {
        if (m_state == State.Shoot && !m_isShooting && m_ballLanded == m_ballShot)
        {
            m_state = State.Turn;
            StartCoroutine(EndTurn());
        }
    }

    // each box broken in the turn scores the CSVGamePointMultiTable percent of the turn's count (100 under the table)
    private int GetMultiplePercent(int breakCount)
    {
        int percent = 100;
        foreach (CSVGamePointMultiTable multi in CSVManager.Inst.gamePointMultiTable)
        {
            if (breakCount >= multi.boxDestroyMin)
            {
                percent = multi.multiplePercent;
            }
        }
        return percent;
    }

    private IEnumerator EndTurn()
    {
        Const.Inst.UpdateTimeScale();
        int bottom = GameDefine.BlockListHeight - 1;
        foreach (BlockInfo info in m_blockList.GetBlockBoxEnableList(0, GameDefine.BlockListWidth - 1, 0, bottom))
        {
            ((BlockBox)info.block).NextTurn();
        }
        while (m_goUFO.isPlaying || m_effects.Exists(effect => effect.gameObject.activeSelf))
        {
            yield return null;
        }
        // the character's point bonus on top
        m_gamePoint += m_turnBreak * GetMultiplePercent(m_turnBreak) * (100 + m_csvChar.addPointPercent) / 100;
        m_goPoint.text = m_gamePoint.ToString();

        // a turn that breaks every box left is perfect
        bool boardEmpty = m_blockList.GetBlockBoxEnableList(0, GameDefine.BlockListWidth - 1, 0, bottom).Count == 0;
        if (boardEmpty && m_turnBreak > 0)
        {
            UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.PerfectAction);
        }
        if (!isChallenge && m_rowNext >= m_rows.Count && boardEmpty)
        {
            StartCoroutine(ShowResult(true));
            yield break;
        }

        for (int i = 0; i < m_csvStage.turnRowCnt && m_blockList.GetBlockBoxEnableList(0, GameDefine.BlockListWidth - 1, bottom, bottom).Count == 0; ++i)
        {
            m_blockList.MoveDown();
            PlaceRow();
        }
        yield return new WaitForSeconds(RowMoveTime);

        if (m_blockList.GetBlockBoxEnableList(0, GameDefine.BlockListWidth - 1, bottom, bottom).Count > 0)
        {
            m_state = State.Continue;
            PopupManager.Inst.AddPopup(new InGameContinueParam(PopupManager.PopupType.InGameContinue, m_continueCount + 1, OnCallbackContinue));
            yield break;
        }
        ++m_turn;
        StartTurn();
    }

    // the continue popup's OK (paid) clears the bottom rows and plays on; anything else ends the game
    public void OnCallbackContinue(int ret)
    {
        if (ret != 0)
        {
            StartCoroutine(ShowResult(false));
            return;
        }
        ++m_continueCount;
        m_blockList.Clear(GameDefine.BlockListHeight - ContinueClearRowCount);
        ++m_turn;
        StartTurn();
    }

    //--------------------------------------------------------------------------
    // The result
    //--------------------------------------------------------------------------
    private IEnumerator ShowResult(bool clear)
    {
        m_state = State.Result;
        EffectUI effect = clear ? m_goEffectClear : m_goEffectFail;
        effect.gameObject.SetActive(true);
        effect.Play();
        SaveResult(clear);
        yield return new WaitForSeconds(Mathf.Max(ResultTime, effect.GetPlayingTime()));
        StageManager.Inst.ChangeStage(StageManager.StageType.Lobby);
    }

    // A cleared stage keeps its point (stars and coins), the challenge its record (the turn reached)
    // and the turn to continue from; the coins taken, the game log and the achievements; all saved.
    private void SaveResult(bool clear)
    {
        UserData userData = UserData.Inst;
        int clearStageNum = userData.clearStageNum;
        int[] skillKeys = new int[3];
        for (int i = 0; i < skillKeys.Length; ++i)
        {
            CSVSkillInfo skill = userData.GetSkillSlot(i);
            skillKeys[i] = skill == null ? 0 : skill.key;
        }

        if (isChallenge)
        {
            userData.challenge.record = Mathf.Max(userData.challenge.record, m_turn);
            userData.challenge.saveTurn = m_turn;
            userData.challenge.charId = userData.charId;
            for (int i = 0; i < skillKeys.Length; ++i)
            {
                userData.challenge.SetSkill(i, skillKeys[i]);
            }
            userData.achievement.CheckAndUpdate(Const.AchievementType.ChallengeTurn, m_turn);
            userData.friend.InitChallengeRanking();
        }
        else if (clear)
        {
            userData.UpdateGamePoint(m_stageNum, m_gamePoint);
            userData.achievement.CheckAndUpdate(Const.AchievementType.StageClear);
            userData.achievement.CheckAndUpdate(Const.AchievementType.Stage3StarClear);
            userData.achievement.CheckAndUpdate(Const.AchievementType.Stage3StarAll);
        }
        if (m_gameCoin > 0)
        {
            userData.AddCoin(m_gameCoin, Const.LogCoin.GetGameCoin);
        }
        userData.achievement.CheckAndUpdate(Const.AchievementType.BlockDestroy, m_breakCount);
        userData.log.AddGameLog(Help.GetUnixTimeNow(), (int)(isChallenge ? Const.StageType.STAGE_TYPE_CHALLENGE : Const.StageType.STAGE_TYPE_NORMAL),
                                m_stageNum, m_gamePoint, clear ? 1 : 0, userData.charId,
                                skillKeys[0], skillKeys[1], skillKeys[2], m_skillUsed[0], m_skillUsed[1], m_skillUsed[2]);

        LobbyStage.Inst.showStageMove = userData.clearStageNum > clearStageNum;
        LobbyStage.Inst.showRatingPopup = clear;
        userData.Save();
        userData.SaveToServer();
    }

    //--------------------------------------------------------------------------
    // Skills and the blocks' effects
    //--------------------------------------------------------------------------
    // an equipped skill while aiming (the buttons wait while the balls fly), one a turn (the others lock)
    public bool CanUseSkill(int index)
    {
        SkillButton button = m_goSkillButton[index];
        return m_state == State.Aim && button.csv != null && !button.isLocked;
    }

    // MultiShot and the rocket act on the aim (the rocket on the hits too); the UFO flies in at once
    public void UseSkill(int index, int key)
    {
        m_csvSkillInfo = CSVManager.Inst.skillInfo[key];
        ++m_skillUsed[index];
        for (int i = 0; i < m_goSkillButton.Length; ++i)
        {
            if (i != index)
            {
                m_goSkillButton[i].SetLockEnable(true);
            }
        }
        m_goSkillButton[index].SetUsed(true);
        m_goSkillButton[index].GetComponent<SkillUseTween>().PlaySelect(SkillUseTime);
        if (m_csvSkillInfo.skillType == (int)Const.SkillType.UFO)
        {
            StartUFO();
        }
    }

    // The UFO beams Param01 columns two apart around the centre where they hold the most boxes
    // and cuts their boxes by Param02 percent of their first durations.
    private void StartUFO()
    {
        int count = m_csvSkillInfo.param[(int)CSVSkillInfo.Param.Param01].Data;
        List<int> lines = null;
        int centre = 0, most = -1;
        for (int c = count - 1; c <= GameDefine.BlockListWidth - count; ++c)
        {
            List<int> columns = new List<int>();
            int boxes = 0;
            for (int x = c - count + 1; x <= c + count - 1; x += 2)
            {
                columns.Add(x);
                boxes += m_blockList.GetBlockBoxEnableList(x, x, 0, GameDefine.BlockListHeight - 1).Count;
            }
            if (boxes > most)
            {
                most = boxes;
                centre = c;
                lines = columns;
            }
        }
        m_goUFO.gameObject.SetActive(true);
        m_goUFO.Init((Vector2)m_blockList.transform.localPosition + new Vector2(GameDefine.BlockWidth * centre, UFOHeight), lines,
                     m_csvSkillInfo.param[(int)CSVSkillInfo.Param.Param02].Data);
    }

    // a free effect of the kind under the board (a new one from the prefab when all are busy);
    // the rows wait for the effects at the turn's end
    public T GetEffect<T>(GameObject prefab) where T : MonoBehaviour
    {
        MonoBehaviour effect = m_effects.Find(e => e is T && !e.gameObject.activeSelf);
        if (effect == null)
        {
            effect = NGUITools.AddChild(m_blockList.gameObject, prefab).GetComponent<T>();
            m_effects.Add(effect);
        }
        effect.gameObject.SetActive(true);
        return (T)effect;
    }
}
