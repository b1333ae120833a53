/*
 * Carries the opening parameters for TutorialGamePopup: the text's localization key as a number,
 * and the status that picks which of its two looks is shown.
 */
using UnityEngine;

//===========================
// Param
//===========================
public class TutorialGameParam : PopupParam
{
	private int m_textKey;
	private TutorialGamePopup.Status m_status;

	public TutorialGameParam(PopupManager.PopupType popupType, int textKey, TutorialGamePopup.Status status, Popup.Callback func = null) : base(popupType, func)
	{
		m_textKey = textKey;
		m_status = status;
	}

	public int textKey { get { return m_textKey; } }
	public TutorialGamePopup.Status status { get { return m_status; } }
}
