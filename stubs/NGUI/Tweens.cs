// Stand-in for the NGUI interface library's tweens (UITweener, TweenPosition, TweenScale,
// TweenAlpha): from/to over duration seconds of unscaled time, after PlayForward.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float factor;
    bool playing;

    public void ResetToBeginning()
    {
        factor = 0;
        Sample(0);
    }

    public void PlayForward()
    {
        playing = true;
        enabled = true;
    }

    void Update()
    {
        if (!playing) return;
        factor = duration > 0 ? Mathf.Clamp(factor + Time.unscaledDeltaTime / duration, 0, 1) : 1;
        Sample(factor);
        if (factor >= 1) playing = false;
    }

    /// <summary>
    /// Subclasses here sample in a straight line, while NGUI's tweens first pass the factor through
    /// their animationCurve and easing method.
    /// </summary>
    protected abstract void Sample(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void Sample(float factor) { transform.localPosition = from + (to - from) * factor; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void Sample(float factor) { transform.localScale = from + (to - from) * factor; }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void Sample(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.alpha = from + (to - from) * factor;
    }
}
