using UnityEngine;

//------------------------------------------------------------------------------
// PageListPage : the base of the lobby's pages
//------------------------------------------------------------------------------
public class PageListPage : MonoBehaviour
{
    // reloads the page from the tables and the user data
    public virtual void Reload()
    {
    }

    // the page becomes the shown one (true) or another page does (false)
    public virtual void SetPageMyself(bool myself)
    {
    }

    public virtual bool IsLoadingComplete()
    {
        return true;
    }
}
