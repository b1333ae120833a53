/*
 * Shows a tutorial text looked up by its numeric key and turns on either the Normal or the Good
 * object to match the given status. Closing and the callback come from the base Popup.
 */
using UnityEngine;

//===========================
// TutorialGamePopup : a tutorial's text; OK answers 0
//===========================
public class TutorialGamePopup : Popup
{
	public enum Status
	{
		Normal,
		Good,
	}

	//======================
	// UI
	//======================
	public UILabel m_goText;
	public GameObject m_goNormal;
	public GameObject m_goGood;

	///////////////////////////////////
	// Init
	///////////////////////////////////
	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);

		TutorialGameParam _param = (TutorialGameParam)param;
		m_goText.SetKey(_param.textKey.ToString());
		m_goNormal.SetActive(_param.status == Status.Normal);
		m_goGood.SetActive(_param.status == Status.Good);
	}
}
