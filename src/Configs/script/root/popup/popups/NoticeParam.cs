/*
 * Bundle of a notice's button type, title key and arguments, and message key and arguments,
 * exposed through getters only. Notice.Init reads it, while the base PopupParam takes the popup
 * type and callback.
 */
using UnityEngine;

public class NoticeParam : PopupParam 
{
	private Notice.Type m_type;
	
	/// <summary>
	/// Keys are typed object; Notice turns msgKey into a text key with ToString, so ints and
	/// strings both work.
	/// </summary>
	private object m_titleKey;
	private object[] m_titleParam;
	
	private object m_msgKey;
	private object[] m_msgParam;
	
	public NoticeParam(PopupManager.PopupType popupType, Notice.Type type, object titleKey, object[] titleParam
	                   , object msgKey, object[] msgParam, Popup.Callback func = null) : base(popupType, func)
	{
		Init(type, titleKey, titleParam, msgKey, msgParam, func);
	}


	//==============================
	// property
	//==============================
	public Notice.Type type
	{
		get { return m_type; }
	}
	
	public object titleKey
	{
		get { return m_titleKey; }
	}
	
	public object[] titleParam
	{
		get { return m_titleParam; }
	}
	
	public object msgKey
	{
		get { return m_msgKey; }
	}
	
	public object[] msgParam
	{
		get { return m_msgParam; }
	}


	///////////////////////////////////
	// private function
	///////////////////////////////////
	private void Init(Notice.Type type, object titleKey, object[] titleParam
	                   , object msgKey, object[] msgParam, Popup.Callback func)
	{
		m_type = type;
		m_titleKey = titleKey;
		m_titleParam = titleParam;
		m_msgKey = msgKey;
		m_msgParam = msgParam;
	}
}
