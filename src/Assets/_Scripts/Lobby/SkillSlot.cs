using UnityEngine;

public class SkillSlot : MonoBehaviour
{
    public Const.SkillSlotStatus status
    {
        get { throw new System.NotImplementedException(); }
    }

    public void Init(Const.SkillSlotStatus status, CSVSkillInfo csv, int unlockLevel, int index, PageSkill parent = null)
    {
        throw new System.NotImplementedException();
    }
}
