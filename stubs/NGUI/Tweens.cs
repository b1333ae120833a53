// Stand-in for NGUI: tweens and SpringPanel, moving things over game time and saying when they finish.
// A tween that nothing plays stays still: tweens start disabled, and playing one enables it.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each tween plays once with a straight-line factor. NGUI's tweener also has loop and ping-pong
/// styles, an easing curve and UITweener.current, and this stub has none of them.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime;
    float mDuration;
    float mAmountPerDelta = 1000f;
    float mFactor;

    protected UITweener() { enabled = false; }

    public float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
            }
            return mAmountPerDelta;
        }
    }

    void Start() { Update(); }

    void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? RealTime.time : Time.time;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;

        mFactor += amountPerDelta * delta;
        if (duration == 0f || mFactor > 1f || mFactor < 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            OnUpdate(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else OnUpdate(mFactor, false);
    }

    public void PlayForward()
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        enabled = true;
        Update();
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        OnUpdate(mFactor, false);
    }


    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>
    /// NGUI's Begin clears onFinished. This stub keeps any handlers the component already held, so
    /// they run again when this tween finishes.
    /// </summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished) { transform.localPosition = from * (1f - factor) + to * factor; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }
    protected override void OnUpdate(float factor, bool isFinished) { value = Quaternion.Euler(Vector3.LerpUnclamped(from, to, factor)); }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            UIPanel p = GetComponent<UIPanel>();
            return p != null ? p.alpha : 1f;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) { w.alpha = value; return; }
            UIPanel p = GetComponent<UIPanel>();
            if (p != null) p.alpha = value;
        }
    }
    protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}

/// Moves a panel to a target position with a spring; says when it arrives.
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    void Update()
    {
        float delta = RealTime.deltaTime;
        Vector3 before = transform.localPosition;
        Vector3 after = before + (target - before) * SpringLerp(strength, delta);
        if ((target - after).sqrMagnitude < 0.01f)
        {
            after = target;
            enabled = false;
        }
        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector3 moved = after - before;
            panel.clipOffset = panel.clipOffset - new Vector2(moved.x, moved.y);
        }
        // NGUI's SpringPanel sets SpringPanel.current around this call and updates a scroll view's
        // scrollbars after each move. This stub does neither.
        if (!enabled) onFinished?.Invoke();
    }

    /// NGUI's spring: each millisecond covers strength/1000 of the way left.
    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float step = Mathf.Clamp01(0.001f * strength);
        return 1f - (float)Math.Pow(1f - step, ms);
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        return Begin(go, pos, strength, null);
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength, OnFinished finished)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = finished;
        sp.enabled = true;
        return sp;
    }
}
