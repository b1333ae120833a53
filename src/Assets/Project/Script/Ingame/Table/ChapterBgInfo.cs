/*
 * Serializable pair of an NGUI atlas and a sprite name in it.
 */
using System;
using UnityEngine;

[Serializable]
public struct ChapterBgInfo
{
	public UIAtlas atlas;
	public string spriteName;
}
