//------------------------------------------------------------------------------
// IShopItem : what a shop item hands its purchase to
//------------------------------------------------------------------------------
public interface IShopItem
{
    void OnClickedPurchaseInApp(CSVInAppPurchaseInfo csv);
}
