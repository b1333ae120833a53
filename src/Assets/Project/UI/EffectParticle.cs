/*
 * Gives an effect a RenderQueueModifier aimed at goInitTarget, so its particles sort against that
 * widget, and starts or stops every particle system below it.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// EffectParticle : an effect's particle systems, drawn in front of the widgets of goInitTarget
//------------------------------------------------------------------------------
public class EffectParticle : MonoBehaviour
{
    public GameObject goInitTarget;

    public void InitRenderQ()
    {
        RenderQueueModifier modifier = GetComponent<RenderQueueModifier>();
        if (modifier == null)
        {
            // The component is added only once; later calls just retarget it.
            modifier = gameObject.AddComponent<RenderQueueModifier>();
        }
        modifier.target = goInitTarget;
    }

    public void Play()
    {
        // The true argument also reaches systems on inactive children.
        foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
        {
            particle.Play();
        }
    }

    public void Stop()
    {
        foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
        {
            particle.Stop();
        }
    }
}
