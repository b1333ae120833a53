using UnityEngine;

public class TweenAnimList : MonoBehaviour
{
    public bool play = false;

    public void Reset()
    {
        throw new System.NotImplementedException();
    }

    public void Play()
    {
        throw new System.NotImplementedException();
    }

    public float GetPlayingTime()
    {
        throw new System.NotImplementedException();
    }
}
