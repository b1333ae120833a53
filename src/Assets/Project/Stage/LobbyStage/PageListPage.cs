using UnityEngine;

//------------------------------------------------------------------------------
// PageListPage : the base of the lobby's pages
//------------------------------------------------------------------------------
public class PageListPage : MonoBehaviour
{
    public virtual void Reload()
    {
        throw new System.NotImplementedException();
    }

    public virtual void SetPageMyself(bool myself)
    {
        throw new System.NotImplementedException();
    }

    public virtual bool IsLoadingComplete()
    {
        throw new System.NotImplementedException();
    }
}
