// The program plays the engine's part: it starts the highscore stand-in, builds the scene, and then
// reads the player's commands from standard input, one a line, running a frame after each. See
// README.md for the commands.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Main and Run drive the game from standard input: each command line goes to Run, which acts on
/// the scene and then runs frames, and PrintScreen then writes the visible panels only when they
/// differ from the last print.
/// </summary>
public static class Program
{
    private const int DEFAULT_HIGHSCORE_PORT = 8642;
    private static string _screen = "";

    public static void Main(string[] args)
    {
        // The first argument, when given, is the page address; with no argument it is empty.
        Application.absoluteURL = args.Length > 0 ? args[0] : "";
        Application.dataPath = AppContext.BaseDirectory;
        PlayerPrefs.FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        string port = Environment.GetEnvironmentVariable("HIGHSCORE_PORT");

        // HIGHSCORE_PORT overrides 8642; int.Parse throws if it is set to something that is not a
        // whole number. Leaving the using block at end of input disposes the server.
        using (var server = new HighscoreServer(string.IsNullOrEmpty(port) ? DEFAULT_HIGHSCORE_PORT : int.Parse(port)))
        {
            Scene.Build(server.Url);
            // The second frame starts the splash screen's fades.
            Engine.RunFrame();
            Engine.RunFrame();
            PrintScreen();
            string line;
            // ReadLine gives null at end of input, which ends the program.
            while ((line = Console.ReadLine()) != null)
            {
                Run(line.Trim());
                PrintScreen();
            }
        }
    }

    private static void Run(string line)
    {
        // At most two parts: the verb, and everything after the first run of spaces as one
        // argument, so "type Some Name" keeps the space.
        string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        string rest = words.Length > 1 ? words[1] : "";
        KeyCode key;
        float number;
        // Enum.TryParse also accepts numbers, so "key 9999" parses to a value with no KeyCode
        // name; IsDefined rejects it. Names are matched without regard to case.
        bool isKey = Enum.TryParse(rest, true, out key) && Enum.IsDefined(typeof(KeyCode), key);
        // Invariant culture, so "0.5" means a half whatever the machine's locale.
        bool isNumber = float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out number);

