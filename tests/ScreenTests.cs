/*
 * Drives the game through its screens with the Play helper and checks what each step leaves
 * visible, logged or stored. It covers the splash and menu at start, mode selection and tutorials,
 * traffic placement and car customization, and the countdown and pause. It then covers the
 * round-end score and its posting, the name rules, the highscore table with and without a
 * reachable service, settings kept across a restart, and the outbound links. Most tests begin with
 * Play.ToMenu or Play.ToRound and then advance time with Play.Frames, Play.Seconds or Play.Until,
 * so each assertion reads state only after the frames that produce it have run.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The screens, from the start through a round's end to the highscore table, the settings and the
/// links.
/// </summary>
public class ScreenTests
{
    [Fact]
    public void StartShowsTheSplashLoadsTheCarParkAndOpensTheMenu()
    {
        Play.Start();
        // The first checks follow two frames, so they read the panels as they stand once start-up
        // has run; the preloader click must then record a page carrying the PRELOADER content tag.
        Play.Frames(2);
        Assert.True(PSplash.PT.IsVisible);
        Assert.True(PTitle.PT.IsVisible);
        Play.Click("Preloader");
        Assert.Contains("utm_content=PRELOADER", Play.Pages.ToString());

        // Ten frames pass before the loaded assets, the starting car and the open menu are
        // checked, while the splash needs another half second before it counts as hidden.
        Play.Frames(10);
        Assert.NotNull(GameObject.Find("_Assets"));
        Assert.Equal(VehicleType.Car, Player.I.CurrentPlayerVehicleEnum);
        Assert.True(PMenu.PT.IsVisible);
        Assert.False(Play.Visible(Scene.Buttons["Preloader"].Item1));
        Play.Seconds(0.5f);
        Assert.False(PSplash.PT.IsVisible);
    }

    [Fact]
    public void PlayOpensTheGameModeSelection()
    {
        Play.ToMenu();
        Play.Click("Play");
        Play.Seconds(0.5f);
        Assert.True(PGameModeSelection.PT.IsVisible);
        Assert.False(PMenu.PT.IsVisible);
    }

    [Fact]
    public void EachGameModeOpensItsTutorialAndTimeTrialSwaysTheCamera()
    {
        Play.ToMenu();
        Play.Click("Play");
        Play.Click("TimeTrial");
        Assert.True(PTutorial.PT.IsVisible);
        Assert.Contains("ZERO", Play.Label(PTutorial.I, "Tutorial"));
        // After one second of Time Trial, the camera's first child must point more than 0.01
        // degrees away from the camera itself, which detects the sway without depending on its
        // size.
        Play.Seconds(1);
        Transform eye = CameraManager.I.ThisT.GetChild(0);
        Assert.True(Vector3.Angle(eye.forward, CameraManager.I.ThisT.forward) > 0.01f);

        Play.ToMenu();
        Play.Click("Play");
        Play.Click("FreeRoam");
        // Free Roam's tutorial text starts with a green colour tag, and the DrunkEffect component
        // stays disabled in this mode.
        Assert.StartsWith("[00FF00]DRIVE AROUND", Play.Label(PTutorial.I, "Tutorial"));
        Assert.False(DrunkEffect.I.enabled);
    }

    [Fact]
    public void GotItShufflesTheTrafficOntoFreeSpotsAndCirclesTheCar()
    {
        Play.ToMenu();
        Play.Click("Play");
        Play.Click("TimeTrial");
        Play.Click("GotIt");
        Assert.True(PCarCustomization.PT.IsVisible);

        // Traffic from all of the sorter's lists is flattened and must sit on exactly 13 distinct
        // spots, each marked taken and within half a unit of its vehicle.
        var traffic = VehicleSorter.I.AllVehicles.Values.SelectMany(v => v).ToList();
        Assert.Equal(13, traffic.Select(p => p.SpotSittingOn).Distinct().Count());
        Assert.All(traffic, p => Assert.True(p.SpotSittingOn.Taken && Vector3.Distance(p.VehicleT.position, p.SpotSittingOn.ThisT.position) < 0.5f));
        // Single throws unless exactly one spot lies within half a unit of the parking checker,
        // and that spot must also be taken.
        Assert.True(Object.FindObjectsOfType<ParkingSpot>().Single(s => Vector3.Distance(s.ThisT.position, ParkingChecker.I.ThisT.position) < 0.5f).Taken);
        Assert.Equal(GameStartPlayerPosition.I.ThisT.position, Play.Vehicle.ThisT.position);
        Assert.Same(GameStartCamPosition.I.ThisT, CameraManager.I.ThisT.parent);
        // The camera position is sampled before one second passes and must then have moved more
        // than one unit.
        Vector3 camera = CameraManager.I.ThisT.position;
        Play.Seconds(1);
        Assert.True(Vector3.Distance(camera, CameraManager.I.ThisT.position) > 1);
    }

    [Fact]
    public void CustomizationSwitchesPaintsRepairsAndContinues()
    {
        Play.ToMenu();
        Play.Click("Play");
        Play.Click("TimeTrial");
        Play.Click("GotIt");
        // One cycle moves from the car to the bus, and the new vehicle is placed on the same start
        // position.
        Play.Click("CycleVehicle");
        Assert.Equal(VehicleType.Bus, Player.I.CurrentPlayerVehicleEnum);
        Assert.Equal(GameStartPlayerPosition.I.ThisT.position, Play.Vehicle.ThisT.position);

        // Setting the sliders to 0.2, 0.4 and 0.6 must give exactly that colour, so each slider
        // feeds its channel unscaled.
        Play.Widget<UISlider>(PCarCustomization.I, "Red").value = 0.2f;
        Play.Widget<UISlider>(PCarCustomization.I, "Green").value = 0.4f;
        Play.Widget<UISlider>(PCarCustomization.I, "Blue").value = 0.6f;
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f), Play.Vehicle.CarColor);

        // Repair sets bounceSpeed to 0.1, and it must be back at 0 by 3.1 seconds.
        Play.Click("Repair");
        Assert.Equal(0.1f, Play.Vehicle.CarDamage.bounceSpeed);
        Play.Seconds(3.1f);
        Assert.Equal(0, Play.Vehicle.CarDamage.bounceSpeed);

        Play.Click("Continue");
        Assert.True(PRoundStart.PT.IsVisible);
    }

    [Fact]
    public void TheRoundStartsAfterCountingDownWithSounds()
    {
        Play.ToMenu();
        Play.Click("Play");
        Play.Click("TimeTrial");
        Play.Click("GotIt");
        Play.Click("Continue");
        // The countdown reads 3, 2, 1 at one-second steps; the first wait is 1.1 seconds, so each
        // label is read just past its change rather than on the boundary.
        Assert.Equal("3", Play.Label(PRoundStart.I, "Countdown"));
        Play.Seconds(1.1f);
        Assert.Equal("2", Play.Label(PRoundStart.I, "Countdown"));
        Play.Seconds(1);
        Assert.Equal("1", Play.Label(PRoundStart.I, "Countdown"));
        // The game loop must stay disabled until the last second of the countdown has passed.
        Assert.False(GameLoop.I.enabled);
        Play.Seconds(1);

        // Four "Sound: Start" entries are expected over the countdown, and at least one of them
        // reports pitch 2.
        Assert.Equal(4, Regex.Matches(Play.Log.ToString(), "Sound: Start").Count);
        Assert.Contains("Sound: Start at pitch 2", Play.Log.ToString());
        Assert.True(PHud.PT.IsVisible);
        Assert.Equal("Time Trial", Play.Label(PHud.I, "GameMode"));
        // All five gameplay components must be enabled together once the round begins.
        Assert.True(GameLoop.I.enabled && Player.I.enabled && ParkingChecker.I.enabled && ArrowPointer.I.enabled && PowerUpCollider.I.enabled);
        Assert.True(PHints.PT.IsVisible);
    }

    [Fact]
    public void PauseStopsTheClockThenResumeRestartAndQuit()
    {
        Play.ToRound();
        // With the time scale at 0, the round time must not change over a second of play, and the
        // pause menu takes the HUD's place.
        Play.Pause();
        float time = GameManager.I.RoundTime;
        Play.Seconds(1);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(time, GameManager.I.RoundTime);
        Assert.True(PPauseMenu.PT.IsVisible);
        Assert.False(PHud.PT.IsVisible);

        // After half a second of resumed play the round time must be lower than at pause, which
        // shows RoundTime counts down.
        Play.Click("Resume");
        Play.Seconds(0.5f);
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameManager.I.RoundTime < time);
        Assert.True(PHud.PT.IsVisible);

        // Escape is pressed and one frame is run before Restart is clicked, so the key is handled
        // first.
        Play.Key(KeyCode.Escape);
        Play.Frames(1);
        // A score of 500 is planted so that Restart is seen to reset it to 0; the 3.1 seconds
        // cover the countdown before the loop runs again.
        ScoreManager.I.Cnt = 500;
        Play.Click("Restart");
        Assert.Equal(0, ScoreManager.I.Cnt);
        Assert.True(PRoundStart.PT.IsVisible);
        Play.Seconds(3.1f);
        Assert.True(GameLoop.I.enabled);

        // Quitting from the pause menu leads to the post-round screen.
        Play.Pause();
        Play.Click("Quit");
        Assert.True(PPostRound.PT.IsVisible);
    }

    /// <summary>
    /// A crash, then a park: the score has cents, and the count-up ends on it exactly.
    /// </summary>
    [Fact]
    public void TheRoundEndCountsUpToTheExactScoreAndPostsIt()
    {
        // A crash into the tree plus a park at the target leave a non-zero score with cents.
        Play.ToRound();
        Play.Crash(GameObject.Find("Tree").transform);
        Play.PlaceAtTarget(Vector3.zero, 0, 0);
        Play.Frames(1);
        Play.Pause();
        Play.Click("Quit");
        // The score is formatted with two decimals to match the label, and also cast to int for
        // the posted entry, so 123.45 would be compared as 123.
        string score = ScoreManager.I.Cnt.ToString("0.00");
        int points = (int)ScoreManager.I.Cnt;
        Assert.NotEqual("0.00", score);

        // Just after quitting, the label has not yet reached the score; the test waits until
        // BCManager no longer reports the _bcShowFinalScore object as running, and then the label
        // must match to the cent.
        Assert.NotEqual(score, Play.Label(PPostRound.I, "Score"));
        Play.Until(() => !BCManager.BcIsRunning(Play.Field<BCAdvanced>(PPostRound.I, "_bcShowFinalScore")));
        Assert.Equal(score, Play.Label(PPostRound.I, "Score"));
        // The stats text must show one crash in red and the manager's park count in green.
        Assert.Contains("crashing a total of [FF0000]1[FFFFFF] times! You managed to park [00FF00]" + ScoreManager.I.ParkTimes + "[FFFFFF] times", Play.Label(PPostRound.I, "Stats"));

        Play.Widget<UIInput>(PPostRound.I, "Name").value = "Round Ender";
        Play.Click("Submit");
        Assert.Equal("Posting epic score...", Play.Label(PPostRound.I, "Status"));
        // After the table opens, up to 100 scores are fetched again, and the posted entry is
        // searched for by name and whole-number score.
        Play.Until(() => PHighscoreTableScreen.PT.IsVisible);
        HighScore[] table = null;
        BratalinAPI.I.GetHighscores(100, scores => table = scores, null);
        Play.Until(() => table != null);
        Assert.Contains(table, h => h.User == "Round Ender" && h.Score == points);
    }

    [Fact]
    public void TheNameMustBeChangedFromTheDefaultAndBeValid()
    {
        Play.ToRound();
        Play.PlaceAtTarget(Vector3.zero, 0, 0);
        Play.Frames(1);
        Play.Pause();
        Play.Click("Quit");
        UIInput name = Play.Widget<UIInput>(PPostRound.I, "Name");
        // The name field starts with the operating-system user name.
        Assert.Equal(System.Environment.UserName, name.value);

        // For each value tried (empty, the default user name, text containing InputName or
        // InsertName, a "!", and a 21-character name), the text turns red and Submit leaves the
        // status empty.
        foreach (var refused in new[] { "", System.Environment.UserName, "InputName", "My InsertName", "Bad!", "Twenty One Characters" })
        {
            name.value = refused;
            Assert.Equal(Color.red, name.activeTextColor);
            Play.Click("Submit");
            Assert.Equal("", Play.Label(PPostRound.I, "Status"));
        }
        // A name with letters, an underscore, a hyphen and a digit is accepted and turns green.
        name.value = "Good_Name-2";
        Assert.Equal(Color.green, name.activeTextColor);
        Play.Click("Submit");
        Assert.Equal("Posting epic score...", Play.Label(PPostRound.I, "Status"));
    }

    [Fact]
    public void TheTableShowsTheTwelveBestAndGoesBack()
    {
        Play.ToMenu();
        int posted = 0;
        // Thirteen scores from 100000 to 100012 are posted, and the test waits for all thirteen
        // success callbacks.
        for (int i = 0; i < 13; i++)
            BratalinAPI.I.PostHighscores(new HighScore("Best " + i, 100000 + i, i), () => posted++, e => Assert.Fail(e.Message));
        Play.Until(() => posted == 13);

        Play.Click("Highscores");
        Play.Until(() => Play.Label(PHighscoreTableScreen.I, "Status").StartsWith("Refreshed highscores at "));
        // Index 0 of each column is not checked, so the rows start at index 1. They must run from
        // Best 12 down to Best 1 as twelve rows, leaving out Best 0, the lowest at 100000.
        string[] names = Play.Label(PHighscoreTableScreen.I, "Players").Split('\n');
        Assert.Equal("[FFFFFF]Best 12", names[1]);
        Assert.Equal(Enumerable.Range(1, 12).Select(i => "Best " + i).Reverse(), names.Skip(1).Take(12).Select(n => n.Replace("[FFFFFF]", "")));
        Assert.Equal("100012", Play.Label(PHighscoreTableScreen.I, "Scores").Split('\n')[1].Replace("[FFFFFF]", ""));

        Play.Click("Back");
        Play.Seconds(0.5f);
        Assert.True(PGameModeSelection.PT.IsVisible);
    }

    [Fact]
    public void TheTableSaysSoWhenTheServiceDoesNotAnswer()
    {
        // The address points at a free local port with nothing listening, so the fetch fails and
        // the table must show the failure text.
        Play.ToMenu(highscoreUrl: "http://127.0.0.1:" + Play.FreePort() + "/");
        Play.Click("Highscores");
        Play.Until(() => Play.Label(PHighscoreTableScreen.I, "Status") == "Failed to get scores. Sorry about that. Please try again later!");
    }

    [Fact]
    public void SettingsChangeVolumeQualityAndScreenAndAreRemembered()
    {
        Play.ToMenu();
        UISlider volume = Play.Widget<UISlider>(PSettings.I, "Volume");
        UISlider quality = Play.Widget<UISlider>(PSettings.I, "Quality");
        // A volume of 0 reads Off, and 0.3 reads 30 and sets the listener volume to 0.3.
        volume.value = 0;
        Assert.Equal("Off", Play.Label(PSettings.I, "VolumeValue"));
        volume.value = 0.3f;
        Assert.Equal("30", Play.Label(PSettings.I, "VolumeValue"));
        Assert.Equal(0.3f, AudioListener.volume);
        // The quality slider snaps 0.5 down to 0.4, which is shown as 3.
        quality.value = 0.5f;
        Assert.Equal(0.4f, quality.value);
        Assert.Equal("3", Play.Label(PSettings.I, "QualityValue"));

        // Going fullscreen must report a width of 1920, and a second toggle returns to windowed.
        Play.Click("ToggleFullscreen");
        Assert.True(Screen.fullScreen);
        Assert.Equal(1920, Screen.width);
        Play.Click("ToggleFullscreen");
        Assert.False(Screen.fullScreen);

        // Restarting with keepSettings must show the same volume and quality labels, so both
        // values come back from storage.
        Play.Start(keepSettings: true);
        Play.Frames(2);
        Assert.Equal("30", Play.Label(PSettings.I, "VolumeValue"));
        Assert.Equal("3", Play.Label(PSettings.I, "QualityValue"));
    }

    [Fact]
    public void TheLinksOpenTheirPages()
    {
        Play.Start();
        Play.Frames(2);
        Play.Click("Preloader");
        Play.Frames(10);
        // Each link button is clicked in turn, and the page record must hold a marker for each one
        // plus the preloader page from start-up.
        foreach (var link in new[] { "ClickedMoreGames", "Y8DotCom", "ClickedLogo", "AndroidPlayStore", "ClickedFaceBook", "ClickedTwitter" })
            Play.Click(link);
        string pages = Play.Pages.ToString();
        foreach (var page in new[] { "PRELOADER", "MORE_GAMES_BUTTON", "y8.com", "STUDIO_LOGO", "mobile/dp2.php", "facebook.com", "twitter.com" })
            Assert.Contains(page, pages);
    }

    [Fact]
    public void ThePortalsTheCodeNamesSkipTheirLinks()
    {
        // On both portal addresses the preloader page is never opened, and the logo link opens the
        // studio page only on the partner host.
        foreach (var page in new[] { "http://gamehost.example/g", "http://partnerhost.example/g" })
        {
            Play.Start(page);
            Play.Frames(2);
            Play.Click("Preloader");
            Play.Frames(10);
            Play.Click("ClickedLogo");
            Assert.DoesNotContain("PRELOADER", Play.Pages.ToString());
            Assert.Equal(page.Contains("partnerhost"), Play.Pages.ToString().Contains("STUDIO_LOGO"));
        }
    }

    [Fact]
    public void TheSiteLabelStaysOnlyOnBratalin()
    {
        // The Site object survives for the first address; the second address has the same word
        // only in its path, and there Site is removed.
        Play.Start("http://www.bratalin.com/games/parking");
        Play.Frames(2);
        Assert.NotNull(GameObject.Find("Site"));

        Play.Start("http://elsewhere.example/Bratalin.html");
        Play.Frames(2);
        Assert.Null(GameObject.Find("Site"));
    }

    [Fact]
    public void ButtonsSoundOnHoverPressAndClick()
    {
        Play.ToMenu();
        // The button is marked as hovered before OnHover is sent, so the log must end with the
        // hover sound.
        GameObject play = Scene.Buttons["Play"].Item1;
        UICamera.hoveredObject = play;
        play.SendMessage("OnHover", true);
        Assert.EndsWith("Sound: Hover\n", Play.Log.ToString());
        // The click must log press and then click right after the hover.
        Play.Click("Play");
        Assert.Contains("Sound: Hover\nSound: Press\nSound: Click\n", Play.Log.ToString());
    }
}
