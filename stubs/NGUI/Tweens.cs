// Stand-in for NGUI's tweens: they run on real time, so a fade goes on while the time scale is 0; at
// their end they set the final value, disable themselves and run onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private float _duration;
    private float _start;

    /// <summary>
    /// Reuses the object's tween of that type, or adds one, and starts it over.
    /// </summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener, new()
    {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween._duration = duration;
        tween._start = Time.realtimeSinceStartup;
        tween.enabled = true;
        return tween;
    }

    private void Update()
    {
        float factor = _duration > 0 ? Math.Min(1, (Time.realtimeSinceStartup - _start) / _duration) : 1;
        Apply(factor);
        if (factor < 1)
            return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    protected abstract void Apply(float factor);
}

/// <summary>
/// Fades the object's UIPanel.
/// </summary>
public class TweenAlpha : UITweener
{
    public float from;
    public float to;

    protected override void Apply(float factor)
    {
        GetComponent<UIPanel>().alpha = from + (to - from) * factor;
    }
}

/// <summary>
/// Turns the object's widget to a colour.
/// </summary>
public class TweenColor : UITweener
{
    private Color _from;
    private Color _to;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tween = Begin<TweenColor>(go, duration);
        tween._from = go.GetComponent<UIWidget>().color;
        tween._to = color;
        return tween;
    }

    protected override void Apply(float factor)
    {
        GetComponent<UIWidget>().color = Color.Lerp(_from, _to, factor);
    }
}
