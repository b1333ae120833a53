/*
 * Popup parameter carrying a skill type, which NewInvenSkillPopup uses to find that skill's level
 * 1 row.
 */
using UnityEngine;



//===========================
// Param
//===========================
public class NewInvenSkillParam : PopupParam 
{
	private int m_skillType;

	public NewInvenSkillParam(PopupManager.PopupType popupType, int skillType, Popup.Callback func = null) : base(popupType, func)
	{
		m_skillType = skillType;
	}

	public int skillType { get { return m_skillType; } }
}
