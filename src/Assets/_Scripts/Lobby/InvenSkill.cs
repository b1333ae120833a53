/*
 * Drives one skill slot. Init fills the on and off icon sprites, the level or max-level label and
 * the stage number from the skill data, then applies the status and clears the selection.
 * SetStatus chooses which overlays show and enables the button for every listed status except
 * Empty. SetSelect reads the active flags that SetStatus left, so the call order in Init matters.
 * Clicks forward the skill type to the parent PageSkill.
 */
using UnityEngine;

public class InvenSkill : MonoBehaviour
{
    private CSVSkillInfo m_csv;
    private PageSkill m_parent;

	public UISprite[] m_goIconEnable;
	public UISprite[] m_goIconDisable;
	public UILabel m_goLevel;
	public UILabel m_goLevelMax;
	public UILabel m_goOpenStageNum;
	public GameObject m_goLocked;
	public GameObject m_goNoPurchased;
	public GameObject m_goPurchased;
	public GameObject m_goEquipped;
	public GameObject m_goEmpty;
	public GameObject m_goSelected;
	public Collider m_goCollider;
	public UIButton m_goButton;

    public CSVSkillInfo csv
    {
        get 
        { 
            return m_csv; 
        }
    }
    
    public Collider goCollider
    {
        get { return m_goCollider; }
    }

    public void Init(Const.InvenSkillStatus status, CSVSkillInfo csv, PageSkill parent = null)
    {
        m_csv = csv;
        m_parent = parent;

        // With null data the sprites and labels keep whatever they showed before; only the status
        // and selection are updated.
        if (csv != null)
        {
            for (int i = 0; i < m_goIconEnable.Length; ++i)
            {
                m_goIconEnable[i].spriteName = csv.spriteNameOn;
            }
            for (int i = 0; i < m_goIconDisable.Length; ++i)
            {
                m_goIconDisable[i].spriteName = csv.spriteNameOff;
            }

            // A skill at its maximum level shows the max label instead of the numeric level.
            if (csv.level == csv.levelMax)
            {
                m_goLevelMax.gameObject.SetActive(true);
                m_goLevel.gameObject.SetActive(false);
            }
            else
            {
                m_goLevelMax.gameObject.SetActive(false);
                m_goLevel.gameObject.SetActive(true);
                m_goLevel.SetParam(csv.level.ToString());
            }

            m_goOpenStageNum.SetParam(csv.openStageNum.ToString());
        }

        SetStatus(status);
        SetSelect(false);
    }

    public void SetStatus(Const.InvenSkillStatus status)
    {
        switch (status)
        {
            case Const.InvenSkillStatus.Locked:
                m_goLocked.SetActive(true);
                m_goNoPurchased.SetActive(false);
                m_goPurchased.SetActive(false);
                m_goEquipped.SetActive(false);
                m_goEmpty.SetActive(false);
                if (m_goButton != null)
                {
                    m_goButton.isEnabled = true;
                }
                break;
            case Const.InvenSkillStatus.NoPurchased:
                m_goLocked.SetActive(false);
                m_goNoPurchased.SetActive(true);
                m_goPurchased.SetActive(false);
                m_goEquipped.SetActive(false);
                m_goEmpty.SetActive(false);
                if (m_goButton != null)
                {
                    m_goButton.isEnabled = true;
                }
                break;
            // Level-up and level-max statuses share one display; only the equip pair adds the
            // equipped overlay on top of the purchased one.
            case Const.InvenSkillStatus.LevelUpAndUnequip:
            case Const.InvenSkillStatus.LevelMaxAndUnequip:
                m_goLocked.SetActive(false);
                m_goNoPurchased.SetActive(false);
                m_goPurchased.SetActive(true);
                m_goEquipped.SetActive(false);
                m_goEmpty.SetActive(false);
                if (m_goButton != null)
                {
                    m_goButton.isEnabled = true;
                }
                break;
            case Const.InvenSkillStatus.LevelUpAndEquip:
            case Const.InvenSkillStatus.LevelMaxAndEquip:
                m_goLocked.SetActive(false);
				m_goNoPurchased.SetActive(false);
				m_goPurchased.SetActive(true);
				m_goEquipped.SetActive(true);
				m_goEmpty.SetActive(false);
                if (m_goButton != null)
                {
                    m_goButton.isEnabled = true;
                }
                break;
            // Empty is the only status that disables the button.
            case Const.InvenSkillStatus.Empty:
                m_goLocked.SetActive(false);
                m_goNoPurchased.SetActive(false);
                m_goPurchased.SetActive(false);
                m_goEquipped.SetActive(false);
                m_goEmpty.SetActive(true);
				if (m_goButton != null)
				{
					m_goButton.isEnabled = false;
				}
                break;
            // An unknown status logs an error and leaves the overlays and button as they were.
            default:
                Debug.LogError("[InvenSkill] Invalid InvenSkillStatus : " + status);
                break;
        }
    }

    public void OnClicked()
    {
        // Empty slots without data ignore clicks.
        if (m_csv == null)
        {
            return;
        }

        // The stored integer skill type is cast to Const.SkillType before it reaches the parent.
        m_parent.OnClickedInvenSkill((Const.SkillType)m_csv.skillType);
    }

    public void SetSelect(bool select)
    {
        // Empty and equipped slots never show the selection frame, whatever select is; this
        // depends on SetStatus having run first.
        if ((m_goEmpty.activeSelf == true) || (m_goEquipped.activeSelf == true))
        {
            m_goSelected.SetActive(false);
            return;
        }

        m_goSelected.SetActive(select);
    }
}
