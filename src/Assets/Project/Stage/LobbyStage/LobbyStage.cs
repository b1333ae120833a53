using UnityEngine;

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

    public PageList pageList;

    public bool showStageMove = false;
    public bool showStageInfo = false;
    public bool showRatingPopup = false;

    public static LobbyStage Inst
    {
        get { return StageManager.Inst.lobbyStage; }
    }

    public void SetPage(Page page)
    {
        throw new System.NotImplementedException();
    }

    // reloads every page (after the tables reload, Const.reloadCSV)
    public void Reload()
    {
        throw new System.NotImplementedException();
    }

    public bool IsLoadingComplete()
    {
        throw new System.NotImplementedException();
    }
}
