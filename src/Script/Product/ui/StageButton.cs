using UnityEngine;

public class StageButton : MonoBehaviour
{
    public void SetStageNum(int stageNum)
    {
        throw new System.NotImplementedException();
    }

    public void SetSelectedColor()
    {
        throw new System.NotImplementedException();
    }

    public void SetDefaultColor()
    {
        throw new System.NotImplementedException();
    }
}
