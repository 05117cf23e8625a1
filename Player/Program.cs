// The Player: the host's part of the Unity player. It builds the start-up scene (or --scene NAME)
// and each scene that Application.LoadLevel names, runs frames, and reads commands, one a line,
// from SCRIPT or standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using com.unity3d.player;
using UnityEngine;

/// <summary>
/// Sets the Application paths and language from the arguments and gives the Host its scene builder
/// and names. It then loads the first scene and passes each command line to Run until input ends or
/// a quit is requested.
/// </summary>
static class Program
{
    const string Usage = "usage: Player [--persistent DIR] [--data DIR] [--scene NAME] [--language NAME] [SCRIPT]";

    /// <summary>
    /// Returns 2 after printing the usage on a bad argument list, and 0 when the command loop ends;
    /// failed commands are only printed and do not change the exit code.
    /// </summary>
    static int Main(string[] args)
    {
        string persistent = "persistent", scene = Scenes.StartUp, script = null;
        // The default data directory comes from the assembly's "DataPath" metadata attribute;
        // First throws if that attribute is absent, before any argument is read.
        string data = typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "DataPath").Value;
        var language = SystemLanguage.English;
        for (int i = 0; i < args.Length; i++)
        {
            string a = args[i];
            // An option given as the last argument has no value to take; this test runs before
            // options are matched, so an unknown "--x" at the end also exits here.
            if (a.StartsWith("--") && i + 1 >= args.Length) { Console.Error.WriteLine(Usage); return 2; }
            // The pre-increment consumes the option's value, so the loop does not treat it as a
            // script path.
            if (a == "--persistent") persistent = args[++i];
            else if (a == "--data") data = args[++i];
            else if (a == "--scene") scene = args[++i];
            else if (a == "--language") language = Enum.Parse<SystemLanguage>(args[++i]);
            else if (a.StartsWith("--") || script != null) { Console.Error.WriteLine(Usage); return 2; }
            else script = a;
        }
        // Relative directories resolve against the current working directory.
        Application.dataPath = Path.GetFullPath(data);
        Application.persistentDataPath = Path.GetFullPath(persistent);
        Application.systemLanguage = language;
        Directory.CreateDirectory(Application.persistentDataPath);

        // The builder and names must be set before LoadFirstScene, which builds the chosen scene
        // with them.
        Host.BuildScene = Scenes.Build;
        Host.Scenes = Scenes.Names;
        Host.LoadFirstScene(scene);

