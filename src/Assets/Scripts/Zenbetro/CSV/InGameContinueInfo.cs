#pragma warning disable 0219 // I do not understand this warnings, but I'll put it back when it goes wrong.
#pragma warning disable 0618

using System;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// インゲームコンティニュー情報
/// </summary>
[Serializable]
public class CSVInGameContinueInfo
{
    /// <summary>
    /// キー
    /// </summary>
	public int key;

    /// <summary>
    /// 名前
    /// </summary>
	public string name;
	
    /// <summary>
    /// 価格
    /// </summary>
	public int priceCash;

    /// <summary>
    /// 元の価格
    /// </summary>
    public int priceCashOrigin;
}
