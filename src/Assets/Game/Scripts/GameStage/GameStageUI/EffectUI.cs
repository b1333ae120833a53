/*
 * Plays a set of open tweens together with particle effects that each start after their own delay.
 * Play resets all particles, stores the start time and opens every tween. Update then compares the
 * elapsed time with each particle's delay, and a particle that starts keeps playing until the next
 * Reset. Reset runs on disable and at each Play. GetPlayingTime returns the longest open-tween
 * duration, or 0 if there are no tweens.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EffectUIParticle
{
    public EffectParticle m_goEffect = null;
    public float m_waitTime = 0.0f;

    private bool m_isPlay = false;

    public bool isPlay { get { return m_isPlay; } }

    public void Reset()
    {
        m_goEffect.Stop();
        m_goEffect.gameObject.SetActive(false);
        m_isPlay = false;
    }
    
    public void CheckAndPlay(float waitTime)
    {
        // The comparison is strict. At Play the elapsed time is 0, so even a particle with a 0
        // delay waits until a later frame, when Time.time has moved on.
        if (waitTime > m_waitTime)
        {
            m_isPlay = true;
            m_goEffect.gameObject.SetActive(true);
            m_goEffect.Play();
        }
    }
}

public class EffectUI : MonoBehaviour
{
    public TweenController[] m_goTween;
    public EffectUIParticle[] m_goEffect;

    private float m_playTime = 0.0f;

    void OnDisable()
    {
        Reset();
    }

    void Reset()
    {
        m_playTime      = 0.0f;

        for (int i=0; i<m_goEffect.Length; ++i)
        {
            m_goEffect[i].Reset();
        }
    }


	public void Play ()
	{
        Reset();

        m_playTime = Time.time;

        for (int i = 0; i < m_goTween.Length; ++i)
        {
            m_goTween[i].PlayTweenOpenAnim();
        }

        CheckAndPlayEffect();
	}

    void Update()
    {
        CheckAndPlayEffect();
    }

    void CheckAndPlayEffect()
    {
        // m_playTime stays 0 until Play sets it, so no particle starts before the first Play or
        // after a Reset.
        if (m_playTime > 0.0f)
        {
            float waitTime = Time.time - m_playTime;

            for (int i = 0; i < m_goEffect.Length; ++i)
            {
                if (!m_goEffect[i].isPlay)
                {
                    m_goEffect[i].CheckAndPlay(waitTime);
                }
            }
        }
    }

    public float GetPlayingTime()
    {
        float maxTime = 0.0f;

        for (int i = 0; i < m_goTween.Length; ++i)
        {
            float tweenTime = m_goTween[i].GetPlayingTimeOpenAnim();
            maxTime = Mathf.Max(maxTime, tweenTime);
        }

        return maxTime;
    }
}
