using UnityEngine;

public class PageChar : PageListPage
{
    public void OnClickedInvenChar(bool select, int key)
    {
        throw new System.NotImplementedException();
    }
}
