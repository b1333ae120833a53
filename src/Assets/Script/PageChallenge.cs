// =====================================
// [2015/6/25]
// Page Challenge
// =====================================

using UnityEngine;

// =====================================
// [2015/6/25]
// PageChallenge
// =====================================
public class PageChallenge : PageListPage
{
    // [2015/12/30]
    // Label

    public UILabel m_goStageRecord;
    /// <summary>
    /// Shows the player's friend challenge rank. It shows "-" while the challenge is locked, when
    /// there is no Facebook id, or when the record is zero. SetPageMyself sets it, and LateUpdate
    /// refreshes it only in the eligible case.
    /// </summary>
    public UILabel m_goRanking;

    // [2015/12/30]
    // Object

    public GameObject m_goBtStart;
    public GameObject m_goBtLocked;
    /// <summary>
    /// SetPageMyself indexes entries 0 to 2, so this array needs at least three buttons.
    /// </summary>
    public SkillButton[] m_goSkillButton;
    public GameObject m_goTest;
    public GameObject m_goBtTestOnOff;

    // [2015/12/30]
    // Variable

    bool m_loadRanking = false;
    /// <summary>
    /// Keeps the friend rank request to at most one try per enable. OnEnable clears it, and
    /// SetPageMyself sets it on every path that reaches the check.
    /// </summary>
    bool m_requestRanking = false;

    // [2015/12/30]
    // Show Ad

    public GameObject m_showAdEnable;
    public GameObject m_showAdDisable;
    /// <summary>
    /// Every label in this array gets the same coin count each frame from LateUpdate.
    /// </summary>
    public UILabel[] m_showAdCoinCount;
    public UILabel m_showAdLeftTime;

    public GameObject m_goTutorialStart;

    // =====================================
    // [2015/6/25]
    // Unity_Function
    // =====================================
    void Awake()
    {
        // Starts hidden; LateUpdate decides every frame whether to show it.
        m_goTutorialStart.SetActive(false);
    }

