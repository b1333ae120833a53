/*
 * Serializable line color and line glow color for a chapter.
 */
using UnityEngine;

[System.Serializable]
public struct ChapterColor
{
    public Color line;
	public Color lineGlow;
}
