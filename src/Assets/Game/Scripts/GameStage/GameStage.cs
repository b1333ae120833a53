using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// GameStage : a game of a stage or of the challenge, created by StageManager from its prefab
//------------------------------------------------------------------------------
public class GameStage : MonoBehaviour
{
    public static float DragAngleFixedTime = 0.5f;
    public static float DragAngleMin = 0.5f;
    public static float DragAngleMax = 2f;

    public GameObject effectDepth;
    public GameObject m_effectDepthTop;

    public bool challengeUseSaveTurn = false;

    public static GameStage Inst
    {
        get { return StageManager.Inst.gameStage; }
    }

    public List<Vector2> force { get { throw new System.NotImplementedException(); } }
    public CSVSkillInfo csvSkillInfo { get { throw new System.NotImplementedException(); } }
    public BlockList BlockList { get { throw new System.NotImplementedException(); } }

    public void LoadStage(int stageNum) { throw new System.NotImplementedException(); }
    public void Press(bool press, Vector2 pos) { throw new System.NotImplementedException(); }
    public void Drag(Vector2 pos) { throw new System.NotImplementedException(); }
    public bool CanUseSkill(int index) { throw new System.NotImplementedException(); }
    public void UseSkill(int index, int key) { throw new System.NotImplementedException(); }
}
