// =====================================
// [2015/6/18]
// Page Chapter Dev
// =====================================

using UnityEngine;
using System.Collections.Generic;

// =====================================
// [2015/6/18]
// PageChapterDev
// =====================================
public class PageChapterDev : PageListPage
{
    public GameObject m_prefabStageButton;
    public GameObject m_parentStageButton;
    public UIGrid m_goGrid;

    public GameObject m_goPrePage;
    public GameObject m_goNextPage;

    int m_pageCurrent;
    int m_maxInPage;
    int m_pageMax;

    /// <summary>
    /// Pool of button instances created once and reused for every page; buttons not needed on the
    /// current page are hidden rather than destroyed.
    /// </summary>
    List<StageButton> m_stageButtonList = new List<StageButton>();

    public override void Reload()
    {
        base.Reload();

        // Builds the pool only on the first reload, so later reloads reuse the existing buttons
        // instead of adding more children.
        if (m_stageButtonList.Count == 0)
        {
            InitStageButtonList();
        }
    
        InitStageButton();
    }

    void InitStageButtonList()
    {
        // A configured count of zero or less means a single page sized to hold every stage table
        // entry.
        int maxCount = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.LobbyStageButtonCnt);
        if (maxCount <= 0)
        {
            maxCount = CSVManager.Inst.stageTable.Count;
        }

        for (int i = 0; i < maxCount; ++i)
        {
            GameObject goStageButton = NGUITools.AddChild(m_parentStageButton, m_prefabStageButton);

            StageButton stageButton = goStageButton.GetComponent<StageButton>();
            stageButton.gameObject.SetActive(false);

            m_stageButtonList.Add(stageButton);
        }
    }

    void InitStageButton()
    {
        // This must be set before the current page is found and the page count is computed, since
        // both divide by it.
        m_maxInPage = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.LobbyStageButtonCnt);
        if (m_maxInPage <= 0)
        {
            m_maxInPage = CSVManager.Inst.stageTable.Count;
        }

        // Rounds up, so a partly filled last page still counts: for example, 25 stages at 10 per
        // page gives (25 + 9) / 10 = 3 pages.
        m_pageMax = (CSVManager.Inst.stageTable.Count + (m_maxInPage - 1)) / m_maxInPage;
        InitPageCurrentByLastStageNum();

        UpdateButtonListPage();

        LoadStageButtonAtPage(m_pageCurrent);
    }

    void InitPageCurrentByLastStageNum()
    {
        int count = 0;
        // Counts positions in table iteration order; if the last stage number is never found, the
        // current page keeps its previous value.
        foreach (var kvp in CSVManager.Inst.stageTable)
        {
            CSVStageTable csv = kvp.Value;
            if (UserData.Inst.lastStageNum == csv.stageNum)
            {
                // For example, a match at position 23 with 10 per page selects page 2.
                m_pageCurrent = count / m_maxInPage;
                break;
            }

            count++;
        }
    }

    void LoadStageButtonAtPage(int page)
    {
        int maxCount = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.LobbyStageButtonCnt);
        if (maxCount <= 0)
        {
            maxCount = CSVManager.Inst.stageTable.Count;
        }

        // Hides the whole pool first so buttons left over from a fuller page do not stay visible.
        for (int i = 0; i < m_stageButtonList.Count; ++i)
        {
            m_stageButtonList[i].gameObject.SetActive(false);
        }

        int csvIndex = 0;
        int allindex = 0;
        foreach (var kvp in CSVManager.Inst.stageTable)
        {
            // Skips entries before the page window: page 2 at 10 per page skips positions 0 to 19.
            if (allindex < maxCount * page)
            {
                allindex++;
                continue;
            }
            else if (allindex >= maxCount * (page + 1))
            {
                break;
            }

            CSVStageTable csvStage = kvp.Value;

            // Type 1 entries inside the window are not shown and do not advance allindex, so the
            // window reaches further into the table to fill the page.
            if (csvStage.type == 1) // CSVChallengeStage
                continue;

            m_stageButtonList[csvIndex].SetStageNum(csvStage.stageNum);

            if (csvStage.stageNum == UserData.Inst.lastStageNum)
            {
                m_stageButtonList[csvIndex].SetSelectedColor();
            }
            else
            {
                m_stageButtonList[csvIndex].SetDefaultColor();
            }

            m_stageButtonList[csvIndex].gameObject.SetActive(true);

            csvIndex++;
            allindex++;
        }

        // Asks the grid to lay out its children again, since the set of active buttons has
        // changed.
        m_goGrid.repositionNow = true;
    }

    void UpdateButtonListPage()
    {
        // The previous button is hidden on the first page and the next button on the last page.
        if (m_pageCurrent <= 0)
        {
            m_goPrePage.SetActive(false);
        }
        else
        {
            m_goPrePage.SetActive(true);
        }

        if (m_pageCurrent >= m_pageMax - 1)
        {
            m_goNextPage.SetActive(false);
        }
        else
        {
            m_goNextPage.SetActive(true);
        }
    }

    /// <summary>
    /// Static, so every instance shares this counter and its three-way rotation.
    /// </summary>
    private static int iCount = 0;

    public void OnClickedShowAd()
    {
        // The first click gives 1 and opens achievements, the second opens an ad, the third opens
        // the leaderboard, and then the cycle repeats.
        ++iCount;
        if (iCount % 3 == 0)
        {
            UserData.Inst.PlatformLeaderBoardShow();
        }
        else if (iCount % 3 == 1)
        {
            UserData.Inst.PlatformAchievementShow();
        }
        else
        {
            AdwareManager.Inst.OnClickedShowAd(1, PageChapter.onAdCallback);
        }
    }

    // [2015/12/30] 구 버전의 버튼
    public void DoNextPage()
    {
        ++m_pageCurrent;

        // Keeps the page index at the last page.
        if (m_pageCurrent >= m_pageMax)
        {
            m_pageCurrent = m_pageMax - 1;
        }

        UpdateButtonListPage();

        LoadStageButtonAtPage(m_pageCurrent);
    }

    // [2015/12/30] 구 버전의 버튼
    public void DoPrePage()
    {
        --m_pageCurrent;

        // Keeps the page index from going below the first page.
        if (m_pageCurrent <= 0)
        {
            m_pageCurrent = 0;
        }

        UpdateButtonListPage();

        LoadStageButtonAtPage(m_pageCurrent);
    }
}
