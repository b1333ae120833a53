using UnityEngine;

public class SkillInfoIcon : MonoBehaviour
{
    public void Init(Const.InvenSkillStatus status, CSVSkillInfo csv)
    {
        throw new System.NotImplementedException();
    }
}
