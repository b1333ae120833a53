/*
 * Popup parameters naming which bonus stage was rewarded: its chapter number and index, fixed at
 * construction and read through getters.
 */
using UnityEngine;

//===========================
// Param
//===========================
public class BonusStageRewardParam : PopupParam
{
	private int m_chapterNum;
	private int m_index;

	public BonusStageRewardParam(PopupManager.PopupType popupType, int chapterNum, int index, Popup.Callback func = null) : base(popupType, func)
	{
		m_chapterNum = chapterNum;
		m_index = index;
	}

	public int chapterNum { get { return m_chapterNum; } }
	public int index { get { return m_index; } }
}
