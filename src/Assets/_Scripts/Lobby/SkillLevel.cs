using UnityEngine;

public class SkillLevel : MonoBehaviour
{
    public void InitSkillLevel(int level, int levelMax)
    {
        throw new System.NotImplementedException();
    }
}
