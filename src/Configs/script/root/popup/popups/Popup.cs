using UnityEngine;

//===========================
// Popup : the base of the popups
//===========================
public class Popup : MonoBehaviour
{
	public delegate void Callback(int ret);

	protected bool m_isAndroidBackButtonClose = true;
	protected int m_return = 0;

	public virtual void Awake()
	{
	}

	public virtual void Init(int panelDepth, PopupParam param)
	{
		throw new System.NotImplementedException();
	}

	public virtual void OnClickedOk()
	{
		throw new System.NotImplementedException();
	}

	public virtual void OnClickedEmptySpace()
	{
		throw new System.NotImplementedException();
	}

	public virtual void ClosePopup()
	{
		throw new System.NotImplementedException();
	}
}
