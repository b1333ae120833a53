/*
 * Carries the opening parameters for CharGachaPopup: the popup type and callback, plus which gacha
 * kind (free, coin or legend) it draws.
 */
using UnityEngine;

//===========================
// Param
//===========================
public class CharGachaParam : PopupParam
{
	private CharGachaPopup.Type m_gachaType;

	public CharGachaParam(PopupManager.PopupType popupType, IShopItem shopItem, CharGachaPopup.Type gachaType, Popup.Callback func = null) : base(popupType, func)
	{
		m_gachaType = gachaType;
	}

	public CharGachaPopup.Type gachaType { get { return m_gachaType; } }
}
