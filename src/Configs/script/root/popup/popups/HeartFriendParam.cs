/*
 * Carries the opening parameters for HeartRequestPopup: the popup type and callback, plus the
 * friends to list, kept as the very list object passed in.
 */
using UnityEngine;
using System.Collections.Generic;

//===========================
// Param
//===========================
public class HeartFriendParam : PopupParam
{
	private List<FacebookFriendInfo> m_friends;

	public HeartFriendParam(PopupManager.PopupType popupType, List<FacebookFriendInfo> friends, Popup.Callback func = null) : base(popupType, func)
	{
		m_friends = friends;
	}

	public List<FacebookFriendInfo> friends { get { return m_friends; } }
}
