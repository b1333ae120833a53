/*
 * Popup parameter that carries the continue count, which InGameContinuePopup uses to pick its
 * price row.
 */
using UnityEngine;


//===========================
// Param
//===========================
public class InGameContinueParam : PopupParam 
{
	private int m_continueCount;

	public InGameContinueParam(PopupManager.PopupType popupType, int continueCount, Popup.Callback func) : base(popupType, func)
	{
		m_continueCount = continueCount;
	}

	public int continueCount { get { return  m_continueCount; } }
}
