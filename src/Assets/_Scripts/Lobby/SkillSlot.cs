/*
 * Shows one equipped-skill slot by its status: an icon and level when Equipped with a skill row,
 * an open mark when Open, and a lock with its unlock level when Locked. Init stores the index and
 * parent that OnClicked later hands on.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// SkillSlot : one of the three slots of the equipped skills; a tap hands its index to PageSkill
//------------------------------------------------------------------------------
public class SkillSlot : MonoBehaviour
{
	public UISprite m_goIcon;
	public SkillLevel m_goSkillLevel;
	public GameObject m_goOpen;
	public GameObject m_goLocked;
	public UILabel m_goUnlockLevel;

	private Const.SkillSlotStatus m_status = Const.SkillSlotStatus.Locked;
	private int m_index;
	private PageSkill m_parent;

	public Const.SkillSlotStatus status
	{
		get { return m_status; }
	}

	public void Init(Const.SkillSlotStatus status, CSVSkillInfo csv, int unlockLevel, int index, PageSkill parent = null)
	{
		m_status = status;
		m_index = index;
		m_parent = parent;

		// An Equipped slot given a null csv shows neither icon nor level, like an empty slot.
		bool equipped = (status == Const.SkillSlotStatus.Equipped && csv != null);
		m_goIcon.gameObject.SetActive(equipped);
		m_goSkillLevel.gameObject.SetActive(equipped);
		if (equipped)
		{
			m_goIcon.spriteName = csv.spriteNameOn;
			m_goSkillLevel.InitSkillLevel(csv.level, csv.levelMax);
		}

		m_goOpen.SetActive(status == Const.SkillSlotStatus.Open);
		m_goLocked.SetActive(status == Const.SkillSlotStatus.Locked);
		m_goUnlockLevel.SetParam(unlockLevel);
	}

	public void OnClicked()
	{
		// A tap does nothing on a Locked slot, or when Init got no parent.
		if (m_parent == null || m_status == Const.SkillSlotStatus.Locked)
		{
			return;
		}

		m_parent.OnClickedSkillSlot(m_index);
	}
}
