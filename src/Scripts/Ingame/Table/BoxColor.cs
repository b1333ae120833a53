/*
 * Serializable color settings for a box, including an effect type from Const.
 */
using UnityEngine;

[System.Serializable]
public struct BoxColor
{
	public Color[] bg;
	public Color[] bgBallHit;
	public Color durationOutline;
	public Color icedDurationOutline;
    public Const.BoxChangeColorType  effectChangeColor;
}
