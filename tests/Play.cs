using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The player's side of the tests: a fresh scene from example's Scene, frames, the buttons, keys and
/// the pointer. The log and the pages opened are kept per test.
/// </summary>
public static class Play
{
    public static readonly HighscoreServer Server = new HighscoreServer(FreePort());
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "parking-tests-" + Environment.ProcessId);
    public static StringWriter Log;
    public static StringWriter Pages;

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Builds the scene; no frame has run yet.
    /// </summary>
    public static void Start(string page = "", string highscoreUrl = null, bool keepSettings = false)
    {
        Directory.CreateDirectory(Folder);
        Log = new StringWriter();
        Pages = new StringWriter();
        Console.SetError(Log);
        Console.SetOut(Pages);
        Application.absoluteURL = page;
        Application.dataPath = Folder;
        PlayerPrefs.FilePath = Path.Combine(Folder, "PlayerPrefs.txt");
        if (!keepSettings)
            File.Delete(PlayerPrefs.FilePath);
        Scene.Build(highscoreUrl ?? Server.Url);
        // Their flags are static, and a cleared scene ends no power-up: what a test before left on
        // is cleared here.
        foreach (var flag in new[] { typeof(PuInvulnerable).GetProperty("Invulnerable"), typeof(PuCashForCrash).GetProperty("CashForCrash"), typeof(PuMoreFlyCamTime).GetProperty("InfiniteFlyTime") })
            flag.SetValue(null, false);
    }

    /// <summary>
    /// From the start to the menu, once the car park has loaded.
    /// </summary>
    public static void ToMenu(string page = "", string highscoreUrl = null)
    {
        Start(page, highscoreUrl);
        Frames(10);
        Assert.True(PMenu.PT.IsVisible);
    }

    /// <summary>
    /// Through the menus to the start of a round, after the countdown.
    /// </summary>
    public static void ToRound(GameModes mode = GameModes.TimeTrial)
    {
        ToMenu();
        Click("Play");
        Click(mode.ToString());
        Click("GotIt");
        Click("Continue");
        Seconds(3.1f);
        Assert.True(GameLoop.I.enabled);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.RunFrame();
    }

    public static void Seconds(float seconds)
    {
        Frames((int)Math.Round(seconds * 60));
    }

    /// <summary>
    /// Runs frames, a little apart so that the highscore service can answer, until done or for ten
    /// seconds at most.
    /// </summary>
    public static void Until(Func<bool> done)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            Engine.RunFrame();
            Thread.Sleep(1);
        }
        Assert.True(done());
    }

    /// <summary>
    /// As the program asks of a button: its panel shows, its object is active and its collider, where
    /// it has one, is enabled.
    /// </summary>
    public static bool Visible(GameObject widget)
    {
        Collider collider = widget.GetComponent<Collider>();
        if (collider != null && !collider.enabled)
            return false;
        for (Transform t = widget.transform; t != null; t = t.parent)
        {
            UIPanel panel = t.GetComponent<UIPanel>();
            if (!t.gameObject.activeSelf || (panel != null && panel.alpha <= 0))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Presses and clicks a button that is on the screen, as the program does, then runs a frame.
    /// </summary>
    public static void Click(string name)
    {
        GameObject button = Scene.Buttons[name].Item1;
        Assert.True(Visible(button), name + " is not on the screen");
        button.SendMessage("OnPress", true);
        button.SendMessage("OnPress", false);
        button.SendMessage("OnClick");
        Scene.Buttons[name].Item2.SendMessage(name);
        Frames(1);
    }

    public static void Key(KeyCode key)
    {
        Engine.Press(key);
        Frames(1);
    }

    /// <summary>
    /// P, and a frame for the pause menu to start showing.
    /// </summary>
    public static void Pause()
    {
        Key(KeyCode.P);
        Frames(1);
    }

    public static T Widget<T>(Component panel, string name) where T : Component
    {
        return panel.GetComponentsInChildren<T>().Single(w => w.name == name);
    }

    public static string Label(Component panel, string name)
    {
        return Widget<UILabel>(panel, name).text;
    }

    /// <summary>
    /// True when the hint shown is one of that list's, with a name put in for #N#.
    /// </summary>
    public static bool HintFrom(string list)
    {
        string hint = Label(PHints.I, "Hint");
        return Field<string[]>(PHints.I, list).Any(h => h.Contains("#N#") ? hint.StartsWith(h.Split("#N#")[0]) && hint.EndsWith(h.Split("#N#")[1]) : hint == h);
    }

    public static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    public static PlayerVehicle Vehicle
    {
        get { return Player.I.CurrentPlayerVehicle; }
    }

    /// <summary>
    /// Drives the player's vehicle at 10 m/s into the obstacle from its -z side, then stops it.
    /// </summary>
    public static void Crash(Transform obstacle)
    {
        int crashes = ScoreManager.I.CrashTimes;
        Vehicle.ThisT.position = obstacle.position + new Vector3(0, 0, -obstacle.GetComponent<Collider>().size.z / 2 - 3);
        Vehicle.ThisT.LookAt(obstacle.position);
        Vehicle.ThisR.velocity = Vehicle.ThisT.forward * 10;
        Until(() => ScoreManager.I.CrashTimes > crashes);
        Vehicle.ThisR.velocity = Vector3.zero;
    }

    /// <summary>
    /// Puts the player's vehicle at the target, moved and turned, with a speed along its heading.
    /// </summary>
    public static void PlaceAtTarget(Vector3 offset, float turn, float speed)
    {
        Transform target = ParkingChecker.I.ThisT;
        Vehicle.ThisT.position = target.position + offset;
        Vehicle.ThisT.rotation = target.rotation;
        Vehicle.ThisT.Rotate(0, turn, 0);
        Vehicle.ThisR.velocity = Vehicle.ThisT.forward * speed;
    }
}