        // A known verb with an unusable argument, such as "key nothing", falls through to "Not a
        // command". "mouse" takes a fraction of the screen width: "mouse 0.5" moves the pointer to
        // Screen.width / 2.
        if (verb == "click" || verb == "hover")
            PointAt(verb, rest);
        else if (verb == "key" && isKey)
            Engine.Press(key);
        else if (verb == "hold" && isKey)
            Engine.Hold(key);
        else if (verb == "release" && isKey)
            Engine.Release(key);
        else if (verb == "mouse" && isNumber)
            Engine.MovePointer(number * Screen.width, 0);
        else if (verb == "mousedown" || verb == "mouseup")
            Engine.SetMouseButton(verb == "mousedown");
        else if (verb == "slide")
            Slide(rest);
        else if (verb == "type")
            Type(rest);
        else if (verb == "wait" && isNumber)
        {
            // In real time, so that the highscore service has time to answer.
            var clock = Stopwatch.StartNew();
            // Sixty frames per second of the argument: "wait 1.5" runs frames 1 to 90, while "wait
            // 0.01" (0.6 frames) or a negative number runs none.
            for (int i = 1; i <= number * 60; i++)
            {
                Engine.RunFrame();
                // Sleeps until frame i is due at i * 1000 / 60 ms after the start; for i = 3 that
                // is 50 ms, so with 40 ms elapsed it sleeps 10, and when behind it does not sleep.
                Thread.Sleep(Math.Max(0, i * 1000 / 60 - (int)clock.ElapsedMilliseconds));
            }
            // Returns so that "wait" runs exactly its own frames, without the extra one below.
            return;
        }
        else if (verb == "show")
            ShowWorld();
        else if (line != "")
            Console.WriteLine("Not a command: " + line);
        // Every other line, including an empty or unknown one, advances the game by one frame.
        Engine.RunFrame();
    }

    private static void PointAt(string verb, string name)
    {
        Tuple<GameObject, GameObject> button;
        // An unknown name leaves button null; Answers then reports it.
        Scene.Buttons.TryGetValue(name, out button);
        if (!Answers(button == null ? null : button.Item1, name))
            return;
        if (verb == "hover")
        {
            // The previous object gets OnHover false before the new one gets true.
            if (UICamera.hoveredObject != null)
                UICamera.hoveredObject.SendMessage("OnHover", false);
            UICamera.hoveredObject = button.Item1;
            button.Item1.SendMessage("OnHover", true);
            return;
        }
        // A click sends press, release and click to the button, then sends the button's name to
        // its target from Scene.Buttons: "click Play" sends "Play" to the PMenu panel object.
        button.Item1.SendMessage("OnPress", true);
        button.Item1.SendMessage("OnPress", false);
        button.Item1.SendMessage("OnClick");
        button.Item2.SendMessage(name);
    }

    private static void Slide(string nameAndValue)
    {
        // Needs exactly a name and a value, as in "slide Red 0.5"; words always has at least one
        // element, so words[0] is safe.
        string[] words = nameAndValue.Split(' ');
        float value;
        UISlider slider = UnityEngine.Object.FindObjectsOfType<UISlider>().FirstOrDefault(s => s.name == words[0]);
        // The format is checked before visibility, so a malformed line reads "Not a command" even
        // for a hidden slider.
        if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            Console.WriteLine("Not a command: slide " + nameAndValue);
        else if (Answers(slider == null ? null : slider.gameObject, words[0]))
            slider.value = value;
    }

    private static void Type(string text)
    {
        // Takes the first UIInput found; Scene builds only one, the post-round name field.
        UIInput field = UnityEngine.Object.FindObjectsOfType<UIInput>().FirstOrDefault();
        if (Answers(field == null ? null : field.gameObject, "The name field"))
            field.value = text;
    }

    /// <summary>
    /// A widget answers while its panel is visible, its object is active, and its collider, where it
    /// has one, is enabled.
    /// </summary>
    private static bool Answers(GameObject widget, string name)
    {
        // Walks from the widget up to the root: it is active only if every object on the way is
        // activeSelf.
        bool active = widget != null;
        UIPanel panel = null;
        for (Transform t = active ? widget.transform : null; t != null; t = t.parent)
        {
            active &= t.gameObject.activeSelf;
            // ?? keeps the first panel found, the nearest one above the widget.
            panel = panel ?? t.GetComponent<UIPanel>();
        }
        Collider collider = active ? widget.GetComponent<Collider>() : null;
        if (active && panel != null && panel.alpha > 0 && (collider == null || collider.enabled))
            return true;
        Console.WriteLine(name + " is not on the screen, or does not answer now");
        return false;
    }

    /// <summary>
    /// Prints each visible panel with its labels, sliders and name field, when that has changed.
    /// </summary>
    private static void PrintScreen()
    {
        var screen = new StringBuilder();
        foreach (UIPanel panel in UnityEngine.Object.FindObjectsOfType<UIPanel>().Where(p => p.alpha > 0))
        {
            // A panel partly faded shows its alpha clamped to 0.01..0.99, so 0.996 prints "fading,
            // 0.99" and never a misleading "1.00" or "0.00".
            screen.AppendLine("[" + panel.name + (panel.alpha < 1 ? " fading, " + Math.Clamp(panel.alpha, 0.01f, 0.99f).ToString("0.00") : "") + "]");
            foreach (UILabel label in panel.GetComponentsInChildren<UILabel>().Where(l => l.enabled))
                screen.AppendLine("  " + label.name + ": " + label.text.TrimEnd().Replace("\n", "\n    "));
            foreach (UISlider slider in panel.GetComponentsInChildren<UISlider>())
                screen.AppendLine("  " + slider.name + " slider: " + slider.value.ToString("0.00"));
            foreach (UIInput field in panel.GetComponentsInChildren<UIInput>())
                screen.AppendLine("  Name field: " + field.activeTextColor.Hex() + field.value);
        }
        // Unchanged screens print nothing; each new one starts with "---".
        if (screen.ToString() == _screen)
            return;
        _screen = screen.ToString();
        Console.Write("---\n" + _screen);
    }

    private static void ShowWorld()
    {
        // The vehicle stays null until the AssetsScene level has been built.
        PlayerVehicle vehicle = Player.I.CurrentPlayerVehicle;
        if (vehicle == null)
        {
            Console.WriteLine("The car park has not loaded yet");
            return;
        }
        Transform target = ParkingChecker.I.ThisT;
        Transform camera = CameraManager.I.ThisT.parent;
        PowerUpCollider pickup = PowerUpCollider.I;
        Console.WriteLine("vehicle: " + Player.I.CurrentPlayerVehicleEnum + " at " + Place(vehicle.ThisT) + ", speed " + vehicle.ThisR.velocity.magnitude.ToString("0.0"));
        Console.WriteLine("target: at " + Place(target) + ", distance " + Vector3.Distance(vehicle.ThisT.position, target.position).ToString("0.0"));
        Console.WriteLine("arrow: heading " + Heading(ArrowPointer.I.ThisT));
        Console.WriteLine("camera: on " + (camera == null ? "nothing" : camera.name + (camera.parent == null ? "" : " of " + camera.parent.name)) + ", heading " + Heading(CameraManager.I.ThisT) + (DrunkEffect.I.enabled ? ", swaying" : ""));
        // An enabled PowerUpCollider means a pickup is in the world; the running list follows.
        Console.WriteLine("power-up: " + (pickup.enabled ? pickup.ThisPowerUp.GetType().Name + " at " + Place(pickup.ThisT) : "none")
            + ", running: " + string.Join(" ", PowerUpManager.I.RunningPowerUps.Select(p => p.GetType().Name)));
        Console.WriteLine("time scale: " + Time.timeScale + ", screen: " + Screen.width + " wide" + (Screen.fullScreen ? ", full screen" : ""));
    }

    private static string Place(Transform t)
    {
        Vector3 p = t.position;
        // Invariant culture with one decimal, so coordinates print the same on every locale.
        return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0}) heading {3}", p.x, p.y, p.z, Heading(t));
    }

    /// <summary>
    /// Degrees clockwise from +z seen from above: 0 faces +z, 90 faces +x.
    /// </summary>
    private static int Heading(Transform t)
    {
        Vector3 f = t.forward;
        // Atan2 gives -180..180; adding 360 and taking the remainder gives 0..359. Forward (-1, 0,
        // 0) gives -90 + 360 = 270; 359.6 rounds to 360 and wraps to 0.
        return (int)Math.Round(Math.Atan2(f.x, f.z) * 180 / Math.PI + 360) % 360;
    }
}
