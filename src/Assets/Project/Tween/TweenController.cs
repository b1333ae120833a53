/*
 * Drives a pair of open and close tween lists on one object. Both lists are reset when the object
 * wakes, and each play call resets its list before playing. LateUpdate turns each list's play flag
 * into a single play call. A missing list is skipped and reports zero playing time.
 */
using UnityEngine;

public class TweenController : MonoBehaviour {

    public TweenAnimList tweenOpenAnim;
    public TweenAnimList tweenCloseAnim;

    void Awake()
    {
        if (tweenOpenAnim != null)
            tweenOpenAnim.Reset();

        if (tweenCloseAnim != null)
            tweenCloseAnim.Reset();
    }

    public void Reset()
    {
        if (tweenOpenAnim != null)
            tweenOpenAnim.Reset();

        if (tweenCloseAnim != null)
            tweenCloseAnim.Reset();
    }

    public void PlayTweenOpenAnim()
    {
        if (tweenOpenAnim != null)
        {
            tweenOpenAnim.Reset();
            tweenOpenAnim.Play();
        }
    }

    public void PlayTweenCloseAnim()
    {
        if (tweenCloseAnim != null)
        {
            tweenCloseAnim.Reset();
            tweenCloseAnim.Play();
        }
    }

    public float GetPlayingTimeOpenAnim()
    {
        if (tweenOpenAnim != null)
            return tweenOpenAnim.GetPlayingTime();

        return 0.0f;
    }

    public float GetPlayingTimeCloseAnim()
    {
        if (tweenCloseAnim != null)
            return tweenCloseAnim.GetPlayingTime();

        return 0.0f;
    }

    void LateUpdate()
    {
        // The play flag works as a one-shot trigger. It is cleared after playing, so the list
        // plays once each time the flag is set rather than restarting every frame.
        if (tweenOpenAnim != null && tweenOpenAnim.play)
        {
            PlayTweenOpenAnim();
            tweenOpenAnim.play = false;
        }

        if (tweenCloseAnim != null && tweenCloseAnim.play)
        {
            PlayTweenCloseAnim();
            tweenCloseAnim.play = false;
        }
    }
}
