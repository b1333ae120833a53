using UnityEngine;

//------------------------------------------------------------------------------
// SkillLevel : a skill's level, or the max mark at its last level
//------------------------------------------------------------------------------
public class SkillLevel : MonoBehaviour
{
	public UILabel m_goLevel;
	public GameObject m_goLevelMax;

	public void InitSkillLevel(int level, int levelMax)
	{
		m_goLevel.gameObject.SetActive(level != levelMax);
		m_goLevelMax.SetActive(level == levelMax);
		m_goLevel.SetParam(level);
	}
}
