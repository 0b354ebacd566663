// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenAlpha, TweenColor): they run over frames of game
// time, as NGUI's do, and run onFinished when a one-way tween reaches its end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime;
    float mDirection = 1f;
    float mFactor;

    float amountPerDelta { get { return duration > 0f ? mDirection / duration : 1000f * mDirection; } }

    void Start() { Update(); }

    void Update()
    {
        // Tweens here always step by Time.deltaTime; NGUI's UITweener has an ignoreTimeScale
        // switch, on by default, that makes its tweens step by unscaled time so they keep running
        // while the game is paused.
        float delta = Time.deltaTime;
        if (!mStarted) { delta = 0f; mStarted = true; mStartTime = Time.time + delay; }
        if (Time.time < mStartTime) return;
        mFactor += amountPerDelta * delta;
        if (style == Style.Loop) { if (mFactor > 1f) mFactor -= Mathf.Max(1f, (int)mFactor); }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 1f - (mFactor - 1f); mDirection = -mDirection; }
            else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
        }
        bool done = style == Style.Once && (duration == 0f || mFactor >= 1f && mDirection > 0 || mFactor <= 0f && mDirection < 0);
        mFactor = Mathf.Clamp01(mFactor);
        OnUpdate(animationCurve.Evaluate(mFactor));
        if (done)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        if (!enabled) { enabled = true; mStarted = false; }
        Update();
    }

    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0 ? 1f : 0f;
        OnUpdate(animationCurve.Evaluate(mFactor));
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    protected override void OnUpdate(float f) { transform.localPosition = from * (1f - f) + to * f; }
}

/// <summary>Tweens the alpha of the widget on its object.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    public float value { get; private set; } = 1f;
    protected override void OnUpdate(float f)
    {
        value = from * (1f - f) + to * f;
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) { Color c = w.color; c.a = value; w.color = c; }
    }
}

/// <summary>Tweens the colour of the widget on its object.</summary>
public class TweenColor : UITweener
{
    public Color from = new Color(1f, 1f, 1f, 1f);
    public Color to = new Color(1f, 1f, 1f, 1f);
    public Color value { get; private set; }
    protected override void OnUpdate(float f)
    {
        value = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f, from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = value;
    }
}
