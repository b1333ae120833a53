using UnityEngine;

//------------------------------------------------------------------------------
// TweenAnimList : the tweens of an open or close animation, played together
//------------------------------------------------------------------------------
public class TweenAnimList : MonoBehaviour
{
    public UITweener[] tweenList;
    public bool play = false;

    // back to the beginning, still
    public void Reset()
    {
        for (int i = 0; i < tweenList.Length; ++i)
        {
            tweenList[i].ResetToBeginning();
            tweenList[i].enabled = false;
        }
    }

    public void Play()
    {
        for (int i = 0; i < tweenList.Length; ++i)
        {
            tweenList[i].PlayForward();
        }
    }

    // the time until the last tween ends
    public float GetPlayingTime()
    {
        float time = 0.0f;
        for (int i = 0; i < tweenList.Length; ++i)
        {
            time = Mathf.Max(time, tweenList[i].delay + tweenList[i].duration);
        }
        return time;
    }
}
