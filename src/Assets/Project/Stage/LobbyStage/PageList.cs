using UnityEngine;

//------------------------------------------------------------------------------
// PageList : the lobby's pages, indexed by LobbyStage.Page, side by side
//------------------------------------------------------------------------------
public class PageList : MonoBehaviour
{
    public PageListPage[] pageList;

    // shown in the place of the chapter page while Const.showPageSelectDev is set
    public PageChapterDev pageChapterDev;
}
