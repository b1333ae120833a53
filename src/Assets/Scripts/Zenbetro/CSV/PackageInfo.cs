using System;

/// <summary>
/// Items of an in-app package
/// </summary>
[Serializable]
public class CSVPackageInfo
{
    public int key;
    public string name;
    public int inAppPurchaseKey;
    public int itemCategory;
    public int itemIdx;
    public int count;
}
