/*
 * Volume and quality sliders for the settings panel; every change applies at once and is saved to
 * PlayerPrefs. Start registers the handlers, restores the saved values with a default of 1, the
 * top of each slider, and calls both handlers once. That call makes the engine settings and labels
 * match even if setting a value raised no event. The panel also toggles fullscreen and shows or
 * hides the highscore button.
 */
using UnityEngine;

public class PSettings : GuiALRORIO<PSettings>
{
    [SerializeField]
    private UILabel _qualityLabel;

    [SerializeField]
    private UISlider _qualitySlider;

    [SerializeField]
    private UILabel _qualitySliderLabel;

    [SerializeField]
    private UILabel _volumeLabel;

    [SerializeField]
    private UISlider _volumeSlider;

    [SerializeField]
    private UILabel _volumeSliderLabel;

    [SerializeField]
    private UIWidget _highscoreButton;

    private bool _showHighscoreLabel;

    private void Start()
    {
        _volumeSlider.onChange.Add(new EventDelegate(OnVolumeSliderChange));
        _qualitySlider.onChange.Add(new EventDelegate(OnQualitySliderChange));

        _volumeSlider.value = PlayerPrefs.GetFloat("Volume", 1);
        _qualitySlider.value = PlayerPrefs.GetFloat("Quality", 1);

        OnVolumeSliderChange();
        OnQualitySliderChange();

    }

    public bool ShowHighscoreLabel
    {
        get { return _showHighscoreLabel; }
        set
        {
            _showHighscoreLabel = value;
            _highscoreButton.gameObject.SetActive(_showHighscoreLabel);
        }
    }

    private void ToggleFullscreen()
    {
        if (Screen.fullScreen)
        {
            // Leaving fullscreen always drops to a 960x600 window; entering fullscreen uses the
            // monitor's current resolution and refresh rate.
            Screen.SetResolution(960, 600, false);
        }
        else
        {
            Resolution res = Screen.currentResolution;
            Screen.SetResolution(res.width, res.height, true, res.refreshRate);
        }

        // After either change PBlack, when present, is told to update its preloader stretch.
        if (AlrorioSingleton<PBlack>.I != null)
        {
            AlrorioSingleton<PBlack>.I.UpdatePreloaderStretch();
        }
    }

    private void Highscores()
    {
        AlrorioSingleton<GameManager>.I.ShowHighscoreTableScreen();
    }

    private void OnVolumeSliderChange()
    {
        // A volume of 0 shows "Off"; otherwise the 0..1 value shows as a rounded percentage, so
        // 0.456 shows 46.
        _volumeSliderLabel.text = _volumeSlider.value > 0 ? Mathf.RoundToInt(_volumeSlider.value * 100).ToString() : "Off";
        AudioListener.volume = _volumeSlider.value;
        TweenColor.Begin(_volumeLabel.gameObject, 1f, (_volumeSlider.value > 0) ? Color.white : Color.red);
        
        PlayerPrefs.SetFloat("Volume", _volumeSlider.value);
    }

    private void OnQualitySliderChange()
    {
        // The 0..1 slider maps to a quality index: with 6 steps, a value of 0.6 gives round(0.6*5)
        // = 3, which the label shows as 4.
        int level = Mathf.RoundToInt(_qualitySlider.value * (_qualitySlider.numberOfSteps-1));
        _qualitySliderLabel.text = (level + 1).ToString();
        QualitySettings.SetQualityLevel(level);
        TweenColor.Begin(_qualityLabel.gameObject, 1f, Color.Lerp(Color.red, Color.green, _qualitySlider.value));
        
        PlayerPrefs.SetFloat("Quality", _qualitySlider.value);
    }

}
