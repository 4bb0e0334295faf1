// The host's loop: boots a scene as a new process would, runs frames and carries out the typed
// commands (frames N, click NAME, key NAME, swipe DX [DY], show, scene N, quit).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ColorTunnel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Each writable static field of the game's assembly, mapped to its value at the first
    /// ResetStatics. It stays null until then, which is how the first call is told apart.
    /// </summary>
    static Dictionary<FieldInfo, object> statics;

    /// <summary>A fresh start: the game's statics as first loaded, an empty engine, then the scene (index or name).</summary>
    public static void Boot(string scene = "0")
    {
        // Statics go back to their first-load values before the engine is reset and the scenes are
        // registered, so the scene built next starts as it would in a fresh process.
        ResetStatics();
        Engine.Reset();
        Scenes.Register();
        // Text that parses as an integer loads by build index, anything else by name. "1" loads
        // index 1 and "Roller" loads by name, so a scene named with digits alone can only be
        // reached by index.
        if (int.TryParse(scene, out int index)) SceneManager.LoadScene(index); else SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    static void ResetStatics()
    {
        bool first = statics == null;
        if (first) statics = new Dictionary<FieldInfo, object>();
        // Open generic types are skipped because their statics can't be read without type
        // arguments, and constants and readonly fields are left out. The first pass records each
        // value and later passes write it back, so a reference-type field gets the same object
        // again, not a copy.
        foreach (Type t in typeof(UIHandler).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    if (first) statics[f] = f.GetValue(null);
                    else f.SetValue(null, statics[f]);
                }
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    /// <summary>Carries out one command; false when it is quit.</summary>
    public static bool Run(string line)
    {
        // Splits into at most two parts, the command word and the rest: "swipe 30 -10" gives
        // "swipe" and "30 -10". A blank line gives no words and falls to the empty case.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words.Length > 0 ? words[0] : "")
        {
            case "": break;
            // A missing or non-numeric count throws FormatException, which Program's loop reports
            // as not understood before reading on.
            case "frames": Frames(int.Parse(arg)); break;
            case "click": Click(arg); break;
            case "key":
                // Key names match KeyCode ignoring case, and an unknown name throws
                // ArgumentException. The frame after the press is what lets scripts see it.
                Input.PressKey(Enum.Parse<KeyCode>(arg, true));
                Engine.Frame();
                break;
            case "swipe":
                // "swipe 50" gives dx 50 and dy 0. A bare "swipe" leaves the array empty, so d[0]
                // throws IndexOutOfRangeException.
                float[] d = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(float.Parse).ToArray();
                Swipe(d[0], d.Length > 1 ? d[1] : 0);
                break;
            case "show": Show(); break;
            case "scene":
                SceneManager.LoadScene(int.Parse(arg));
                Engine.Frame();
                break;
            case "quit": return false;
            default: Console.WriteLine("commands: frames N, click NAME, key NAME, swipe DX [DY], show, scene N, quit"); break;
        }
        return true;
    }

    /// <summary>Presses at the screen's middle in one frame and lets go DX, DY away in the next.</summary>
    public static void Swipe(float dx, float dy = 0)
    {
        // Press and release land in separate frames: swipe 100 -20 presses at (400, 300) and
        // releases at (500, 280).
        Vector3 start = new Vector3(400, 300, 0);
        Input.SetMouse(start, true, false);
        Engine.Frame();
        Input.SetMouse(start + new Vector3(dx, dy, 0), false, true);
        Engine.Frame();
    }

    /// <summary>Clicks the active button of that name, then runs the frame.</summary>
    public static bool Click(string name)
    {
        // When several buttons share a name, only the first exact match is clicked.
        Button b = Object.FindObjectsOfType<Button>().FirstOrDefault(x => x.name == name);
        bool found = b != null;
        if (found) b.Click();
        else Console.WriteLine("no button " + name + " on screen");
        // The frame runs whether or not a button was found, so a missed click still advances one
        // frame.
        Engine.Frame();
        return found;
    }

    static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", " + Time.time.ToString("F2") + " s");
        // pages starts empty and only UI fills it. Unity's bool test is false for destroyed
        // objects, so destroyed pages count as absent.
        if (Scenes.pages.Any(p => p))
            Console.WriteLine("pages: " + string.Join(" ", Enumerable.Range(0, Scenes.pages.Length).Where(i => Scenes.pages[i] && Scenes.pages[i].activeInHierarchy)));
        // Texts directly under a Button are left out because the buttons line already shows them
        // as labels.
        Text[] texts = Object.FindObjectsOfType<Text>().Where(t => t.enabled && !(t.transform.parent && t.transform.parent.GetComponent<Button>())).ToArray();
        if (texts.Length > 0)
            Console.WriteLine("texts: " + string.Join(" | ", texts.Select(t => t.name + " \"" + t.text + "\"")));
        Button[] buttons = Object.FindObjectsOfType<Button>();
        if (buttons.Length > 0)
            Console.WriteLine("buttons: " + string.Join(", ", buttons.Select(b =>
            {
                string label = b.GetComponentInChildren<Text>()?.text;
                // A label is printed only when it differs from the name, so Btn's default label
                // adds nothing. A button that can't be interacted with gets [locked].
                return b.name + (label != null && label != b.name ? " \"" + label + "\"" : "") + (b.interactable ? "" : " [locked]");
            })));
        if (Scenes.pages.Any(p => p))
            Console.WriteLine("coins " + StoreManager.GetCoins() + ", score " + GameManager.Score + ", best " + PlayerPrefs.GetInt(GameEnums.bestScore));
        ball player = Object.FindObjectOfType<ball>();
        if (player)
            Console.WriteLine("ball at " + player.transform.position + ", colour " + player.skinIndex + " " + GameManager.Instance.ballMats[player.skinIndex].name
                + ", speed " + player.speed.ToString("F2") + (GameManager.BoosterActive ? ", booster" : "") + (GameManager.GamePause ? ", paused" : ""));
        Transform from = player ? player.transform : Object.FindObjectOfType<Roller_Player>()?.transform;
        if (from)
        {
            // These are the six nearest colliders ahead on z. The AddTrigger and Destroyer
            // triggers are left out, so only track objects show.
            var ahead = Object.FindObjectsOfType<Collider>().Select(c => c.transform)
                .Where(t => t.position.z > from.position.z && !t.CompareTag("AddTrigger") && !t.GetComponent<Destroyer>())
                .OrderBy(t => t.position.z).Take(6);
            Console.WriteLine("ahead: " + string.Join(" | ", ahead.Select(t => t.tag + " " + (t.GetComponent<MeshRenderer>()?.material.name ?? "")
                + " at x " + t.position.x.ToString("F1") + " z " + t.position.z.ToString("F1"))));
        }
        Roller_Player roller = Object.FindObjectOfType<Roller_Player>();
        if (roller)
            Console.WriteLine("roller at " + roller.transform.position + ", roll " + roller.transform.eulerAngles.z.ToString("F1")
                + ", colour " + roller.skinIndex + (GameManager.GamePause ? ", paused" : ""));
        SnakeControler snake = Object.FindObjectOfType<SnakeControler>();
        if (snake)
            Console.WriteLine("snake head at " + snake.transform.position + ", shells at "
                + string.Join(" ", Object.FindObjectsOfType<SnakeShell>().Select(s => s.transform.position.ToString())));
    }
}
