using UnityEngine;

public class StageInfo : MonoBehaviour
{
    public int stageNum
    {
        get { throw new System.NotImplementedException(); }
    }

    public void SetStageInfo(int stageNum)
    {
        throw new System.NotImplementedException();
    }

    public void SetStageStatus(Const.StageInfoStatus status)
    {
        throw new System.NotImplementedException();
    }
}
