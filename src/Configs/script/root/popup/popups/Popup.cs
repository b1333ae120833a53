using UnityEngine;

//===========================
// Popup : the base of the popups
//===========================
public class Popup : MonoBehaviour
{
	public delegate void Callback(int ret);

	protected bool m_isAndroidBackButtonClose = true;
	protected int m_return = -1;		// none until an answer, OK answers 0

	private PopupParam m_param;

	public PopupManager.PopupType type { get { return m_param.type; } }

	public virtual void Awake()
	{
	}

	// the popup's panel above those under it
	public virtual void Init(int panelDepth, PopupParam param)
	{
		m_param = param;
		GetComponent<UIPanel>().depth = panelDepth;
	}

	public virtual void OnClickedOk()
	{
		m_return = 0;
		ClosePopup();
	}

	public virtual void OnClickedEmptySpace()
	{
		ClosePopup();
	}

	public virtual void ClosePopup()
	{
		PopupManager.Inst.RemovePopup(this);

		if (m_param.callback != null)
		{
			m_param.callback(m_return);
		}
	}
}
