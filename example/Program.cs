// The start: does the host's part for the game's scripts. It registers each scene as the scene file would hold it
// (built in code, see Scenes/), loads scene 0 ("Loader"), then reads typed commands, feeds them to the engine
// stand-in, runs frames and prints what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The data folder is set before the scenes are registered and booted, because Kit.DataUrl
    /// reads Application.persistentDataPath whenever a scene builder calls it.
    /// </summary>
    public static int Main(string[] args)
    {
        // When CK_DATA is set it names the data folder; otherwise the folder is .ckdata under the
        // current directory.
        Application.persistentDataPath = Environment.GetEnvironmentVariable("CK_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), ".ckdata");
        Scenes.RegisterAll();
        Host.Boot();
        // Two seconds of play run before the first report, so the printed scene is whatever is
        // loaded once the Loader's first frames have played.
        Host.Run(2f);
        Console.WriteLine("> scene " + Host.LoadedScene);
        string line;
        // The loop ends at end of input, when ReadLine returns null, or on the line "quit"; Main
        // returns 0 in both cases.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without an echo, so a script can
            // hold comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit") break;
            // Each command is echoed before its output, so a transcript pairs every command with
            // what it printed.
            Console.WriteLine("> " + line);
            // Any exception from a command, such as a missing argument or a number that will not
            // parse, prints as one "error:" line, and the loop goes on to the next line.
            try { Console.Write(Run(line)); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        return 0;
    }

    /// <summary>
    /// The invariant culture makes "0.25" parse the same way whatever the machine's locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // One typed command; returns what it prints.
    public static string Run(string line)
    {
        // Main passes only trimmed, non-empty lines, so a[0] exists; repeated spaces produce no
        // empty entries.
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // rest keeps its inner spaces so button labels and scene names can contain them: "scene
        // Level 1" gives a[0] "scene" and rest "Level 1".
        string rest = line.Length > a[0].Length ? line.Substring(a[0].Length).Trim() : "";
        switch (a[0])
        {
            case "frames": Host.Frames(int.Parse(a[1])); break;
            case "wait": Host.Run(F(a[1])); break;
            // Each input command first queues its input through Host.Tap, Swipe or Key, and
            // PlayInput then plays it; the five swipe numbers go to Host.Swipe in the order typed.
            case "tap": Host.Tap(F(a[1]), F(a[2])); Host.PlayInput(); break;
            case "swipe": Host.Swipe(F(a[1]), F(a[2]), F(a[3]), F(a[4]), F(a[5])); Host.PlayInput(); break;
            // Key names parse ignoring case, so "key escape" gives KeyCode.Escape.
            case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); Host.PlayInput(); break;
            case "alert":
                // When no open alert has a button with that label, the message is returned and no
                // frames run; otherwise two frames let the game react to the press.
                if (!Prime31.EtceteraAndroid.pressAlertButton(rest)) return "no open alert has the button '" + rest + "'\n";
                Host.Frames(2);
                break;
            // The scene is loaded by name and two frames run before the reply, so LoadedScene
            // names the scene after the load.
            case "scene": Application.LoadLevel(rest); Host.Frames(2); return "scene " + Host.LoadedScene + "\n";
            case "show": return Screen();
            case "prefs": return string.Concat(PlayerPrefs.All.Select(p => Secure(p.Key) ? "secure " + PlayerPrefsWrapper.Decrypt(p.Key) + " = " + PlayerPrefsWrapper.Decrypt(p.Value) + "\n" : p.Key + " = " + p.Value + "\n"));
            // Only "off" cuts the network; any other word makes it reachable over the local
            // network.
            case "net": Application.internetReachability = a[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
            case "lang": Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), a[1], true); break;
            case "ad": UnityEngine.Advertisements.Advertisement.hostResult = (UnityEngine.Advertisements.ShowResult)Enum.Parse(typeof(UnityEngine.Advertisements.ShowResult), a[1], true); break;
            // "perm grant NAME" sets one named permission in the settings, while "perm grant"
            // alone sets grantPermissions; any word other than "grant" means deny.
            case "perm":
                if (a.Length > 2) Prime31.EtceteraAndroid.setPermissionInSettings(a[2], a[1] == "grant");
                else Prime31.EtceteraAndroid.grantPermissions = a[1] == "grant";
                break;
            // Any word other than "on" resumes the game; after "off", 0.1 s of play runs so the
            // resume takes effect before the next command.
            case "pause": Host.Pause(a[1] == "on"); if (a[1] == "off") Host.Run(0.1f); break;
            // An unknown verb returns a message instead of throwing.
            default: return "unknown command: " + a[0] + "\n";
        }
        return "";
    }
    // A downloaded texture has no name: its size tells it.
    static string Name(Texture t) { return t.name != "" ? t.name : "downloaded " + t.width + "x" + t.height; }
    // A key PlayerPrefsWrapper saved obfuscated: hex bytes joined by '-'.
    static bool Secure(string key) { return System.Text.RegularExpressions.Regex.IsMatch(key, "^([0-9A-F]{2}-)+[0-9A-F]{2}$"); }

    // What the screen shows: every active object that shows a text, a texture or a GUI control, open alerts, URLs opened.
    public static string Screen()
    {
        var sb = new System.Text.StringBuilder();
        sb.Append("scene: " + Host.LoadedScene + "\n");
        foreach (var go in Host.Objects.Where(g => g.activeInHierarchy))
        {
            var tm = go.GetComponent<TextMesh>();
            var r = go.GetComponent<Renderer>();
            // A renderer that is not visible, or whose bounds have zero size, is treated as
            // absent, so neither its text nor its texture is listed.
            if (r != null && (!r.isVisible || r.bounds.size == Vector3.zero)) r = null;
            if (tm != null && r != null && r.enabled) sb.Append("  text  " + go.name + ": \"" + tm.text + "\"\n");
            var gt = go.GetComponent<GUITexture>();
            // A GUITexture takes precedence; otherwise the material's texture is listed, except on
            // TextMesh objects, so a text is never also reported as an image.
            if (gt != null && gt.enabled && gt.texture != null) sb.Append("  image " + go.name + ": " + gt.texture.name + " alpha " + gt.color.a.ToString("0.00", CultureInfo.InvariantCulture) + "\n");
            else if (tm == null && r != null && r.enabled && r.sharedMaterial != null && r.sharedMaterial.mainTexture != null)
                sb.Append("  image " + go.name + ": " + Name(r.sharedMaterial.mainTexture) + "\n");
        }
        // After the objects come the GUI controls drawn, then the open alerts, then the opened
        // URLs, in that order.
        foreach (var d in GUI.Drawn) sb.Append("  gui   " + d + "\n");
        foreach (var al in Prime31.EtceteraAndroid.openAlerts) sb.Append("  alert \"" + al.Title + "\" \"" + al.Message + "\" [" + string.Join("] [", al.Buttons) + "]\n");
        foreach (var u in Host.OpenedUrls) sb.Append("  url   " + u + "\n");
        return sb.ToString();
    }
}
