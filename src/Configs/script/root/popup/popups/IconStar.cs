/*
 * Switches a set of icon objects so that only the one matching a Status value is visible.
 */
using UnityEngine;

public class IconStar : MonoBehaviour 
{
	public GameObject[] m_iconStar; // [0] : enable or check box, [1] : disable or checked, [2] : mission aleady have

	public enum Status
	{
		Enable,
		Disable,
		AlreadyHave,
		Max
	}

	void Awake() 
	{
		if(m_iconStar.Length != 3)
		{
			Debug.LogError(string.Format("[IconStar] Invalid m_iconStar.Length {0}/{1}", m_iconStar.Length, Status.Max));
		}
	}
	
	public void SetStatus(Status status)
	{
		// The index is compared with the status value: AlreadyHave (2) shows only [2], and Max (3)
		// hides all three.
		for(int i=0; i<m_iconStar.Length; ++i)
		{
			m_iconStar[i].SetActive(i == (int)status);
		}
	}
}
