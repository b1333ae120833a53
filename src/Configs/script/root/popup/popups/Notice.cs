/*
 * Generic message popup. Init shows the button group for the requested Type and fills the message
 * from the param's key and arguments. Every button stores its ReturnNotice value as an int in
 * m_return before ClosePopup. Callers compare against that value, as the Yes/No confirms do with
 * Yes.
 */
using UnityEngine;

public class Notice : Popup 
{
	//=======================
	// Enum
	//=======================
	public enum ReturnNotice
	{
		None = -1,
		Ok = 0,
		Cancel,
		Yes,
		No,
		Close
	}

	public enum Type
	{
		Ok,
		OkCancel,
		YesNo,
		OkClose,
	}
	
	//======================
	// UI
	//======================
	public UILabel m_goTitle;
	public UILabel m_goMessage;
	public GameObject m_goOk;
	public GameObject m_goOkCancel;
	public GameObject m_goYesNo;
	public GameObject m_goOkClose;

	private Notice.Type m_type;
	
	///////////////////////////////////
	// Init
	///////////////////////////////////
	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		
		// Reset to None on every Init so a reused popup does not keep the previous answer;
		// OnClickedEmptySpace relies on this.
		m_return = (int)Notice.ReturnNotice.None;
		
		NoticeParam _param = (NoticeParam)param;
		m_type = _param.type;
		m_goOk.SetActive(_param.type == Notice.Type.Ok);
		m_goOkCancel.SetActive(_param.type == Notice.Type.OkCancel);
		m_goYesNo.SetActive(_param.type == Notice.Type.YesNo);
		m_goOkClose.SetActive(_param.type == Notice.Type.OkClose);
		
		// msgKey goes through ToString, so the number 149 and the string "149" select the same
		// text.
		m_goMessage.SetKey(_param.msgKey.ToString());
		m_goMessage.SetParam(_param.msgParam);
	}
	
	///////////////////////////////////
	// Callback
	///////////////////////////////////
	public override void OnClickedOk()
	{
		m_return = (int)Notice.ReturnNotice.Ok;
		ClosePopup();
	}
	
	public void OnClickedClose()
	{
		m_return = (int)Notice.ReturnNotice.Close;
		ClosePopup();
	}
	
	public void OnClickedCancel()
	{
		m_return = (int)Notice.ReturnNotice.Cancel;
		ClosePopup();
	}
	
	public void OnClickedYes()
	{
		m_return = (int)Notice.ReturnNotice.Yes;
		ClosePopup();
	}
	
	public void OnClickedNo()
	{
		m_return = (int)Notice.ReturnNotice.No;
		ClosePopup();
	}
	
	public override void OnClickedEmptySpace()
	{
		// A tap outside counts as the type's non-committing answer: Ok, Cancel, No or Close. An
		// answer that is already set is kept.
		if(m_return == (int)Notice.ReturnNotice.None)
		{
			// 타입별로 처리
			switch(m_type)
			{
			case Notice.Type.Ok:
				m_return = (int)Notice.ReturnNotice.Ok;
				break;
				
			case Notice.Type.OkCancel:
				m_return = (int)Notice.ReturnNotice.Cancel;
				break;
				
			case Notice.Type.YesNo:
				m_return = (int)Notice.ReturnNotice.No;
				break;
				
			case Notice.Type.OkClose:
				m_return = (int)Notice.ReturnNotice.Close;
				break;
				
			default:
				Debug.LogError("[popup] invalid Notice Type : " + m_type);
				break;
			}
		}
		
		base.OnClickedEmptySpace();
	}
}
