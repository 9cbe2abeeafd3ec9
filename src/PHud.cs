/*
 * Keeps the in-game HUD labels in step with the score and round state. Damage and score labels
 * refresh through ScoreManager change events subscribed in Start, plus one direct call so they are
 * right before the first event. The timer label is rewritten every frame. The game mode label and
 * the fly-cam slider change only when other code calls their public methods.
 */
using System;
using UnityEngine;

public class PHud : GuiALRORIO<PHud>
{
    [SerializeField]
    private UILabel _damagesLabel;
    [SerializeField]
    private UILabel _scoreLabel;
    [SerializeField]
    private UILabel _thisParkLabel;
    [SerializeField]
    private UILabel _timerLabel;
    [SerializeField]
    private UILabel _gameModeLabel;
    [SerializeField]
    private UISlider _flyCamTimeSlider;

    private void Start()
    {
        AlrorioSingleton<ScoreManager>.I.OnDamagesChange += UpdateDamagesLabel;
        AlrorioSingleton<ScoreManager>.I.OnScoreChange += UpdateScoreLabel;
        UpdateDamagesLabel();
        UpdateScoreLabel();
    }

    public void UpdateGameModeLabel()
    {
        // Any game mode other than the two handled here throws, so a new mode needs its own case.
        switch (AlrorioSingleton<GameManager>.I.GameMode)
        {
            case GameModes.TimeTrial:
                _gameModeLabel.text = "Time Trial";
                break;
            case GameModes.FreeRoam:
                _gameModeLabel.text = "Free Roam";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void UpdateFlyCamSlider()
    {
        // Slider value is FlyCamTime as a fraction of Player.MAX_FLY_CAM_TIME; half the maximum
        // shows as 0.5.
        _flyCamTimeSlider.value = AlrorioSingleton<Player>.I.FlyCamTime / Player.MAX_FLY_CAM_TIME;
    }

    private void Update()
    {
        // RoundTime is scaled by 0.001 and shown to one decimal, so 12345 shows as 12.3.
        _timerLabel.text = (AlrorioSingleton<GameManager>.I.RoundTime*0.001f).ToString("0.0");
    }

    public void UpdateDamagesLabel()
    {
        _damagesLabel.text = "$" + AlrorioSingleton<ScoreManager>.I.Damages.ToString("0.00");
        // This-park value is 1000 minus damages, floored at zero: damages of 250 show 750.00, and
        // damages of 1200 show 0.00.
        _thisParkLabel.text = (1000 - AlrorioSingleton<ScoreManager>.I.Damages > 0 ? 1000 - AlrorioSingleton<ScoreManager>.I.Damages : 0).ToString("0.00");
    }

    public void UpdateScoreLabel()
    {
        _scoreLabel.text = AlrorioSingleton<ScoreManager>.I.Cnt.ToString("0.00");

    }

    public void UpdateFlyCamSliderColor(Color color)
    {
        _flyCamTimeSlider.foreground.GetComponent<UIWidget>().color = color;
    }

}
