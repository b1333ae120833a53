/*
 * Carries the opening parameters for a popup about one stage: its number, a point value and a star
 * count, on top of the popup type and callback.
 */
using UnityEngine;

//===========================
// Param
//===========================
public class StageInfoParam : PopupParam
{
	private int m_stageNum;
	private int m_point;
	private int m_star;

	public StageInfoParam(PopupManager.PopupType popupType, int stageNum, int point, int star, Popup.Callback func = null) : base(popupType, func)
	{
		m_stageNum = stageNum;
		m_point = point;
		m_star = star;
	}

	public int stageNum { get { return m_stageNum; } }
	public int point { get { return m_point; } }
	public int star { get { return m_star; } }
}