        TextReader input = script == null ? Console.In : File.OpenText(script);
        string line;
        // QuitRequested is checked before each read, so no line after a quit is run.
        while (!Host.QuitRequested && (line = input.ReadLine()) != null)
        {
            // Null separators split on any whitespace, and RemoveEmptyEntries drops the gaps, so a
            // blank line gives no words and is skipped.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            // Bad numbers, unknown enum names and missing arguments are reported, and the loop
            // goes on; for example "wait" alone fails on w[1] and prints "error: bad command:
            // wait". Other exceptions are not caught here.
            try { Run(words); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Host.Print("error: bad command: " + line.Trim());
            }
        }
        return 0;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any system locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Host.QuitRequested; i++) Host.Frame();
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "tap":
                {
                    // The box centre (0.5, 0.5) is used unless both fractions are given, so "tap a
                    // 0.2" still taps the centre.
                    Vector3? p = Point(w[1], w.Length > 3 ? F(w[2]) : 0.5f, w.Length > 3 ? F(w[3]) : 0.5f);
                    // Point has already printed why there is no point.
                    if (p == null) return;
                    // The press and the release fall on separate frames.
                    Mouse(p.Value, true);
                    Mouse(p.Value, false);
                    break;
                }
            case "drag":
                {
                    Vector3? p0 = Point(w[1], F(w[2]), F(w[3])), p1 = Point(w[1], F(w[4]), F(w[5]));
                    if (p0 == null || p1 == null) return;
                    // Duration in seconds at 60 frames a second, 0.5 by default: 0.5 × 60 = 30
                    // steps, giving 31 held frames from p0 to p1 and then one release frame. Max
                    // keeps at least one step, so i / steps never divides by zero.
                    int steps = Math.Max(1, (int)Math.Round((w.Length > 6 ? F(w[6]) : 0.5f) * 60));
                    for (int i = 0; i <= steps; i++)
                        Mouse(Vector3.LerpUnclamped(p0.Value, p1.Value, (float)i / steps), true);
                    Mouse(p1.Value, false);
                    break;
                }
            case "key":
                Input.hostKeys.Add(Enum.Parse<KeyCode>(w[1]));
                Frames(1);
                break;
            case "wait":
                // "wait 1" runs 60 frames, "wait 0.01" rounds to 1, and "wait 0" runs none.
                Frames((int)Math.Round(F(w[1]) * 60));
                break;
            case "pause":
                // The pause message is sent before Paused is set, and the resume message after it
                // is cleared, so both go out while the host is unpaused.
                Host.Broadcast("OnApplicationPause", true);
                Host.Paused = true;
                break;
            case "resume":
                Host.Paused = false;
                Host.Broadcast("OnApplicationPause", false);
                break;
            case "native":
                // Words after the method are joined again with single spaces, so runs of
                // whitespace in the message become one space.
                UnityPlayer.UnitySendMessage(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : "");
                break;
            case "show":
                Show(w[1]);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Host.Print("error: unknown command " + w[0]);
                break;
        }
    }

    /// <summary>
    /// The position and button state are set first, then one frame runs so the scene reads them.
    /// </summary>
    static void Mouse(Vector3 screenPoint, bool held)
    {
        Input.hostMousePosition = screenPoint;
        Input.hostMouseHeld = held;
        Frames(1);
    }

    /// <summary>The screen point at fractions (fx, fy) of the object's collider box, if it is on the screen.</summary>
    static Vector3? Point(string path, float fx, float fy)
    {
        // A missing object and an object without a BoxCollider give the same error.
        BoxCollider box = Host.Find(path)?.GetComponent<BoxCollider>();
        if (box == null)
        {
            Host.Print("error: no collider at " + path);
            return null;
        }
        var (min, max) = box.WorldBox;
        // The fractions interpolate across the box's x and y: with min.x −1, max.x 1 and fx 0.25,
        // x is −0.5.
        Vector3 world = new Vector3(min.x + (max.x - min.x) * fx, min.y + (max.y - min.y) * fy, min.z);
        // Input.mousePosition has no depth, as in Unity.
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        // Points exactly on the screen's edges still count as on it.
        if (screen.x < 0 || screen.x > Screen.width || screen.y < 0 || screen.y > Screen.height)
        {
            Host.Print("error: " + path + " is off the screen at (" + screen.x.ToString("0", CultureInfo.InvariantCulture) + ", " + screen.y.ToString("0", CultureInfo.InvariantCulture) + ")");
            return null;
        }
        return new Vector3(screen.x, screen.y, 0);
    }

    static void Show(string path)
    {
        GameObject go = Host.Find(path);
        if (go == null)
        {
            Host.Print("show " + path + ": none");
            return;
        }
        // Each component part below is added only when the object has that component.
        string text = "show " + path + ": active " + go.activeInHierarchy + ", position " + go.transform.position;
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr != null && sr.sprite != null)
            text += ", sprite " + sr.sprite.name + " " + sr.sprite.rect.width + "x" + sr.sprite.rect.height + ", colour " + sr.color;
        tk2dSprite sprite = go.GetComponent<tk2dSprite>();
        if (sprite != null) text += ", scale " + sprite.scale + ", colour " + sprite.color;
        tk2dSpriteAnimator animator = go.GetComponent<tk2dSpriteAnimator>();
        if (animator != null && animator.CurrentClip != null)
            text += ", clip " + animator.CurrentClip.name + (animator.Playing ? " playing" : " stopped");
        tk2dButton button = go.GetComponent<tk2dButton>();
        if (button != null) text += ", button " + (button.enabled ? "on" : "off");
        // The ad details come from the ADControl instance, not from the object; they are shown
        // only for objects carrying ADControlInterface.
        if (go.GetComponent<ADControlInterface>() != null)
        {
            ADControl ads = ADControl.getInstance();
            // Native blocks are listed in index order as " index:WxH", using each block's image
            // size.
            text += ", banner " + ads.BannerHeight + ", native " + ads.NativeState + ", blocks" +
                string.Concat(ads.Natives.OrderBy(n => n.index).Select(n => " " + n.index + ":" + n.image.rect.width + "x" + n.image.rect.height));
        }
        Host.Print(text);
    }
}
