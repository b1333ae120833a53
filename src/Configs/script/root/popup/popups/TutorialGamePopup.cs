using UnityEngine;

public class TutorialGamePopup : Popup
{
	public enum Status
	{
		Normal,
		Good,
	}
}
