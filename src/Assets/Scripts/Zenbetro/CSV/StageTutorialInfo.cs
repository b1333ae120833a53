#pragma warning disable 0219 // I do not understand this warnings, but I'll put it back when it goes wrong.
#pragma warning disable 0618

using System;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// チュートリアル用ステージ情報
/// </summary>
[Serializable]
public class CSVStageTutorialInfo
{
    /// <summary>
    /// ステージ番号
    /// </summary>
	public int stageNum;
	
	/// <summary>
	/// 現在のターン数
	/// </summary>
	public int gameTurn;

    /// <summary>
    /// 長さ
    /// </summary>
	public float length;

    /// <summary>
    /// 方向
    /// </summary>
	public float angle;
}
