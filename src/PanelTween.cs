/*
 * Fades a UI panel's alpha with a TweenAlpha and keeps the panel component enabled only while its
 * alpha is above zero. Each fade first disables this component's previous tween so that it stops
 * adjusting alpha, then starts from the current alpha. When the tween finishes, CheckEnablePanel
 * runs and disables the panel at alpha 0. The component survives scene loads and fetches its panel
 * again after each load. Static helpers fade several panels at once at the default 0.3 s.
 */
using UnityEngine;

public class PanelTween : Alrorio
{
    private const float TRANSITION_SPEED = 0.3f;
    private UIPanel _panel;

    private TweenAlpha _ta;

    public bool IsVisible
    {
        // Any alpha above zero counts as visible, including partway through a fade.
        get { return _panel.alpha > 0; }
    }

    private float Alpha
    {
        get { return _panel.alpha; }
        set { _panel.alpha = value; }
    }

    protected override void Awake()
    {
        base.Awake();

        DontDestroyOnLoad(this);

        _panel = GetComponent<UIPanel>();
        // Starting at alpha 0 also disables the panel until SetAlpha or a fade raises it.
        SetAlpha(0);
    }

    private void CheckEnablePanel()
    {
        _panel.enabled = Alpha > 0;
    }

    private void OnLevelWasLoaded()
    {
        _panel = GetComponent<UIPanel>();
        Debug.Log(name);
    }

    public void SetAlpha(float alpha)
    {
        StopIfRunning();
        _panel.alpha = alpha;
        CheckEnablePanel();
    }


    public void FadePanelToAlpha(float targetAlpha, float time = TRANSITION_SPEED)
    {
        StopIfRunning();
        _ta = UITweener.Begin<TweenAlpha>(gameObject, time);
        _ta.from = Alpha;
        _ta.to = targetAlpha;
        // Set rather than Add keeps a single finish handler on the tween instead of piling up one
        // per fade.
        EventDelegate.Set(_ta.onFinished, CheckEnablePanel);
    }

    public void FadePanelIn(float time = TRANSITION_SPEED)
    {
        StopIfRunning();
        _ta = UITweener.Begin<TweenAlpha>(gameObject, time);
        _ta.from = Alpha;
        _ta.to = 1;
        EventDelegate.Set(_ta.onFinished, CheckEnablePanel);
    }

    public void FadePanelOut(float time = TRANSITION_SPEED)
    {
        StopIfRunning();
        _ta = UITweener.Begin<TweenAlpha>(gameObject, time);
        _ta.from = Alpha;
        _ta.to = 0;
        EventDelegate.Set(_ta.onFinished, CheckEnablePanel);
    }

    public void FadePanelOutIn()
    {
        // Snaps to invisible first, so the fade in always starts from 0 even when the panel was
        // already showing.
        SetAlpha(0);
        FadePanelIn(TRANSITION_SPEED);
    }

    private void StopIfRunning()
    {
        if (_ta != null) _ta.enabled = false;
    }

    public static void FadeManyIn(params PanelTween[] pts)
    {
        foreach (PanelTween t in pts)
        {
            t.FadePanelIn(TRANSITION_SPEED);
        }
    }

    public static void FadeManyOut(params PanelTween[] pts)
    {
        foreach (PanelTween t in pts)
        {
            t.FadePanelOut(TRANSITION_SPEED);
        }
    }
}
