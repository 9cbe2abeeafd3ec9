/*
 * Drives the screen flow and the round rules. Screen methods swap which panels are faded in
 * through GuiManager and toggle gameplay components. ShowRoundStartScreen resets the player, the
 * score and RoundTime, then starts a countdown coroutine that calls ShowRoundScreen, which enables
 * Player, ParkingChecker, power-ups and GameLoop. GameLoop changes RoundTime every frame and calls
 * ShowPostRoundScreen when a Time Trial runs out, which disables those components again. OnCollide
 * and OnPark turn collisions and parking into ScoreManager damage, points and extra time.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameManager : AlrorioSingleton<GameManager> {
    #region Constants

    /// <summary>
    /// Round length and per-park bonus are in milliseconds to match RoundTime: 60 s at the start
    /// and 25 s added per park.
    /// </summary>
    private const float ROUND_TIME = 60 * 1000;
    private const float PARK_TIME_BONUS = 25 * 1000;

    /// <summary>
    /// Single-bit masks for layers 8 to 14, which can be OR-ed together for physics queries.
    /// </summary>
    public const int LM_NGUI = 1 << 8;
    public const int LM_MAP_FLOOR = 1 << 9;
    public const int LM_PLAYER = 1 << 10;
    public const int LM_VEHICLES = 1 << 11;
    public const int LM_MAP_OBSTACLE = 1 << 12;
    public const int LM_POWER_UP = 1 << 13;
    public const int LM_TARGET_SPOT = 1 << 14;

    #endregion

    #region Fields

    private BC _bcEndRoundCheck;
    private BC _bcRoundStart;
    private ScoreManager.ScoreHandle _onTimeIncrease;
    /// <summary>
    /// Milliseconds left in Time Trial, or milliseconds elapsed in Free Roam; GameLoop updates it
    /// every frame while a round runs.
    /// </summary>
    public float RoundTime;

    #endregion

    #region Properties

    public ScoreManager.ScoreHandle OnTimeIncrease {
        get { return _onTimeIncrease; }
        set { _onTimeIncrease = value; }
    }

    public GameModes GameMode { get; set; }

    #endregion

    #region Unity Inspector

    [SerializeField]
    private AudioSource _moneySound;
    [SerializeField]
    private AudioSource _guiSound;
    [SerializeField]
    private AudioSource _startSound;
    [SerializeField]
    private AudioSource _bombSound;

    #endregion

    #region SetUp


    private void Start() {
        // Seeds Unity's random generator with the current millisecond, so the seed is one of 1000
        // values.
        UnityEngine.Random.seed = DateTime.Now.Millisecond;
        GA.API.Design.NewEvent("Initializing");
        ShowSplashScreen();

        Application.targetFrameRate = 120;

        AlrorioSingleton<PSettings>.I.ShowHighscoreLabel = false;
    }

    #endregion

    #region Screens

    private void ShowSplashScreen() {
        Debug.Log("ShowSplashScreen");

        AlrorioSingleton<GuiManager>.I.FadeManyIn(PSplash.PT, PBlack.PT, PTitle.PT, PSettings.PT);
        AlrorioSingleton<PBlack>.I.PreloaderSprite.enabled = true;
        AlrorioSingleton<PBlack>.I.PreloaderSprite.collider.enabled = true;
    }

    public void ShowMenuScreen() {
        Debug.Log("ShowMenuScreen");

        AlrorioSingleton<GuiManager>.I.FadeManyIn(PTitle.PT, PMenu.PT, PBlack.PT);
        PSplash.PT.FadePanelOut();
        AlrorioSingleton<PBlack>.I.PreloaderSprite.enabled = true;
        AlrorioSingleton<PBlack>.I.PreloaderSprite.collider.enabled = false;
        AlrorioSingleton<PSettings>.I.ShowHighscoreLabel = true;
    }

    public void ShowGameModeScreen() {
        Debug.Log("ShowGameModeScreen");

        AlrorioSingleton<PBlack>.I.PreloaderSprite.enabled = true;
        AlrorioSingleton<PBlack>.I.PreloaderSprite.collider.enabled = false;

        AlrorioSingleton<GuiManager>.I.FadeAllOut();
        AlrorioSingleton<GuiManager>.I.FadeManyIn(PBlack.PT, PGameModeSelection.PT, PSettings.PT);

    }

    public void ShowTutorialScreen() {
        Debug.Log("ShowTutorialScreen");

        AlrorioSingleton<GuiManager>.I.FadeAllOut();
        AlrorioSingleton<GuiManager>.I.FadeManyIn(PBlack.PT, PSettings.PT, PTutorial.PT);

        AlrorioSingleton<PBlack>.I.PreloaderSprite.enabled = false;
        AlrorioSingleton<PBlack>.I.BlackSprite.enabled = true;
        AlrorioSingleton<PBlack>.I.BlackSprite.color = PBlack.DarkGrey;

        AlrorioSingleton<PTutorial>.I.UpdateTutorialText();

        // The drunk effect runs only in Time Trial, so GameMode must be set before this screen is
        // shown.
        AlrorioSingleton<DrunkEffect>.I.enabled = GameMode == GameModes.TimeTrial;
    }

    public void ShowCarCustomizationScreen() {
        Debug.Log("ShowCarCustomizationScreen");

        AlrorioSingleton<VehicleSorter>.I.SortVehicles();

        AlrorioSingleton<GuiManager>.I.FadeAllOut();
        AlrorioSingleton<GuiManager>.I.FadeManyIn(PCarCustomization.PT, PSettings.PT);
        AlrorioSingleton<PCarCustomization>.I.UpdateGui();

        AlrorioSingleton<ArrowPointer>.I.enabled = false;
        AlrorioSingleton<GameStartCamPosition>.I.enabled = true;
        AlrorioSingleton<CameraManager>.I.CamFreeView.enabled = false;
    }

    public void ShowRoundStartScreen() {
        Debug.Log("ShowRoundStartScreen");

        AlrorioSingleton<GameStartCamPosition>.I.enabled = false;

        AlrorioSingleton<Player>.I.CurrentPlayerVehicle.ThisT.position = new Vector3(1000, 0, 0);
        AlrorioSingleton<Player>.I.Reset();
        AlrorioSingleton<Player>.I.CurrentPlayerVehicle.ThisR.isKinematic = false;
        AlrorioSingleton<Player>.I.SetFlyCamCamera();

        AlrorioSingleton<ScoreManager>.I.Reset();
        // RoundTime restarts at zero. Time Trial then gets its 60000 ms through IncreaseTime so
        // that OnTimeIncrease listeners are notified, while Free Roam counts up from zero.
        RoundTime = 0;
        switch (GameMode) {
            case GameModes.TimeTrial:
                IncreaseTime(ROUND_TIME);
                break;
            case GameModes.FreeRoam:
                break;
            default:
                // Any mode other than the two handled ones throws here, before the HUD is shown or
                // the countdown starts.
                throw new ArgumentOutOfRangeException();
        }

        AlrorioSingleton<GuiManager>.I.FadeAllOut();
        AlrorioSingleton<GuiManager>.I.FadeManyIn(PHud.PT, PSettings.PT, PRoundStart.PT);
        AlrorioSingleton<PHud>.I.UpdateGameModeLabel();
        AlrorioSingleton<PHud>.I.UpdateFlyCamSlider();
        AlrorioSingleton<PHud>.I.UpdateDamagesLabel();
        AlrorioSingleton<PHud>.I.UpdateScoreLabel();
        AlrorioSingleton<PHud>.I.enabled = true;

        AlrorioSingleton<PSettings>.I.ShowHighscoreLabel = false;

        // The countdown runs as the coroutine held in _bcRoundStart, and gameplay starts only when
        // it finishes.
        BCManager.Begin(ref _bcRoundStart, CR_RoundStartTimer(), this, "Round Start");
    }

    public void ShowHighscoreTableScreen() {
        Debug.Log("ShowHighscoreTableScreen");

        AlrorioSingleton<GuiManager>.I.FadeAllOut();
        AlrorioSingleton<GuiManager>.I.FadeManyIn(PBlack.PT, PSettings.PT, PHighscoreTableScreen.PT);

        AlrorioSingleton<PBlack>.I.PreloaderSprite.enabled = false;

        AlrorioSingleton<PHighscoreTableScreen>.I.Refresh();
    }

    #endregion

    #region Round Start

    private IEnumerator CR_RoundStartTimer() {
        _startSound.pitch = 1;
        // Shows 3, 2 and 1 one second apart, each with a beep at normal pitch, so play begins
        // about three seconds after this screen appears.
        for (int i = 3; i > 0; i--) {
            AlrorioSingleton<PRoundStart>.I.SetTime(i);
            _startSound.Play();
            yield return new WaitForSeconds(1);
        }
        // A beep at double pitch marks the start.
        _startSound.pitch = 2;
        _startSound.Play();

        ShowRoundScreen();
    }

    private void ShowRoundScreen() {
        Debug.Log("ShowRoundScreen (HUD)");

        AlrorioSingleton<GuiManager>.I.FadeAllOut();
        AlrorioSingleton<GuiManager>.I.FadeManyIn(PHud.PT, PSettings.PT);

        AlrorioSingleton<Player>.I.enabled = true;
        AlrorioSingleton<PHints>.I.ShowHints = true;
        AlrorioSingleton<PHints>.I.ShowHintGeneral();
        AlrorioSingleton<ParkingChecker>.I.enabled = true;
        AlrorioSingleton<ArrowPointer>.I.enabled = true;
        enabled = true;
        gameObject.layer = 1;

        AlrorioSingleton<PowerUpManager>.I.RunPowerUps = true;
        AlrorioSingleton<GameLoop>.I.enabled = true;
        AlrorioSingleton<CameraManager>.I.CamFreeView.enabled = true;
    }

    public void ShowPostRoundScreen() {
        Debug.Log("ShowPostRoundScreen");

        enabled = false;
        AlrorioSingleton<GameStartPlayerPosition>.I.enabled = false;
        AlrorioSingleton<PHints>.I.ShowHints = false;
        AlrorioSingleton<GuiManager>.I.FadeAllOut();
        AlrorioSingleton<PSettings>.I.ShowHighscoreLabel = true;
        AlrorioSingleton<GuiManager>.I.FadeManyIn(PPostRound.PT, PSettings.PT, PBlack.PT);
        AlrorioSingleton<PBlack>.I.BlackSprite.color = PBlack.DarkGreyTransparent;
        AlrorioSingleton<PPostRound>.I.UpdateStats();
        AlrorioSingleton<PHints>.I.ShowHints = false;
        // Resets the time scale that GameLoop.OnDisable sets to 0 for a pause.
        Time.timeScale = 1;
        AlrorioSingleton<PowerUpManager>.I.RunPowerUps = false;
        AlrorioSingleton<Player>.I.enabled = false;
        AlrorioSingleton<ParkingChecker>.I.enabled = false;

        // Stops the end-round check coroutine only if one is still running.
        if (BCManager.BcIsRunning(_bcEndRoundCheck)) {
            _bcEndRoundCheck.Stop(false);
        }
    }

    #endregion

    #region Events

    public void OnCollide(float magnitude) {
        // Scales the impact magnitude by 60, so a hit of 5 counts as 300.
        magnitude *= 60;

        // With cash-for-crash active, the hit adds to the score instead. Invulnerability alone
        // only blocks the damage, and the collision hint shows in every case.
        if (PuCashForCrash.CashForCrash) {
            AlrorioSingleton<ScoreManager>.I.Cnt += magnitude;
        } else if (!PuInvulnerable.Invulnerable) {
            AlrorioSingleton<ScoreManager>.I.Damages += magnitude;
        }
        
        AlrorioSingleton<PHints>.I.ShowHintCollision();
    }

    public void OnPark() {
        Debug.Log("OnPark");
        GA.API.Design.NewEvent("Parked", AlrorioSingleton<Player>.I.CurrentPlayerVehicle.ThisT.position);

        // Parking pays 1000 minus the accumulated damage, floored at zero: 300 damage earns 700,
        // and 1000 or more earns nothing. Damage is then cleared for the next park.
        AlrorioSingleton<ScoreManager>.I.Cnt += AlrorioSingleton<ScoreManager>.I.Damages < 1000 ? 1000 - AlrorioSingleton<ScoreManager>.I.Damages : 0;
        AlrorioSingleton<ScoreManager>.I.Damages = 0;

        AlrorioSingleton<PHints>.I.ShowHintParked();

        AlrorioSingleton<VehicleSorter>.I.SortVehicles();

        // Each park adds 25 s to RoundTime; in Free Roam this only moves the count-up forward.
        IncreaseTime(PARK_TIME_BONUS);

        _startSound.Play();
        AlrorioSingleton<ScoreManager>.I.ParkTimes++;

        StartCoroutine(CR_FlashScreen());
    }

    private IEnumerator CR_FlashScreen() {
        // Turns the backdrop fully opaque and white for 0.2 s, then fades it out over 0.5 s.
        PBlack.PT.SetAlpha(1);
        AlrorioSingleton<PBlack>.I.BlackSprite.color = Color.white;
        AlrorioSingleton<PBlack>.I.BlackSprite.enabled = true;

        yield return new WaitForSeconds(0.2f);
        PBlack.PT.FadePanelOut(0.5f);
    }

    #endregion

    public void IncreaseTime(float amount) {
        // Adds milliseconds to RoundTime, then calls the OnTimeIncrease delegate if one is set.
        RoundTime += amount;

        if (OnTimeIncrease != null) {
            OnTimeIncrease();
        }
    }

    public void PlayMoneySound() {
        _moneySound.Play();
    }

    private void Update() {
        // While the left mouse button is up, the pointer's horizontal position steers the player's
        // vehicle: x / width * 2 - 1 maps the left edge to -1, the centre to 0 and the right edge
        // to 1.
        if (!Input.GetMouseButton(0) && AlrorioSingleton<Player>.I != null && AlrorioSingleton<Player>.I.CurrentPlayerVehicle != null) {
            AlrorioSingleton<Player>.I.CurrentPlayerVehicle.CControl.steerInput = Input.mousePosition.x / Screen.width * 2 - 1;
        }
    }

    public void PlayBombSound(float pitch = 1) {
        _bombSound.pitch = pitch;
        _bombSound.Play();
    }

    public event Action AllAssetsLoaded;

    public void OnAllAssetsLoaded() {
        // Copying the event into a local before the null check keeps the call valid if the last
        // handler unsubscribes in between.
        Action handler = AllAssetsLoaded;
        if (handler != null) handler();
    }
}
