/*
 * Gives access to colour tables set in the Inspector through the static Inst, which finds the
 * GameObject named ColorManager once and caches it.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// ColorManager : the game's colour tables, found by name
//------------------------------------------------------------------------------
public class ColorManager : MonoBehaviour
{
    private static ColorManager m_inst = null;

    public ChallengeIconColor m_challengeIconColor;

    public static ColorManager Inst
    {
        get
        {
            if (m_inst == null)
            {
                GameObject go = GameObject.Find("ColorManager");
                m_inst = go.GetComponent<ColorManager>();
            }
            return m_inst;
        }
    }

    public Color GetSkillChallengeColor(Const.ChallengeColor color)
    {
        // Indexes bg by the enum's value, so bg needs at least five entries, one for each colour
        // before Max.
        return m_challengeIconColor.bg[(int)color];
    }
}
