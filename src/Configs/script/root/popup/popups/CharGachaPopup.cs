using UnityEngine;

public class CharGachaPopup : Popup
{
	public enum Type
	{
		Free,
		Normal,
		Legend,
	}
}
