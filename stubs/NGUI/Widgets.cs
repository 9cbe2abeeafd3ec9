// Stand-in for the NGUI widget library (global namespace, as NGUI is): widgets, panels, sliders, the
// text input and event delegates. Nothing is drawn; the values are kept for the game and the host.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1;
}

public class UIStretch : MonoBehaviour
{
    public Vector2 relativeSize = new Vector2(1, 1);
}

public class UISlider : MonoBehaviour
{
    private float _value;
    public int numberOfSteps;
    public Transform foreground;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>
    /// Kept in 0..1 and snapped to the steps when there are more than one; a change runs onChange.
    /// </summary>
    public float value
    {
        get { return _value; }
        set
        {
            float v = Math.Clamp(value, 0, 1);
            if (numberOfSteps > 1)
                v = MathF.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
            if (v == _value)
                return;
            _value = v;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UIInput : MonoBehaviour
{
    private string _value = "";
    public string defaultText;
    public Color activeTextColor = Color.white;
    public bool isSelected;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    public string value
    {
        get { return _value; }
        set
        {
            if (value == _value)
                return;
            _value = value;
            EventDelegate.Execute(onChange);
        }
    }
}

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _callback;

    public EventDelegate(Callback call)
    {
        _callback = call;
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    internal static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray())
            d._callback();
    }
}

/// <summary>
/// The host says which object is under the pointer.
/// </summary>
public static class UICamera
{
    public static GameObject hoveredObject;

    public static bool IsHighlighted(GameObject go)
    {
        return hoveredObject == go;
    }
}
