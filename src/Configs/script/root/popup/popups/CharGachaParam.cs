using UnityEngine;

//===========================
// Param
//===========================
public class CharGachaParam : PopupParam
{
	private IShopItem m_shopItem;
	private CharGachaPopup.Type m_gachaType;

	public CharGachaParam(PopupManager.PopupType popupType, IShopItem shopItem, CharGachaPopup.Type gachaType, Popup.Callback func = null) : base(popupType, func)
	{
		m_shopItem = shopItem;
		m_gachaType = gachaType;
	}

	public IShopItem shopItem { get { return m_shopItem; } }
	public CharGachaPopup.Type gachaType { get { return m_gachaType; } }
}
