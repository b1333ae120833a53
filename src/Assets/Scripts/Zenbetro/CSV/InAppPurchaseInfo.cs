/*
 * One in-app product row: what it grants and how many, its shop order and visibility, won and
 * dollar prices with their sale percents, sprite, name key and store keys.
 */
using System;

/// <summary>
/// In-app products
/// </summary>
[Serializable]
public class CSVInAppPurchaseInfo
{
    public int key;
    public string name;
    public int itemCategory;
    public int itemIdx;
    public int shopOrder;
    public int count;
    public int originCount;
    public int salePlusPercent;
    public bool showShop;
    public int priceWon;
    public int originPriceWon;
    public int salePriceWonPercent;
    public float priceDollar;
    public float originPriceDollar;
    public int salePriceDollarPercent;
    public string spriteName;
    public int nameKey;
    public string googleKey;
    public string iOSKey;
}
