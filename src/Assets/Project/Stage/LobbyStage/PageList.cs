using UnityEngine;

//------------------------------------------------------------------------------
// PageList : the lobby's pages, indexed by LobbyStage.Page
//------------------------------------------------------------------------------
public class PageList : MonoBehaviour
{
    public PageListPage[] pageList;
}
