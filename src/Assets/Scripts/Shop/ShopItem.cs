/*
 * Fills one shop entry from its in-app purchase row and forwards a tap to the owning IShopItem.
 * Init must run before OnClicked, because the tap hands over the row and parent that Init stored.
 * Both price labels and both sale labels are filled every time, and only their visibility changes
 * with the sale and with the store's currency.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// ShopItem : an in-app product of the shop page; a tap buys it through its IShopItem
//------------------------------------------------------------------------------
public class ShopItem : MonoBehaviour
{
    public UISprite m_goBg;
    public UISprite m_goIcon;
    public UILabel m_goName;
    public UILabel m_goCount;
    public UILabel m_goSalePercent;
    public UILabelStrikeThrough m_goOriginCount;
    public UILabelPivotCenter m_goPriceWon;
    public UILabelPivotCenter m_goPriceDollar;
    public BoxCollider m_goCollider;

    private CSVInAppPurchaseInfo m_csv;
    private IShopItem m_parent;

    public BoxCollider goCollider
    {
        get { return m_goCollider; }
    }

    public void Init(int index, CSVInAppPurchaseInfo csv, IShopItem parent, Color bgColor)
    {
        m_csv = csv;
        m_parent = parent;

        // named by its place in the list
        name = string.Format("ShopItem{0:00}", index);
        m_goBg.color = bgColor;
        m_goIcon.spriteName = csv.spriteName;
        m_goName.SetKey(csv.nameKey.ToString());
        m_goCount.SetParam(csv.count);

        // a sale shows its percent and the count before it, struck through
        bool sale = (csv.salePlusPercent > 0);
        m_goSalePercent.gameObject.SetActive(sale);
        m_goOriginCount.gameObject.SetActive(sale);
        m_goSalePercent.SetParam(csv.salePlusPercent);
        m_goOriginCount.m_goLabel.SetParam(csv.originCount);

        // The won price shows only when the store reports KRW; any other currency code shows the
        // dollar price.
        bool won = (Prime31.IABManager.Inst.currencyCode == Prime31.IABManager.CurrencyCode.KRW);
        m_goPriceWon.gameObject.SetActive(won);
        m_goPriceDollar.gameObject.SetActive(!won);
        m_goPriceWon.m_goLabel.SetParam(csv.priceWon);
        m_goPriceDollar.m_goLabel.SetParam(csv.priceDollar);
    }

    public void OnClicked()
    {
        m_parent.OnClickedPurchaseInApp(m_csv);
    }
}
