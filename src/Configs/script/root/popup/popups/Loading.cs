/*
 * Loading popup whose only change is clearing m_isAndroidBackButtonClose after the base Awake.
 */
using UnityEngine;

public class Loading : Popup 
{
	public override void Awake()
	{
		base.Awake();
		m_isAndroidBackButtonClose = false;
	}
}
