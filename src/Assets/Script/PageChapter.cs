// =====================================
// [2015/6/18]
// Page Chapter
// =====================================

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// =====================================
// [2015/6/18]
// PageChapter
// =====================================
public class PageChapter : PageListPage
{
    /// <summary>
    /// Prefab for the block stacked above the last chapter. LoadChapter instantiates it and keeps
    /// the instance in m_chapterComing.
    /// </summary>
    public GameObject m_prefabChapterComming;
    ChapterComing m_chapterComing = null;

    public GameObject m_parentChapter;
    public UIGrid m_goGrid;

    // [2015/12/30]
    // ScrollView

    public UIScrollView m_goScrollView;
    /// <summary>
    /// Null until a scroll positioning coroutine finishes. UpdateChapgerBg does nothing while it is
    /// null, so chapter culling waits until the panel has its first position.
    /// </summary>
    Transform m_panelTrans = null;
    Vector3 m_posStage01 = new Vector3();

    // [2015/1/15]
    // Chpater List

    List<Chapter> m_chapterList = new List<Chapter>();
    /// <summary>
    /// Bottom y offset of each chapter inside m_parentChapter, plus one extra entry for the top of
    /// the last chapter, so Count is the chapter count plus one. Two chapters with bg counts 2 and
    /// 1 give [0, 3838, 5757].
    /// </summary>
    List<int> m_chapterPosY = new List<int>();

    enum LoadingType
    {
        MoveUp,
        MoveDown          
    }

    /// <summary>
    /// Indices of the chapters that are currently active. UpdateChapgerBg rebuilds it; OnDisable
    /// and LoadChapter clear it; LateUpdate and OnDragFinished read it.
    /// </summary>
    List<int> m_showChapterIdx = new List<int>();

    // [2015/12/30]
    // Button

    public UIGrid m_goLeftButtons;

    // [2015/12/30]
    // Show Ad

    public GameObject m_showAdEnable;
    public GameObject m_showAdDisable;
    public UILabel[] m_showAdCoinCount;
    public UILabel m_showAdLeftTime;

    // [2015/12/30]
    // Invite Friend

    public GameObject m_inviteFriend;
    public TweenRotation m_inviteFriendTween;

    // [2015/12/30]
    // Heart Friend

    public GameObject m_heartFriend;

    // [2015/9/9]
    // User Info

    public ChapterUserIcon m_goUserInfo;

    public GameObject m_goTutorialStartStage;

    /// <summary>
    /// IsLoadingComplete reports this flag. Update keeps calling UpdateChapgerBg until it is true,
    /// and OnEnable resets it each time the page is enabled.
    /// </summary>
    bool m_loadingComplete = false;

    void Awake()
    {
        m_goTutorialStartStage.SetActive(false);

        // Overscroll at either end of the list is handled in OnDragFinished once a drag ends.
        m_goScrollView.onDragFinished = OnDragFinished;
    }

    // =====================================
    // [2015/9/9]
    // Unity_Function
    // =====================================
    void OnEnable()
    {
        m_loadingComplete = false;

        // Chapters exist only after Reload has run LoadChapter, so an enable before that does
        // nothing here.
        if (m_chapterList.Count > 0)
        {
            LoadStageInfo();
            // Stopping by name before starting keeps a single InitUserInfo running. The string
            // form of StartCoroutine is needed so StopCoroutine can match it by name.
            StopCoroutine("InitUserInfo");
            StartCoroutine("InitUserInfo");
        }
    }

    void OnDisable()
    {
        // Clearing forces the next UpdateChapgerBg to treat nothing as shown and rebuild the
        // active set.
        m_showChapterIdx.Clear();
    }

    // =====================================
    // [2015/6/18]
    // Unity_Function
    // =====================================
    void Update()
    {
        if (!m_loadingComplete)
        {
            UpdateChapgerBg();
        }
    }

    void LateUpdate()
    {
        // Same ad availability display as the challenge page: zero left time enables the button,
        // otherwise minutes and seconds are shown.
        int coinCount = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.RewardCoinCountByAd);
        for (int i = 0; i < m_showAdCoinCount.Length; i++)
        {
            m_showAdCoinCount[i].SetParam(coinCount);
        }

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

