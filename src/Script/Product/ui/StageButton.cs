/*
 * Draws one stage number button. SetStageNum stores the number and shows it, and the two colour
 * setters mark the button as selected or not. A tap goes through StageInfo.PlayStage, which opens
 * the heart charge popup instead of the game when no hearts are left.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// StageButton : a stage of the dev stage list; a tap plays it
//------------------------------------------------------------------------------
public class StageButton : MonoBehaviour {
    public UILabel m_goStageNum;
    public UISprite m_goBg;
    public Color m_selectedColor = Color.yellow;
    public Color m_defaultColor = Color.white;

    int m_stageNum;

    public void SetStageNum(int stageNum) {
        m_stageNum = stageNum;
        m_goStageNum.SetParam(stageNum);
    }

    public void SetSelectedColor() {
        m_goBg.color = m_selectedColor;
    }

    public void SetDefaultColor() {
        m_goBg.color = m_defaultColor;
    }

    public void OnClicked() {
        StageInfo.PlayStage(m_stageNum);
    }
}
