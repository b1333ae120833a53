using UnityEngine;

public class ShopItem : MonoBehaviour
{
    public BoxCollider m_goCollider;

    public BoxCollider goCollider
    {
        get { return m_goCollider; }
    }

    public void Init(int index, CSVInAppPurchaseInfo csv, IShopItem parent, Color bgColor)
    {
        throw new System.NotImplementedException();
    }
}
