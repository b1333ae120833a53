/*
 * Holds what every popup is opened with: the popup type that PopupManager shows and an optional
 * callback, which Popup.ClosePopup calls with the popup's answer.
 */
using UnityEngine;

//===========================
// Param : what a popup is opened with
//===========================
public class PopupParam
{
	private PopupManager.PopupType m_type;
	private Popup.Callback m_callback;

	public PopupParam(PopupManager.PopupType popupType, Popup.Callback func = null)
	{
		m_type = popupType;
		m_callback = func;
	}

	public PopupManager.PopupType type { get { return m_type; } }
	public Popup.Callback callback { get { return m_callback; } }
}
