#pragma warning disable 0219 // I do not understand this warnings, but I'll put it back when it goes wrong.
#pragma warning disable 0618

using System;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// チャプター情報
/// </summary>
[Serializable]
public class CSVChapterInfo
{
    /// <summary>
    /// チャプター番号
    /// </summary>
	public int chapterNum;

    /// <summary>
    /// チャプター名
    /// </summary>
	public string name;
	
    /// <summary>
    /// 背景の暗転度合
    /// 1-4
    /// </summary>
	public int blackOut;
	
	/// <summary>
	/// コンボ操作を可能にするかどうか
	/// </summary>
	public int combo;
	
	/// <summary>
	/// ゲーム中でのatlasのID
	/// </summary>
	public int gameBgAtlasIdx;
	
	/// <summary>
	/// ゲーム中での背景画像の名前
	/// </summary>
	public string gameBgSpriteName;
	
	/// <summary>
	/// チャプター選択背景画像の枚数
	/// </summary>
	public int chapterBgCount;
}
