/*
 * Shows a skill's icon on the skill page: the on sprite and the level for an owned skill, the off
 * sprite otherwise, and the lock mark only for Locked.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// SkillInfoIcon : the icon of the skill shown on the skill page's info
//------------------------------------------------------------------------------
public class SkillInfoIcon : MonoBehaviour
{
	public UISprite m_goIcon;
	public GameObject m_goLocked;
	public SkillLevel m_goSkillLevel;

	public void Init(Const.InvenSkillStatus status, CSVSkillInfo csv)
	{
		// Owned means any status other than Locked and NoPurchased; NoPurchased shows the off
		// sprite without the lock.
		bool owned = (status != Const.InvenSkillStatus.Locked && status != Const.InvenSkillStatus.NoPurchased);
		m_goIcon.spriteName = owned ? csv.spriteNameOn : csv.spriteNameOff;
		m_goLocked.SetActive(status == Const.InvenSkillStatus.Locked);

		m_goSkillLevel.gameObject.SetActive(owned);
		if (owned)
		{
			m_goSkillLevel.InitSkillLevel(csv.level, csv.levelMax);
		}
	}
}
