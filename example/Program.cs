/*
 * Reads commands one per line, from the file named by the first argument or else from standard
 * input, and prints the state line after booting and after each recognised command. Run turns a
 * command into frames with a key held, a simulated button press, or an object dump built by Show
 * and the recursive Format. Frames fills Input.held and Input.down for the engine before each
 * frame and empties them after, so no key outlasts its command.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the game from typed commands: does the engine's part for the stand-in in stubs/ (runs
/// frames of 1/60 s, turns commands into keys and button clicks) and prints what a player sees.
/// </summary>
public static class Program {
    private static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode> {
        ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow, ["jump"] = KeyCode.Space, ["1"] = KeyCode.Alpha1,
        ["2"] = KeyCode.Alpha2, ["3"] = KeyCode.Alpha3, ["esc"] = KeyCode.Escape, ["mouse"] = KeyCode.Mouse0,
    };

    // Each button of the scenes, and the UIManager method its onClick calls.
    private static readonly Dictionary<string, (string button, System.Action click)> buttons = new Dictionary<string, (string, System.Action)> {
        // Each lambda reads UIManager.instance when the click runs, so it acts on the manager of
        // whatever scene is loaded at that moment.
        ["start"] = ("StartButton", () => UIManager.instance.StartGame()),
        ["quit"] = ("QuitButton", () => UIManager.instance.QuitGame()),
        ["menu"] = ("MenuButton", () => UIManager.instance.MainMenu()),
        ["restart"] = ("RestartButton", () => UIManager.instance.RestartGame()),
        ["resume"] = ("ResumeButton", () => UIManager.instance.TogglePausePanel()),
    };

    public static void Main(string[] args) {
        Boot();
        System.Console.WriteLine(State());
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : System.Console.In;
        string line;
        // Quit is checked before each read, so lines after a command that quits are never run.
        while (!Application.quitRequested && (line = input.ReadLine()) != null) {
            if (line.Trim().Length > 0) System.Console.WriteLine(Run(line));
        }
    }

    public static void Boot() {
        // Register must come first, because Engine.Boot loads scene 0 of the list it fills, here
        // the main menu.
        Scenes.Register();
        Engine.Boot();
    }

    // Runs one command; returns what it shows, then the state line.
    public static string Run(string line) {
        string[] w = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        string what = w.Length > 1 ? w[1] : "";
        int count = 0;
        // A count must be a positive integer, or the command falls through to unknown; hold right
        // 30 runs 30 frames with RightArrow held, pressed down only in the first.
        if (w[0] == "hold" && w.Length == 3 && keys.ContainsKey(what) && int.TryParse(w[2], out count) && count > 0) Frames(count, keys[what]);
        else if (w[0] == "press" && w.Length == 2 && keys.ContainsKey(what)) Frames(1, keys[what]);
        else if (w[0] == "wait" && w.Length == 2 && int.TryParse(what, out count) && count > 0) Frames(count, null);
        else if (w[0] == "click" && w.Length == 2 && buttons.ContainsKey(what)) {
            // Without this check the lambda would still call UIManager, as with click restart on
            // the main menu, where no RestartButton is made.
            if (!GameObject.Find(buttons[what].button)) return $"no {what} button here\n" + State();
            buttons[what].click();
            // One frame lets the handler's effects run before State is read, including a scene
            // change, which the engine loads at the end of a frame.
            Frames(1, null);
        }
        else if (w[0] == "show" && w.Length > 1) return Show(string.Join(" ", w[1..])) + State();
        else return "unknown: " + line.Trim();
        return State();
    }

    /// <summary>
    /// down holds the key only in frame 0, so GetKeyDown fires once per command even for hold; a
    /// quit ends the loop early.
    /// </summary>
    private static void Frames(int count, KeyCode? key) {
        for (int i = 0; i < count && !Application.quitRequested; i++) {
            if (key is KeyCode k) {
                Input.held.Add(k);
                if (i == 0) Input.down.Add(k);
            }
            Engine.Frame();
            Input.down.Clear();
        }
        Input.held.Clear();
    }

    public static string State() {
        PlayerMovementController hero = PlayerMovementController.instance;
        GameManager game = GameManager.instance;
        string weapon = !hero ? "-" : hero.swordAnim.gameObject.activeSelf ? "sword" : hero.bowAnim.gameObject.activeSelf ? "bow" : "none";
        return $"[{SceneManager.GetActiveScene().name}] player {(hero ? hero.transform.position.ToString() : "-")}"
            + $" health {(game ? game.currentHealth.ToString() : "-")} coins {(game ? game.currentCoin.ToString() : "-")} weapon {weapon}"
            + $" time {Time.timeScale} pause {(GameObject.Find("PausePanel") ? "shown" : "hidden")} cursor {(Cursor.visible ? "visible" : "hidden")}";
    }

    // The named object, active or not (an active one first): its place and each component's public and serialized
    // values.
    private static string Show(string name) {
        // OrderBy sorts false before true, so active objects come first: show Coin picks an active
        // scene coin, not the inactive prefab under Prefabs.
        GameObject go = Engine.objects.OrderBy(o => !o.activeInHierarchy).FirstOrDefault(o => o.name == name);
        if (!go) return $"no object {name}\n";
        string text = $"{name}: {(go.activeInHierarchy ? "active" : "inactive")} at {go.transform.position}\n";
        foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform))) {
            System.Type type = c.GetType();
            IEnumerable<string> values = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)))
                .Select(f => $"{f.Name}={Format(f.GetValue(c))}")
                .Concat(type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .Where(p => p.DeclaringType.Assembly == typeof(Object).Assembly && p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(Object) && p.GetIndexParameters().Length == 0)
                    .Select(p => $"{p.Name}={Format(p.GetValue(c))}"));
            text += $"  {type.Name}: {string.Join(" ", values)}\n";
        }
        return text;
    }

    /// <summary>
    /// Order matters: the string and dictionary cases come before IEnumerable, which both also are,
    /// and a destroyed Object tests false and prints null; floats keep at most two decimals, so
    /// 0.45 stays 0.45 and 5 prints 5.
    /// </summary>
    private static string Format(object value) => value switch {
        null => "null",
        Object o => o ? o.name : "null",
        string s => $"\"{s.Replace("\n", "\\n")}\"",
        System.Collections.IDictionary d => "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => $"{k}={Format(d[k])}")) + "}",
        System.Collections.IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
        float f => f.ToString("0.##"),
        _ => value.ToString(),
    };
}
