// Stand-in for NGUI 3.5's tweens (UITweener and its subclasses TweenAlpha, TweenPosition, TweenScale, TweenTransform), written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

// Runs while enabled on an active object: waits delay, then moves its factor between 0 and 1 over duration and
// applies the curve's value to what the subclass drives.
public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    public float delay;
    public float duration = 1f;
    public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;

    float mFactor;
    bool mForward = true;
    // Whether the delay has been started since the tween was last started, and when it ends.
    bool mStarted;
    float mStartTime;

    public void Play()
    {
        Play(true);
    }

    public void Play(bool forward)
    {
        mForward = forward;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    // Back to the start of the current direction, with the delay to wait again.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mForward ? 0f : 1f;
        Sample(mFactor, false);
    }

    void OnDisable()
    {
        mStarted = false;
    }

    void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        float now = ignoreTimeScale ? RealTime.time : Time.time;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = now + delay;
        }
        if (now + 1e-4f < mStartTime) return;

        float end = mForward ? 1f : 0f;
        if (duration <= 0f) mFactor = end;
        else mFactor += (mForward ? delta : -delta) / duration;

        if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = Mathf.Clamp01(2f - mFactor);
                mForward = false;
            }
            else if (mFactor < 0f)
            {
                mFactor = Mathf.Clamp01(-mFactor);
                mForward = true;
            }
        }
        else if (mForward ? mFactor >= 1f - 1e-4f : mFactor <= 1e-4f)
        {
            // A Once tween at its end: show the end, stop, then tell the listeners (which may play it again).
            mFactor = end;
            Sample(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
            return;
        }
        Sample(mFactor, false);
    }

    void Sample(float factor, bool isFinished)
    {
        float value = animationCurve != null ? animationCurve.Evaluate(factor) : factor;
        OnUpdate(value, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

// Drives the alpha of the UIWidget, else the UIPanel, on the same object.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIWidget mWidget;
    UIPanel mPanel;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        float alpha = Mathf.Lerp(from, to, factor);
        if (mWidget == null && mPanel == null)
        {
            mWidget = GetComponent<UIWidget>();
            if (mWidget == null) mPanel = GetComponent<UIPanel>();
        }
        if (mWidget != null) mWidget.alpha = alpha;
        else if (mPanel != null) mPanel.alpha = alpha;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }
}

// Moves between two transforms' poses; without a from, it starts from the pose the object had when first tweened.
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    bool mHasStartPose;
    Vector3 mStartPosition;
    Quaternion mStartRotation;
    Vector3 mStartScale;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (to == null) return;
        if (!mHasStartPose)
        {
            mHasStartPose = true;
            mStartPosition = transform.position;
            mStartRotation = transform.rotation;
            mStartScale = transform.localScale;
        }
        Vector3 position = from != null ? from.position : mStartPosition;
        Quaternion rotation = from != null ? from.rotation : mStartRotation;
        Vector3 scale = from != null ? from.localScale : mStartScale;
        transform.position = position * (1f - factor) + to.position * factor;
        transform.rotation = Quaternion.Slerp(rotation, to.rotation, factor);
        transform.localScale = scale * (1f - factor) + to.localScale * factor;
    }
}
