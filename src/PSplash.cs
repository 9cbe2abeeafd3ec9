/*
 * Loading splash that polls how much of the assets scene has streamed and shows it on the progress
 * bar. From 20 percent on it also shows it as a percentage label. At 100 percent it loads that
 * scene additively and stops polling. When GameManager reports all assets loaded, vehicles are
 * loaded from the _Assets object and the menu is shown. Polling is off from the start if _Assets
 * already exists.
 */
using UnityEngine;

public class PSplash : GuiALRORIO<PSplash>
{
    public UILabel Label;
    public UISlider ProgressBar;
    private const string SCENE_NAME = "AssetsScene";
    private const string ASSETS_NAME = "_Assets";
    private float _percentage;

    public void Start()
    {
        Label.text = "Loading";
        AlrorioSingleton<GameManager>.I.AllAssetsLoaded += () =>
        {
            AlrorioSingleton<VehicleSorter>.I.LoadVehicles(GameObject.Find(ASSETS_NAME));
            AlrorioSingleton<GameManager>.I.ShowMenuScreen();
        };
        if (GameObject.Find(ASSETS_NAME) != null)
            enabled = false;
    }

    public void Update()
    {
        DownloadGame();
        // Below 20 percent the label keeps its "Loading" text.
        if (_percentage >= 20)
            Label.text = _perc + "%";
    }

    private void DownloadGame()
    {
        _percentage = Application.GetStreamProgressForLevel(SCENE_NAME)*100;
        _perc = Mathf.RoundToInt(_percentage);
        ProgressBar.value = Application.GetStreamProgressForLevel(SCENE_NAME);
        if (_percentage >= 100)
        {
            Application.LoadLevelAdditive(SCENE_NAME);
            enabled = false;
        }
    }

    private float _perc;
}
