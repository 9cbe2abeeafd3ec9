// Builds the game's two scenes in code, as the engine would load them: the main scene, and the
// "AssetsScene" level that PSplash loads. Objects are built inactive, their serialized fields set,
// and then activated. Art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds every object in code, with inactive roots collected in Roots until Activate, and records
/// each button for Program's click and hover commands.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Thirteen traffic vehicles in all: indices 0 to 9 are cars, 10 to 12 buses.
    /// </summary>
    private const int PARKED_CARS = 10;
    private const int PARKED_BUSES = 3;

    /// <summary>
    /// Each button by name, with the object whose method of that name a click calls.
    /// </summary>
    public static readonly Dictionary<string, Tuple<GameObject, GameObject>> Buttons = new Dictionary<string, Tuple<GameObject, GameObject>>();
    /// <summary>
    /// Roots made since the last Activate; Activate empties it.
    /// </summary>
    private static readonly List<GameObject> Roots = new List<GameObject>();

    /// <summary>
    /// Clears the last scene and builds the main one, with BratalinAPI pointed at highscoreUrl.
    /// </summary>
    public static void Build(string highscoreUrl)
    {
        // Buttons is cleared so that a rebuild keeps no entries from the last scene. BuildAssets
        // is registered under the name that PSplash loads.
        Engine.Clear();
        Buttons.Clear();
        Engine.RegisterLevel("AssetsScene", BuildAssets);

        GameObject manager = Make("GameManager");
        var gameManager = manager.AddComponent<GameManager>();
        // Each Set names a private field of GameManager; a misspelt name throws at build time.
        Set(gameManager, "_moneySound", Sound(manager, "Money"));
        Set(gameManager, "_guiSound", Sound(manager, "Gui"));
        Set(gameManager, "_startSound", Sound(manager, "Start"));
        Set(gameManager, "_bombSound", Sound(manager, "Bomb"));
        // GameLoop is added disabled.
        Make("GameLoop").AddComponent<GameLoop>().enabled = false;
        Make("ScoreManager").AddComponent<ScoreManager>();
        Make("GuiManager").AddComponent<GuiManager>();
        // Kept so that the title links and the preloader can target LinkManager: their clicks call
        // its method of the button's name.
        GameObject links = Make("LinkManager");
        links.AddComponent<LinkManager>();
        Make("BCManager").AddComponent<BCManager>();
        Make("VehicleSorter").AddComponent<VehicleSorter>();
        Set(Make("BratalinAPI").AddComponent<BratalinAPI>(), "_url", highscoreUrl);
        Make("Player").AddComponent<Player>();

        var checker = Make("ParkingChecker").AddComponent<ParkingChecker>();
        // The markers are children, so they stay active themselves and follow their root's state.
        Set(checker, "_car", Make("CarMarker", checker.gameObject).AddComponent<Renderer>());
        Set(checker, "_bus", Make("BusMarker", checker.gameObject).AddComponent<Renderer>());

        var powerUps = Make("PowerUpManager").AddComponent<PowerUpManager>();
        // Six textures and six particle systems, one of each per index 0..5.
        powerUps.Textures = new Texture[6];
        powerUps.ParticleSystems = new ParticleSystem[6];
        for (int i = 0; i < 6; i++)
        {
            powerUps.Textures[i] = new Texture { name = "PowerUp" + i };
            powerUps.ParticleSystems[i] = Make("Particles" + i, powerUps.gameObject).AddComponent<ParticleSystem>();
        }
        Set(powerUps, "_hitPowerupSound", Sound(powerUps.gameObject, "PowerUp"));

        GameObject pickup = Make("PowerUpCollider");
        pickup.AddComponent<Renderer>();
        pickup.AddComponent<Light>();
        // A 1.5 unit trigger box for the pickup.
        Box(pickup, 1.5f, 1.5f, 1.5f).isTrigger = true;
        pickup.AddComponent<PowerUpCollider>();

        GameObject camera = Make("Camera");
        camera.AddComponent<CameraManager>();
        camera.AddComponent<CamFreeView>();
        // DrunkEffect starts disabled; ShowWorld prints "swaying" only while it is enabled.
        camera.AddComponent<DrunkEffect>().enabled = false;
        Make("Eye", camera);
        GameObject arrow = Make("ArrowPointer", camera);
        // In the camera's local space: 4 units ahead and 1 below.
        arrow.transform.localPosition = new Vector3(0, -1, 4);
        Make("Arrow", arrow).AddComponent<Renderer>();
        arrow.AddComponent<ArrowPointer>();

        GameObject start = Make("GameStartPlayerPosition");
        start.transform.position = new Vector3(0, 0, -30);
        start.AddComponent<GameStartPlayerPosition>();
        GameObject pivot = Make("GameStartCamPosition");
        // 8 units behind the start (z -38 against -30) and 3 up; LookAt turns the pivot toward the
        // start, heading 0.
        pivot.transform.position = new Vector3(0, 3, -38);
        pivot.transform.LookAt(start.transform);
        pivot.AddComponent<GameStartCamPosition>();

        BuildPanels(links);
        // Activated last, so every component already has its serialized fields set when its root
        // becomes active.
        Activate();
    }

    private static void BuildPanels(GameObject links)
    {
        var splash = Panel<PSplash>();
        splash.Label = Label(splash, "Status");
        splash.ProgressBar = Slider(splash, "Progress", 0);

        var black = Panel<PBlack>();
        black.BlackSprite = Make("Black", black.gameObject).AddComponent<UISprite>();
        // Targets LinkManager, so clicking the preloader sends "Preloader" there.
        GameObject preloader = Button(black, "Preloader", links);
        black.PreloaderSprite = preloader.AddComponent<UITexture>();
        black.Stretch = preloader.AddComponent<UIStretch>();
        // The box gives the preloader a collider, so Answers also checks that it is enabled.
        Box(preloader, 1, 1, 1);

        var title = Panel<PTitle>();
        foreach (var link in new[] { "ClickedMoreGames", "Y8DotCom", "ClickedLogo", "AndroidPlayStore", "ClickedFaceBook", "ClickedTwitter" })
            Button(title, link, links);
        // Label text "Bratalin.com"; DeleteIfNotBratalin is attached to it.
        Label(title, "Site", "Bratalin.com").gameObject.AddComponent<DeleteIfNotBratalin>();

        // With no target, a button's name is sent to its own panel object.
        Button(Panel<PMenu>(), "Play");

        var modes = Panel<PGameModeSelection>();
        Button(modes, "TimeTrial");
        Button(modes, "FreeRoam");

        var tutorial = Panel<PTutorial>();
        UILabel tutorialText = Label(tutorial, "Tutorial");
        tutorialText.color = new Color(0.8f, 0.8f, 0.8f);
        Set(tutorial, "_tutorial", tutorialText);
        Button(tutorial, "GotIt");

        var customization = Panel<PCarCustomization>();
        Set(customization, "_rSlider", Slider(customization, "Red", 0));
        Set(customization, "_gSlider", Slider(customization, "Green", 0));
        Set(customization, "_bSlider", Slider(customization, "Blue", 0));
        Button(customization, "CycleVehicle");
        Button(customization, "Repair");
        Button(customization, "Continue");

        var roundStart = Panel<PRoundStart>();
        Set(roundStart, "_startTimeLabel", Label(roundStart, "Countdown"));

        var hud = Panel<PHud>();
        Set(hud, "_gameModeLabel", Label(hud, "GameMode"));
        Set(hud, "_timerLabel", Label(hud, "Time"));
        Set(hud, "_scoreLabel", Label(hud, "Score"));
        Set(hud, "_damagesLabel", Label(hud, "Damages"));
        Set(hud, "_thisParkLabel", Label(hud, "ThisPark"));
        Set(hud, "_flyCamTimeSlider", Slider(hud, "FlyCam", 1));

        var hints = Panel<PHints>();
        Set(hints, "_hintLabel", Label(hints, "Hint"));

        var pause = Panel<PPauseMenu>();
        Button(pause, "Resume");
        Button(pause, "Restart");
        Button(pause, "Quit");

        var postRound = Panel<PPostRound>();
        // Label names repeat across panels (Score, Status); that is harmless, since labels are
        // printed under their panel and only sliders and buttons are looked up by name.
        Set(postRound, "_postGameLabel", Label(postRound, "Score"));
        Set(postRound, "_totalDamagesLabel", Label(postRound, "Stats"));
        Set(postRound, "_statusLabel", Label(postRound, "Status"));
        // A plain child, not a button; Program's "type" command finds it as the only UIInput.
        GameObject nameField = Make("Name", postRound.gameObject);
        Set(postRound, "_scoreInput", nameField.AddComponent<UIInput>());
        GameObject submit = Button(postRound, "Submit");
        // The name field and the Submit button each get a sprite, handed to PPostRound together.
        Set(postRound, "_submitHighscoreWidgets", new UIWidget[] { nameField.AddComponent<UISprite>(), submit.AddComponent<UISprite>() });
        Button(postRound, "GoToMenu");

        var settings = Panel<PSettings>();
        Set(settings, "_volumeLabel", Label(settings, "VolumeCaption", "Volume"));
        Set(settings, "_volumeSlider", Slider(settings, "Volume", 1));
        Set(settings, "_volumeSliderLabel", Label(settings, "VolumeValue"));
        Set(settings, "_qualityLabel", Label(settings, "QualityCaption", "Quality"));
        UISlider quality = Slider(settings, "Quality", 0);
        // The steps are set before the value so that the stub slider snaps it to 0, 0.2, ..., 1; 1
        // is already a step and stays 1.
        quality.numberOfSteps = 6;
        quality.value = 1;
        Set(settings, "_qualitySlider", quality);
        Set(settings, "_qualitySliderLabel", Label(settings, "QualityValue"));
        Button(settings, "ToggleFullscreen");
        Set(settings, "_highscoreButton", Button(settings, "Highscores").AddComponent<UISprite>());

        var table = Panel<PHighscoreTableScreen>();
        Set(table, "_tableNameLabel", Label(table, "Players"));
        Set(table, "_tableScoreLabel", Label(table, "Scores"));
        Set(table, "_tableTimesParkedLabel", Label(table, "TimesParked"));
        Set(table, "_statusLabel", Label(table, "Status"));
        Button(table, "Back");
    }

    /// <summary>
    /// The car park: rows of car spots facing each other across an aisle, a row of bus spots, trees
    /// and walls; parked traffic, and the player's car and bus.
    /// </summary>
    private static void BuildAssets()
    {
        GameObject assets = Make("_Assets");
        assets.AddComponent<AssetsLoaded>();

        GameObject traffic = Make("_Vehicles", assets);
        // Each vehicle is tagged Car or Bus and put on layer 11, spaced 20 apart along -x from
        // -1000: index 12 stands at -1240.
        for (int i = 0; i < PARKED_CARS + PARKED_BUSES; i++)
        {
            string type = i < PARKED_CARS ? "Car" : "Bus";
            GameObject vehicle = Make(type + i, traffic);
            vehicle.tag = type;
            vehicle.layer = 11;
            vehicle.transform.position = new Vector3(-1000 - 20 * i, 0, 0);
            vehicle.AddComponent<Rigidbody>();
            // Cars are 2 x 1.5 x 4, buses 3 x 3 x 10.
            Box(vehicle, type == "Car" ? 2 : 3, type == "Car" ? 1.5f : 3, type == "Car" ? 4 : 10);
        }

        // Two rows of 50 car spots 4 apart, x 100 to 296: the row at z 0 faces heading 0 and the
        // row at z 20 faces 180, so they face each other across the aisle.
        for (int i = 0; i < 50; i++)
        {
            Spot(assets, VehicleType.Car, new Vector3(100 + 4 * i, 0, 0), 0);
            Spot(assets, VehicleType.Car, new Vector3(100 + 4 * i, 0, 20), 180);
        }
        // 25 bus spots 8 apart, x 100 to 292, at z 45.
        for (int i = 0; i < 25; i++)
            Spot(assets, VehicleType.Bus, new Vector3(100 + 8 * i, 0, 45), 0);

        // Eleven trees 20 apart, x 100 to 300, at z 32, between the car rows and the bus row.
        for (int i = 0; i < 11; i++)
            Obstacle(assets, "Tree", new Vector3(100 + 20 * i, 0, 32), new Vector3(1, 4, 1));
        // Walls at x 90 and 306, just outside the spots' x range of 100 to 296.
        Obstacle(assets, "Wall", new Vector3(90, 0, 22), new Vector3(1, 2, 70));
        Obstacle(assets, "Wall", new Vector3(306, 0, 22), new Vector3(1, 2, 70));

        // The player's car and bus stand 10 units either side of the start position (0, 0, -30).
        PlayerVehicle(assets, VehicleType.Car, new Vector3(-10, 0, -30), new Vector3(2, 1.5f, 4));
        PlayerVehicle(assets, VehicleType.Bus, new Vector3(10, 0, -30), new Vector3(3, 3, 10));
        // Activates _Assets, the only root made here; its children follow it.
        Activate();
    }

    private static void Spot(GameObject parent, VehicleType type, Vector3 position, float heading)
    {
        GameObject spot = Make("Spot", parent);
        spot.transform.position = position;
        // The heading is a turn about y, as Program.Heading reads it.
        spot.transform.localEulerAngles = new Vector3(0, heading, 0);
        spot.AddComponent<Renderer>();
        spot.AddComponent<ParkingSpot>().ParkingSpotType = type;
    }

    private static void Obstacle(GameObject parent, string name, Vector3 position, Vector3 size)
    {
        GameObject obstacle = Make(name, parent);
        // Layers: 10 for player vehicles, 11 for traffic, 12 for trees and walls.
        obstacle.layer = 12;
        obstacle.transform.position = position;
        Box(obstacle, size.x, size.y, size.z);
    }

    private static void PlayerVehicle(GameObject parent, VehicleType type, Vector3 position, Vector3 size)
    {
        GameObject vehicle = Make("Player" + type, parent);
        vehicle.tag = type.ToString();
        vehicle.layer = 10;
        vehicle.transform.position = position;
        // The player's rigidbody is kinematic; traffic rigidbodies are left as added.
        vehicle.AddComponent<Rigidbody>().isKinematic = true;
        Box(vehicle, size.x, size.y, size.z);
        vehicle.AddComponent<CarControl>();
        vehicle.AddComponent<CarDamage>();
        // A body renderer with two materials.
        Make("Body", vehicle).AddComponent<Renderer>().materials = new[] { new Material(), new Material() };
        GameObject camPosition = Make("CamPosition", vehicle);
        // Behind and above the vehicle: for the car (2, 1.5, 4) that is (0, 2.5, -7), for the bus
        // (0, 4, -13).
        camPosition.transform.localPosition = new Vector3(0, size.y + 1, -size.z - 3);
        GameObject camFlyPosition = Make("CamFlyPosition", vehicle);
        camFlyPosition.transform.localPosition = new Vector3(0, 30, 0);
        // 30 units up and pitched 90 degrees to look straight down.
        camFlyPosition.transform.localEulerAngles = new Vector3(90, 0, 0);
        var playerVehicle = vehicle.AddComponent<PlayerVehicle>();
        playerVehicle.CamPositionT = camPosition.transform;
        playerVehicle.CamFlyPositionT = camFlyPosition.transform;
    }

    /// <summary>
    /// A root is built inactive; a child is inactive with its root.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null)
    {
        // Only roots are deactivated and tracked; a child keeps its own active flag and is
        // inactive only through its root.
        var gameObject = new GameObject(name);
        if (parent == null)
        {
            gameObject.SetActive(false);
            Roots.Add(gameObject);
        }
        else
            gameObject.transform.parent = parent.transform;
        return gameObject;
    }

    private static void Activate()
    {
        // Iterates a copy, so that changes to Roots during activation can't break the enumeration.
        foreach (GameObject root in Roots.ToArray())
            root.SetActive(true);
        Roots.Clear();
    }

    /// <summary>
    /// Sets a serialized field, as the engine does when it loads a scene.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        // Finds only private instance fields declared on the target's own type; a wrong name gives
        // a null FieldInfo and a NullReferenceException.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    private static T Panel<T>() where T : Component, new()
    {
        // The panel takes its type's name, so PrintScreen shows headings such as [PMenu].
        GameObject panel = Make(typeof(T).Name);
        // Away from the car park, so the widgets' colliders never meet the world's.
        panel.transform.position = new Vector3(0, -1000, 0);
        panel.AddComponent<UIPanel>();
        return panel.AddComponent<T>();
    }

    private static UILabel Label(Component panel, string name, string text = "")
    {
        UILabel label = Make(name, panel.gameObject).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    private static UISlider Slider(Component panel, string name, float value)
    {
        GameObject slider = Make(name, panel.gameObject);
        UISlider uiSlider = slider.AddComponent<UISlider>();
        uiSlider.value = value;
        // Each slider gets a child Foreground sprite and keeps its transform.
        uiSlider.foreground = Make("Foreground", slider).AddComponent<UISprite>().transform;
        return uiSlider;
    }

    private static GameObject Button(Component panel, string name, GameObject target = null)
    {
        GameObject button = Make(name, panel.gameObject);
        // Every button gets blank click, hover and press clips.
        UIButtonSound sound = button.AddComponent<UIButtonSound>();
        Set(sound, "_onClick", new AudioClip { name = "Click" });
        Set(sound, "_onHover", new AudioClip { name = "Hover" });
        Set(sound, "_onPress", new AudioClip { name = "Press" });
        // Indexed by name, so a later button of the same name would replace the earlier one; the
        // names built here are all different. The target defaults to the button's panel.
        Buttons[name] = Tuple.Create(button, target ?? panel.gameObject);
        return button;
    }

    private static Collider Box(GameObject gameObject, float x, float y, float z)
    {
        // The collider's size is set directly from the three extents given.
        Collider collider = gameObject.AddComponent<Collider>();
        collider.size = new Vector3(x, y, z);
        return collider;
    }

    private static AudioSource Sound(GameObject gameObject, string clip)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        // Each sound is a blank clip carrying only a name.
        source.clip = new AudioClip { name = clip };
        return source;
    }
}