    // =====================================
    // [2015/6/25]
    // Unity_Function
    // =====================================
    void Start()
    {
        // On these two server types the test objects are destroyed and the fields nulled, so the
        // null checks in OnClickedTest skip them. Other server types keep the objects but start
        // them hidden.
        if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review
            || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release)
        {
            NGUITools.DestroyImmediate(m_goTest);
            NGUITools.DestroyImmediate(m_goBtTestOnOff);

            m_goBtTestOnOff = null;
            m_goTest = null;
        }
        else
        {
            m_goTest.SetActive(false);
        }
    }

    void OnEnable()
    {
        // Clearing the flag lets the next SetPageMyself(true) after re-enabling the page consider
        // a rank request again.
        m_requestRanking = false;
    }

    // =====================================
    // [2015/6/25]
    // VInterface_Function
    // =====================================
    public override void SetPageMyself(bool myself)
    {
        base.SetPageMyself(myself);

        if (myself)
        {
            int enableStageNum = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ChallengeEnableStageNum);
            // The challenge unlocks once the cleared stage count reaches the configured threshold.
            // With a threshold of 20, 19 cleared stages show the locked button and "-", while 20
            // show the start button.
            if (UserData.Inst.clearStageNum >= enableStageNum)
            {
                if (UserData.Inst.isFacebookId && UserData.Inst.challenge.record > 0)
                    m_goRanking.SetParam(UserData.Inst.friend.challengeRankNumMyself);
                else
                    m_goRanking.SetParam("-");
                //
                m_goBtStart.SetActive(true);
                m_goBtLocked.SetActive(false);
            }
            else
            {
                m_goRanking.SetParam("-");
                //
                m_goBtStart.SetActive(false);
                m_goBtLocked.SetActive(true);
            }

            // One pass per skill slot i. The system value key is built as 400 + i and cast to the
            // key enum. The slot number it yields goes with i into GetSkillSlotStatus, which
            // returns the status and fills csv through the out parameter for the button.
            for (int i = 0; i < 3; ++i)
            {
                int index = 400 + i;
                int slotNum = (int)Const.Inst.GetSystemValue((CSVSystemValue.Key)index);
                CSVSkillInfo csv;
                Const.SkillSlotStatus status = UserData.Inst.GetSkillSlotStatus(i, slotNum, out csv);
                m_goSkillButton[i].InitSkill(i, status, csv);
            }

            // Only Facebook users fetch ranks. Non-Facebook users still set the flag, so no
            // request is tried again until the next OnEnable.
            if (UserData.Inst.isFacebookId && !m_requestRanking)
            {
                m_requestRanking = true;
                // Ranks are refetched only when the last fetch is older than 6 * 3600 = 21600
                // seconds. A fetch 5 hours ago (18000 seconds) is skipped.
                int intervalTime = Help.GetUnixTimeNow() - UserData.Inst.userStuff.challengeRankTime;
                if (intervalTime > 6 * 3600)
                {
                    StartCoroutine(ProtocolManager.Inst.GetFriendChallengeRank(null));
                }
            }
            else
            {
                m_requestRanking = true;
            }
        }
    }

    // =====================================
    // [2015/6/25]
    // Unity_Function
    // =====================================
    void LateUpdate()
    {
        // Runs every frame, so the ad block, record, rank and tutorial pointer follow user data
        // without explicit refresh calls.
        int coinCount = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.RewardCoinCountByAd);
        for (int i = 0; i < m_showAdCoinCount.Length; i++)
        {
            m_showAdCoinCount[i].SetParam(coinCount);
        }

        // A left time of zero means the ad can be watched. Otherwise the seconds are split into
        // minutes and seconds, so 125 shows as 2 and 5.
        int chargeTime = UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.CoinAd);
        if (chargeTime == 0)
        {
            m_showAdEnable.SetActive(true);
            m_showAdDisable.SetActive(false);
        }
        else
        {
            m_showAdEnable.SetActive(false);
            m_showAdDisable.SetActive(true);
            m_showAdLeftTime.SetParam(chargeTime / 60, chargeTime % 60);
        }

        m_goStageRecord.SetParam(UserData.Inst.challenge.record);

        int enableStageNum = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ChallengeEnableStageNum);
        // Only overwrites the rank in the eligible case. In every other case the "-" set by
        // SetPageMyself stays.
        if (UserData.Inst.clearStageNum >= enableStageNum)
        {
            if (UserData.Inst.isFacebookId && UserData.Inst.challenge.record > 0)
                m_goRanking.SetParam(UserData.Inst.friend.challengeRankNumMyself);
        }

        // The tutorial pointer shows only while no popup is open and the record is zero, so it
        // hides as soon as any popup appears.
        if (PopupManager.Inst.isPopupEmpty && UserData.Inst.challenge.record == 0)
        {
            m_goTutorialStart.SetActive(true);
        }
        else
        {
            m_goTutorialStart.SetActive(false);
        }
    }

    // =====================================
    // [2015/6/25]
    // event
    // =====================================
    public void OnClickedPlay()
    {
        // With no hearts left, the heart charge popup opens instead of starting a run.
        int hearCount = UserData.Inst.GetHeartCount();
        if (hearCount == 0)
        {
            PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.HeartCharge));
            return;
        }

        // A saveTurn of zero means there is no saved run, so the challenge starts fresh at once.
        // Otherwise the ChallengeStart popup opens instead.
        if (UserData.Inst.challenge.saveTurn == 0)
            StartChallenge(false);
        else
            PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.ChallengeStart));
    }

    public void StartChallenge(bool useSaveTurn)
    {
        // The flag is set on GameStage before the stage loads, and user data is saved before the
        // scene stage switches. LoadStage always gets the fixed number 9999 here.
        GameStage.Inst.challengeUseSaveTurn = useSaveTurn;
        UserData.Inst.Save();
        GameStage.Inst.LoadStage(9999);
        StageManager.Inst.ChangeStage(StageManager.StageType.Game);
    }

    // =====================================
    // [2015/6/25]
    // event
    // =====================================
    public void OnClickedOption()
    {
        PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.Option));
    }

    // =====================================
    // [2015/6/25]
    // event
    // =====================================
    public void OnClickedSkillChange()
    {
        LobbyStage.Inst.SetPage(LobbyStage.Page.Skill);
    }

    // =====================================
    // [2015/6/25]
    // event
    // =====================================
    public void OnClickedFriendRanking()
    {
        if (UserData.Inst.isFacebookId)
            PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.ChallengeRanking));
        else
            PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.FacebookLinkNotice, OnCallbackFacebookLink));
    }

    /// <summary>
    /// Only a result of 0 starts the Facebook login; any other value does nothing.
    /// </summary>
    public void OnCallbackFacebookLink(int ret)
    {
        if (ret == 0)
            UserData.Inst.LoginFacebook();
    }

    // =====================================
    // [2015/6/25]
    // event
    // =====================================
    public void OnClickedTest()
    {
        // The test panel can't be toggled on these server types. After Start, m_goTest is null
        // there, which is why it is checked before use.
        if (NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Release
            || NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
        {
            if (m_goTest)
                m_goTest.SetActive(false);
            return;
        }

        if (m_goTest)
            m_goTest.SetActive(!m_goTest.activeSelf);
    }

    public void OnClickedShowAd()
    {
        // The notice text is the localized format string with the reward coin count inserted. The
        // player's answer arrives in CallbackShowAd.
        int coinCount = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.RewardCoinCountByAd);
        string containText = string.Format(ExLocalization.Instance.GetString("188"), coinCount);
        PopupManager.Inst.AddNoticeSimpleText(Notice.Type.Ok, containText, CallbackShowAd, false);
    }

    public void CallbackShowAd(int ret)
    {
        if (ret == 0)
        {
            // The ad result goes to the static PageChapter.onAdCallback, so both pages grant the
            // ad reward through the same code.
            AdwareManager.Inst.OnClickedShowAd(1, PageChapter.onAdCallback);
        }
    }
}