        bool initPosButton = false;
        // Heart Check
        int friendHeartRequestCoolTime = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.TimeFriendHeartRequest);

        int nowTime = Help.GetUnixTimeNow();
        int intervalTime = nowTime - UserData.Inst.userStuff.heartRequestTime;
        // The heart request button shows once the seconds since the last request exceed the
        // cooldown. It is toggled only when that state changes, so the grid is repositioned only
        // then and not every frame.
        bool enableHeartFriend = intervalTime > friendHeartRequestCoolTime;
        if (enableHeartFriend != m_heartFriend.activeSelf)
        {
            m_heartFriend.SetActive(enableHeartFriend);
            initPosButton = true;
        }

        if (initPosButton)
        {
            m_goLeftButtons.Reposition();
        }

        if (PopupManager.Inst.isPopupEmpty && UserData.Inst.clearStageNum == 0)
        {
            m_goTutorialStartStage.SetActive(true);
        }
        else
        {
            m_goTutorialStartStage.SetActive(false);
        }

        // While a stage move is pending, InitUserInfo controls the user icon. Otherwise the icon
        // shows only if the chapter holding the last stage is active; chapterNum is 1-based, so
        // chapter 3 matches index 2.
        if (!LobbyStage.Inst.showStageMove)
        {
            CSVStageTable csvStage;
            if (CSVManager.Inst.stageTable.TryGetValue(UserData.Inst.lastStageNum, out csvStage))
            {
                bool en = false;
                for (int i = 0; i < m_showChapterIdx.Count; ++i)
                {
                    if (m_showChapterIdx[i] == csvStage.chapterNum - 1)
                    {
                        en = true;
                        break;
                    }
                }
                m_goUserInfo.gameObject.SetActive(en);
            }
        }

        bool enableInviteTween = false;
        // Three invite tiers. Tier i reads its required count from key 600 + 2i and its gold from
        // key 601 + 2i. The friend count is capped at the requirement and is 0 without Facebook.
        // The tween runs if any unclaimed tier is reached: with a requirement of 5 and 7 friends,
        // the count becomes 5 and qualifies unless the reward is already taken.
        for (int i = 0; i < 3; ++i)
        {
            int index0 = 600 + i * 2;
            int index1 = 601 + i * 2;
            int reqInvite = (int)Const.Inst.GetSystemValue((CSVSystemValue.Key)index0);
            int curInvite = (UserData.Inst.isFacebookId)
                            ? Mathf.Min(UserData.Inst.friend.friendList.Count, reqInvite)
                            : 0;
            int gold = (int)Const.Inst.GetSystemValue((CSVSystemValue.Key)index1);

            bool reward = UserData.Inst.friendInvite.inviteReward[i].Data;

            if (reward)
                continue;

            if (curInvite >= reqInvite)
            {
                enableInviteTween = true;
            }
        }

        if (!enableInviteTween)
        {
            m_inviteFriendTween.enabled = false;
        }
        else
        {
            // The tween's enabled flag is written only when it is off, so it is left alone while
            // it is already running.
            if (!m_inviteFriendTween.enabled)
                m_inviteFriendTween.enabled = true;
        }
    }

    // =====================================
    // [2015/1/15]
    // Chapter BG Function
    // =====================================
    void UpdateChapgerBg()
    {
        // Culls chapters around the scroll position. The panel y is negated to get the view's
        // bottom in chapter space. toCreateIdx is the last chapter whose bottom is at or below the
        // top edge (bottom + 1919 + 3). toDestroyIdx is the last chapter whose bottom is at or
        // below the bottom edge minus 3. With offsets [0, 1919, 3838] and panel y -2000, the two
        // tests use 3922 and 1997, giving indices 2 and 1.
        if (m_panelTrans != null)
        {
            Vector3 panelLocalPos = m_panelTrans.localPosition;
            int toCreateIdx = 0;
            // The loop is bounded by chapterInfo.Count and reads m_chapterPosY, so it relies on
            // LoadChapter having built one offset per chapter.
            for (int i = 0; i < CSVManager.Inst.chapterInfo.Count; ++i)
            {
				int y = -(int)panelLocalPos.y + 1919 + 3;
                if (y >= m_chapterPosY[i])
                    toCreateIdx = i;
            }

            int toDestroyIdx = 0;
            for (int i = 0; i < CSVManager.Inst.chapterInfo.Count; ++i)
            {
				int y = -(int)panelLocalPos.y - 3;
                if (y >= m_chapterPosY[i])
                    toDestroyIdx = i;
            }

            toCreateIdx = Mathf.Min(CSVManager.Inst.chapterInfo.Count - 1, toCreateIdx);
            toDestroyIdx = Mathf.Max(0, toDestroyIdx);

            // loadDown becomes false if the top-edge chapter is already shown; loadUp becomes
            // false if the bottom-edge chapter is already shown. If both are shown, nothing is
            // rebuilt and loading counts as complete.
            bool loadUp = true;
            bool loadDown = true;
            for (int i = 0; i < m_showChapterIdx.Count; ++i)
            {
                if (m_showChapterIdx[i] == toCreateIdx)
                {
                    loadDown = false;
                    break;
                }
            }

            for (int i = 0; i < m_showChapterIdx.Count; ++i)
            {
                if (m_showChapterIdx[i] == toDestroyIdx)
                {
                    loadUp = false;
                    break;
                }
            }

            if (loadUp || loadDown)
            {
                m_showChapterIdx.Clear();

                // Only chapters within two of toDestroyIdx stay active. A toDestroyIdx of 1 keeps
                // indices 0 to 3 active; every other chapter is hidden and deactivated.
                for (int i = 0; i < m_chapterList.Count; ++i)
                {
                    // [2015/12/24] 맨 아래에 보이는 챕터
                    if (i >= toDestroyIdx - 2 && i <= toDestroyIdx + 2)
                    {
                        m_chapterList[i].gameObject.SetActive(true);
                        m_chapterList[i].SetShow(true);
                        m_showChapterIdx.Add(i);
                    }
                    else
                    {
                        m_chapterList[i].SetShow(false);
                        m_chapterList[i].gameObject.SetActive(false);
                    }
                }

                // The coming block is visible only while the last chapter is among those shown.
                m_chapterComing.gameObject.SetActive(m_chapterList[CSVManager.Inst.chapterInfo.Count - 1].show);

                // Completion is set here only if neither edge chapter was shown before the
                // rebuild. Otherwise Update calls again next frame, and the rebuilt set then
                // reaches the else branch.
                if (loadUp && loadDown)
                    m_loadingComplete = true;

                // Unused assets are unloaded and a collection is forced after chapters are
                // deactivated. Both are costly, so they run only when the active set changes.
                Resources.UnloadUnusedAssets();
                GC.Collect();
            }
            else
            {
                m_loadingComplete = true;
            }
        }
    }

    // =====================================
    // [2015/10/16]
    // yield Function
    // Parameter : LoadingType type [in]
    // =====================================
    IEnumerator ShowLoadingAndGCCollect(LoadingType type)
    {
        // Shows the loading popup, waits 0.3 seconds, rebuilds the active chapters, waits 0.5
        // seconds and closes the popup. It then springs the panel 300 units: MoveUp lowers the
        // panel y and MoveDown raises it.
        Debug.Log("[debug] ShowLoadingAndGCCollect : " + type);
        PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.Loading));
        yield return new WaitForSeconds(0.3f);
        UpdateChapgerBg();
        yield return new WaitForSeconds(0.5f);
        PopupManager.Inst.ClosePopup(PopupManager.PopupType.Loading);

        Vector3 pos = m_goScrollView.panel.transform.localPosition;
        switch (type)
        {
            case LoadingType.MoveUp:
                {
                    SpringPanel.Begin(m_goScrollView.panel.gameObject, new Vector3(pos.x, pos.y - 300f, 0f), 10f);
                }
                break;
            case LoadingType.MoveDown:
                {
                    SpringPanel.Begin(m_goScrollView.panel.gameObject, new Vector3(pos.x, pos.y + 300f, 0f), 10f);
                }
                break;
            default:
                {
                    Debug.LogError("[PageChapter] Invalid LoadingType : " + type);
                }
                break;
        }
    }

    // =====================================
    // [2015/6/5]
    // VInterface_Function
    // =====================================
    public override void Reload()
    {
        // Destroys and rebuilds every chapter, then loads their stage info. The coroutine starts
        // only when the object is active in the hierarchy, because Unity won't start coroutines on
        // an inactive object.
        base.Reload();

        LoadChapter();
        LoadStageInfo();

        if (gameObject.activeInHierarchy)
        {
            StopCoroutine("InitUserInfo");
            StartCoroutine("InitUserInfo");
        }
    }

    // =====================================
    // [2015/6/17]
    // VInterface_Function
    // =====================================
    public override void SetPageMyself(bool myself)
    {
        base.SetPageMyself(myself);

        if (!myself)
        {
            // When the page is left, the scroll is set back to the last stage a frame later, and
            // the pending lobby flags are cleared.
            StartCoroutine("InitScrollView", false);
            LobbyStage.Inst.showStageInfo = false;
            LobbyStage.Inst.showRatingPopup = false;
        }
        else
        {
            m_goUserInfo.Init();
        }
    }

    IEnumerator InitScrollView(bool moveSmooth)
    {
        // Waits one frame before touching the scroll view.
        yield return null;

        if (moveSmooth)
        {
            m_goScrollView.ResetPosition();

            StopCoroutine("InitUserInfo");
            StartCoroutine("InitUserInfo");
        }
        else
        {
            // The non-smooth path jumps straight to the last stage. If a stage move is pending, it
            // restarts the icon and marks the stage open at once, in place of the animated
            // sequence InitUserInfo would play.
            StopCoroutine("InitUserInfo");

            SetScrollToLastStageNum(UserData.Inst.lastStageNum);

            if (LobbyStage.Inst.showStageMove)
            {
                m_goUserInfo.gameObject.SetActive(false);
                m_goUserInfo.gameObject.SetActive(true);

                m_goUserInfo.PlayAlphaFull();

                CSVStageTable csv;
                CSVManager.Inst.stageTable.TryGetValue(UserData.Inst.lastStageNum, out csv);
                int idx = csv.chapterNum - 1;
                m_chapterList[idx].SetStageInfo(csv.stageNum, Const.StageInfoStatus.Open);

                LobbyStage.Inst.showStageMove = false;
            }

            // Assigning the panel transform switches on culling in UpdateChapgerBg.
            m_panelTrans = m_goScrollView.panel.transform;
        }
    }

    // =====================================
    // [2015/9/18]
    // Function
    // Parameter : NONE
    // =====================================
    void ShowStageInfo(int stageNum)
    {
        // A stage without user data opens the info popup with 0 points and 0 stars.
        int point = 0;
        int star = 0;
        StageData userStageData = UserData.Inst.GetStageData(stageNum);
        if (userStageData != null)
        {
            point = userStageData.gamePoint;
            star = userStageData.starCount;
        }

        PopupManager.Inst.AddPopup(new StageInfoParam(PopupManager.PopupType.StageInfo, stageNum, point, star));
    }

    IEnumerator InitUserInfo()
    {
        // Jumps to the last stage first. If a stage move is pending, the new stage is briefly
        // shown locked while the icon sits on the previous stage. The icon fades out, the panel
        // scrolls to the new stage with strength 1.5, and the icon fades back in before the stage
        // is reopened.
        yield return null;

        SetScrollToLastStageNum(UserData.Inst.lastStageNum);

        yield return null;

        if (LobbyStage.Inst.showStageMove)
        {
            int userLastStageNum = UserData.Inst.lastStageNum;
            var stageinfoStatus = UserData.Inst.GetStageStatus(userLastStageNum);
            CSVStageTable csv;
            CSVManager.Inst.stageTable.TryGetValue(userLastStageNum, out csv);
            if (csv != null)
            {
                if (stageinfoStatus == Const.StageInfoStatus.Open)
                {
                    int idx = csv.chapterNum - 1;
                    m_chapterList[idx].SetStageInfo(csv.stageNum, Const.StageInfoStatus.Locked);
                }

                // The previous stage number is one less; GetPosStageInfo returns a zero vector if
                // that number isn't in the stage table.
                SetScrollToLastStageNum(userLastStageNum - 1);
                m_goUserInfo.gameObject.SetActive(false);
                m_goUserInfo.gameObject.SetActive(true);
                yield return new WaitForSeconds(1f);
                m_goUserInfo.PlayAlphaZero();
                yield return new WaitForSeconds(0.35f);
                SetScrollToLastStageNum(userLastStageNum, 1.5f);
                yield return new WaitForSeconds(0.8f);
                m_goUserInfo.PlayAlphaFull();

                if (stageinfoStatus == Const.StageInfoStatus.Open)
                {
                    int idx = csv.chapterNum - 1;
                    m_chapterList[idx].SetStageInfo(csv.stageNum, Const.StageInfoStatus.Open);
                }
            }

            LobbyStage.Inst.showStageMove = false;
            yield return new WaitForSeconds(1f);
        }

        if (LobbyStage.Inst.showStageInfo)
        {
            LobbyStage.Inst.showStageInfo = false;
        }

        if (LobbyStage.Inst.showRatingPopup)
        {
            LobbyStage.Inst.showRatingPopup = false;

            if (UserData.Inst.IsEnableRatingPopup())
            {
                UserData.Inst.ShowRatingPopup();
            }
        }

        yield return null;
        // The panel transform is set last, so culling starts only after the scroll position has
        // settled.
        m_panelTrans = m_goScrollView.panel.transform;
    }

    // =====================================
    // [2015/10/16]
    // event Function
    // Parameter : NONE
    // =====================================
    void LoadChapter()
    {
        // Stacks chapter prefabs upward from y 0. Each chapter is chapterHeight * chapterBgCount
        // tall, so a chapter with 2 backgrounds at 0 puts the next one at 3838. The prefab path
        // pads the chapter number to two digits, giving Chapter01.
        for (int i = 0; i < m_chapterList.Count; i++)
        {
            NGUITools.DestroyImmediate(m_chapterList[i].gameObject);
        }
        m_chapterList.Clear();
        m_chapterPosY.Clear();
        m_showChapterIdx.Clear();
        if (m_chapterComing != null)
        {
            NGUITools.DestroyImmediate(m_chapterComing.gameObject);
        }

        int childX = 0;
        int childY = 0;
        int chapterHeight = 1919;

        foreach(var kvp in CSVManager.Inst.chapterInfo)
        {
            CSVChapterInfo csv = kvp.Value;

            string path = string.Format("Prefabs/LobbyStage/Chapter{0:00}", csv.chapterNum);
            GameObject prefab = Resources.Load(path) as GameObject;

            GameObject goChild = NGUITools.AddChild(m_parentChapter, prefab);

            goChild.transform.localPosition = new Vector3(childX, childY, 0f);

            Chapter chapter = goChild.GetComponent<Chapter>();
            chapter.LoadStage();
            m_posStage01 = chapter.stageList[0].transform.localPosition;

            m_chapterList.Add(chapter);
            chapter.Reload(csv.chapterNum, m_goScrollView);
            m_chapterPosY.Add(childY);
            childY += chapterHeight * csv.chapterBgCount;
        }
        // [2015/12/30] 마지막 챕터 BG의 Height도 추가
        m_chapterPosY.Add(childY);

        // The coming block sits at the top of the last chapter, at the final offset added to
        // m_chapterPosY.
        GameObject goComing = NGUITools.AddChild(m_parentChapter, m_prefabChapterComming);
        goComing.transform.localPosition = new Vector3(childX, childY, 0);
        m_chapterComing = goComing.GetComponent<ChapterComing>();
    }

    // =====================================
    // [2015/9/29]
    // Function
    // =====================================
    void LoadStageInfo()
    {
        // Activates every chapter before loading its info; UpdateChapgerBg later deactivates the
        // ones out of view.
        for (int i = 0; i < m_chapterList.Count; i++)
        {
            m_chapterList[i].gameObject.SetActive(true);
            m_chapterList[i].LoadStageInfo();
        }
    }

    // =====================================
    // [2015/12/30]
    // Function
    // Parameter :  float strength [in] Scroll Move Speed
    // =====================================
    public void SetScrollToLastStageNum(int stageNum, float strength = 10000f)
    {
        // The panel y is the negated stage y, clamped to at most 0 and to at least comingOffset.
        // With the coming block at 5757 and height 500, the offset is -4337, so a stage at y 5000
        // clamps from -5000 to -4337. The default strength of 10000 moves almost at once.
        // OnFinishedScroll reruns culling, and the icon moves to the stage.
        Vector3 pos = GetPosStageInfo(stageNum);
		float y = -pos.y;
		if (y > 0f)
			y = 0f;

        if (m_chapterComing != null)
		{
			float comingOffset = -(m_chapterComing.transform.localPosition.y + m_chapterComing.height - 1920f);
			y = Mathf.Max (comingOffset, y);
		}

        SpringPanel.Begin(m_goScrollView.panel.gameObject, new Vector3(0f, y), strength, OnFinishedScroll);
        m_goUserInfo.transform.localPosition = pos;
    }

    public void OnFinishedScroll()
    {
        UpdateChapgerBg();
    }

    // =====================================
    // [2015/6/18]
    // Function
    // =====================================
    Vector3 GetPosStageInfo(int stageNum)
    {
        // Returns the stage's chapter-local position plus its chapter's bottom offset. A number
        // missing from the stage table gives a zero vector; a stage missing from the chapter's
        // list gives just the chapter offset.
        Vector3 reVec = new Vector3();
        // CSV 검색
        CSVStageTable csv;
        if (CSVManager.Inst.stageTable.TryGetValue(stageNum, out csv))
        {
            int chapterIdx = csv.chapterNum - 1;
            if (chapterIdx >= m_chapterList.Count)
            {
                Debug.LogError(string.Format("[PageChapter] ChapterNum idx Error, {0}/{1}", chapterIdx, m_chapterList.Count));
                return Vector3.zero;
            }

            for (int i = 0; i < m_chapterList[chapterIdx].stageList.Count; ++i)
            {
                if (m_chapterList[chapterIdx].stageList[i].stageNum == stageNum)
                {
                    reVec = m_chapterList[chapterIdx].stageList[i].transform.localPosition;
                    break;
                }
            }

            reVec.y += m_chapterPosY[chapterIdx];
        }

        return reVec;
    }

    // [2016/5/2] ad 3차 수정
    public static void onAdCallback(AdwareManager.AdResult ret, string errMsg)
    {
        // Static so both pages share it. RewardOk starts the ad cooldown, adds the coins, saves
        // and shows the reward notice; any other result shows the error notice with errMsg.
        switch (ret)
        {
            case AdwareManager.AdResult.RewardOk:
                {
                    UserData.Inst.SetChargeTime(UserDynamic.ChargeTimeType.CoinAd);
                    int coinCount = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.RewardCoinCountByAd);
                    UserData.Inst.AddCoin(coinCount, Const.LogCoin.GetShowAd);
                    UserData.Inst.Save();

                    string containText = string.Format(ExLocalization.Instance.GetString("82"), coinCount);
                    PopupManager.Inst.AddNoticeSimpleText(Notice.Type.Ok, containText);
                }
                break;
            default:
                {
                    PopupManager.Inst.AddShowAdErrorNotice(errMsg);
                }
                break;
        }
    }
    // [2015/12/30]
    // Show Ad

    public void OnClickedShowAd()
    {
        int coinCount = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.RewardCoinCountByAd);
        string containText = string.Format(ExLocalization.Instance.GetString("188"), coinCount);
        PopupManager.Inst.AddNoticeSimpleText(Notice.Type.Ok, containText, CallbackShowAd, false);
    }

    public void CallbackShowAd(int ret)
    {
        if (ret == 0)
        {
            AdwareManager.Inst.OnClickedShowAd(1, onAdCallback);
        }
    }

    public void OnClickedInviteFriend()
    {
        PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.FriendInvite));
    }

    public void OnClickedHeartFriend()
    {
        if (UserData.Inst.isFacebookId)
        {
            List<FacebookFriendInfo> list = new List<FacebookFriendInfo>();
            foreach (var kvp in UserData.Inst.friend.friendList)
            {
                if (kvp.Value.IsValidNid())
                    list.Add(kvp.Value);
            }

            PopupManager.Inst.AddPopup(new HeartFriendParam(PopupManager.PopupType.HeartRequest, list));
        }
        else
        {
            PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.HeartFriendEmpty));
        }
    }

    // =====================================
    // [2015/11/10]
    // Function
    // =====================================
    public void OnClickedOption()
    {
        PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.Option));
    }

    public override bool IsLoadingComplete()
    {
        return m_loadingComplete;
    }

    void OnDragFinished()
    {
        // A positive constraint y runs the MoveUp load if the last chapter isn't shown. A negative
        // one runs the MoveDown load if the first chapter isn't shown. A y of zero does nothing.
        Vector3 vec = m_goScrollView.lastConstraint;
        if (vec.y > 0)
        {
            bool loadUp = true;
            for (int i = 0; i < m_showChapterIdx.Count; ++i)
            {
                if (m_showChapterIdx[i] == CSVManager.Inst.chapterInfo.Count - 1)
                {
                    loadUp = false;
                    break;
                }
            }
            
            if (loadUp)
            {
                StartCoroutine("ShowLoadingAndGCCollect", LoadingType.MoveUp);
            }
        }
        else if (vec.y < 0)
        {
            bool loadDown = true;
            for (int i = 0; i < m_showChapterIdx.Count; ++i)
            {
                if (m_showChapterIdx[i] == 0)
                {
                    loadDown = false;
                    break;
                }
            }
           
            if (loadDown)
            {
                StartCoroutine("ShowLoadingAndGCCollect", LoadingType.MoveDown);
            }
        }
    }
}
