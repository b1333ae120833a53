/*
 * Serializable array of background colors for a challenge icon.
 */
using UnityEngine;

[System.Serializable]
public struct ChallengeIconColor
{
	public Color[] bg;
}
