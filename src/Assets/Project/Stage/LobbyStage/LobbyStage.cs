using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// LobbyStage : the lobby's pages, created by StageManager from its prefab
//------------------------------------------------------------------------------
public class LobbyStage : MonoBehaviour
{
    public enum Page
    {
        Chapter = 0,
        Challenge,
        Skill,
        Char,
        Shop,
        Max,
    }

    public const Page InitPage = Page.Chapter;

    // the friends' stage numbers are asked again after this (as the challenge ranking)
    private const int FriendStageNumInterval = 6 * 3600;
    // the question to send hearts to the friends who asked
    private const string TextKeyHeartSend = "198";

    public PageList pageList;

    // the top bar's hearts, and the marks of what is new on the skill and character pages
    public LobbyHeart m_goHeart;
    public GameObject m_goNewSkill;
    public GameObject m_goNewChar;

    public bool showStageMove = false;
    public bool showStageInfo = false;
    public bool showRatingPopup = false;

    private Page m_page = InitPage;

    public static LobbyStage Inst
    {
        get { return StageManager.Inst.lobbyStage; }
    }

    void Awake()
    {
        Reload();
    }

    void OnEnable()
    {
        StartCoroutine("RequestLobbyData");
        if (StageManager.Inst.currStage == StageManager.StageType.Lobby)
        {
            ShowLobbyPopups();
        }
    }

    // what the stage just cleared unlocked (new skills, a new skill slot), and the item sale after the sign-in
    void ShowLobbyPopups()
    {
        int clearStageNum = UserData.Inst.clearStageNum;
        if (showStageMove)
        {
            foreach (CSVSkillInfo csv in CSVManager.Inst.skillInfo.Values)
            {
                if (csv.level == 1 && csv.openStageNum == clearStageNum)
                {
                    PopupManager.Inst.AddPopup(new NewInvenSkillParam(PopupManager.PopupType.NewInvenSkill, csv.skillType));
                }
            }
            for (int i = 0; i < 3; ++i)
            {
                if ((int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ActiveSkillSlotUnlock_T01 + i) == clearStageNum)
                {
                    PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.NewSkillSlot));
                }
            }
        }

        // after the sign-in, from its clear stage; the sale popup's check box hides it for a day
        if (StageManager.Inst.prevStage == StageManager.StageType.Login
            && clearStageNum >= (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ItemSalePopupStageNum)
            && Help.GetUnixTimeNow() - UserData.Inst.userStuff.itemSalePopupIgnoreTime > 24 * 3600)
        {
            PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.ItemSale));
        }
    }

    void LateUpdate()
    {
        m_goHeart.SetHeartUI(UserData.Inst.GetHeartCount(), false);
        m_goNewSkill.SetActive(UserData.Inst.userStuff.newPageSkill);
        m_goNewChar.SetActive(UserData.Inst.userStuff.newPageChar);
    }

    // the lobby-time requests, run by ProtocolManager; none while StageManager creates the lobby inactive
    IEnumerator RequestLobbyData()
    {
        yield return null;

        ProtocolManager protocol = ProtocolManager.Inst;
        protocol.StartCoroutine(protocol.GetUserReward(null));
        if (UserData.Inst.isFacebookId)
        {
            protocol.StartCoroutine(protocol.GetFriendHeart(OnCallbackFriendHeart));
            if (Help.GetUnixTimeNow() - UserData.Inst.userStuff.friendStageNumTime > FriendStageNumInterval)
            {
                protocol.StartCoroutine(protocol.GetFriendStageNum(null));
            }
        }
    }

    // the friends who asked for a heart: the player may send them one each
    private static void OnCallbackFriendHeart(int ret, ProtocolError error, int errorCode)
    {
        List<string> names = new List<string>();
        foreach (int nid in UserData.Inst.heartRequest)
        {
            FacebookFriendInfo info = UserData.Inst.friend.GetFriend(nid);
            names.Add(info == null ? nid.ToString() : info.name);
        }
        if (ret == (int)ProtocolState.Ok && names.Count > 0)
        {
            string text = string.Format(ExLocalization.Instance.GetString(TextKeyHeartSend), string.Join(", ", names.ToArray()));
            PopupManager.Inst.AddNoticeSimpleText(Notice.Type.YesNo, text, OnCallbackHeartSend, false);
        }
    }

    private static void OnCallbackHeartSend(int ret)
    {
        if (ret == (int)Notice.ReturnNotice.Yes)
        {
            ProtocolManager.Inst.StartCoroutine(ProtocolManager.Inst.SendHeart(new List<int>(UserData.Inst.heartRequest), null));
        }
    }

    PageListPage GetPage(Page page)
    {
        if (page == Page.Chapter && pageList.pageChapterDev.gameObject.activeSelf)
        {
            return pageList.pageChapterDev;
        }
        return pageList.pageList[(int)page];
    }

    // shows the page: it is itself, the others not; the page list moves it into view
    public void SetPage(Page page)
    {
        m_page = page;
        for (int i = 0; i < (int)Page.Max; ++i)
        {
            GetPage((Page)i).SetPageMyself(i == (int)page);
        }
        pageList.transform.localPosition = -GetPage(page).transform.localPosition;

        if (page == Page.Skill)
        {
            UserData.Inst.userStuff.newPageSkill = false;
            UserData.Inst.userStuff.Save();
        }
        else if (page == Page.Char)
        {
            UserData.Inst.userStuff.newPageChar = false;
            UserData.Inst.userStuff.Save();
        }
    }

    // reloads every page (after the tables reload, Const.reloadCSV)
    public void Reload()
    {
        bool dev = Const.Inst.showPageSelectDev;
        pageList.pageList[(int)Page.Chapter].gameObject.SetActive(!dev);
        pageList.pageChapterDev.gameObject.SetActive(dev);

        for (int i = 0; i < (int)Page.Max; ++i)
        {
            GetPage((Page)i).Reload();
        }
        SetPage(m_page);
    }

    public bool IsLoadingComplete()
    {
        for (int i = 0; i < (int)Page.Max; ++i)
        {
            if (!GetPage((Page)i).IsLoadingComplete())
            {
                return false;
            }
        }
        return true;
    }
}
