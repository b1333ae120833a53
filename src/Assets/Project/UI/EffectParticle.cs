using UnityEngine;

public class EffectParticle : MonoBehaviour
{
    public GameObject goInitTarget;

    public void InitRenderQ()
    {
        throw new System.NotImplementedException();
    }

    public void Play()
    {
        throw new System.NotImplementedException();
    }

    public void Stop()
    {
        throw new System.NotImplementedException();
    }
}
