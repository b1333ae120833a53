using System;

/// <summary>
/// Count items sold for cash
/// </summary>
[Serializable]
public class CSVCountItemInfo
{
    /// <summary>
    /// Unity serializes these public fields by name, so renaming one loses values already stored.
    /// </summary>
    public int key;
    public string name;
    public int type;
    public int shopOrder;
    public int count;
    public bool showShop;
    public int priceCash;
    public int originPriceCash;
    public int salePriceCashPercent;
}
