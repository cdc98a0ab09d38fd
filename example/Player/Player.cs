using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using SimpleFileBrowser;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: registers the scenes, runs about 60 frames a second and carries out a user's actions.
/// </summary>
public class Player
{
    /// <summary>
    /// Engine time, in seconds, before which Waiting holds; only the wait action sets it.
    /// </summary>
    float waitUntil;
    /// <summary>
    /// Engine time the next frame may start at; Frame sleeps until then, so frames start at most
    /// once every 1/60 s.
    /// </summary>
    float nextFrame;

    public Player(string dataDir)
    {
        Engine.Init(dataDir);
        Engine.RegisterScene("Login", Scenes.Login);
        Engine.RegisterScene("Menu", Scenes.Menu);
        Engine.RegisterScene("GameScene", Scenes.GameScene);
        Engine.RegisterScene("Samples", Scenes.Samples);
    }

    public bool Waiting => Engine.Now < waitUntil;

    /// <summary>Starts over from a fresh engine with that scene.</summary>
    public void Load(string scene)
    {
        // Reset comes first so that objects kept across scene loads in an earlier run are
        // destroyed too, not only the scene's own objects.
        Engine.Reset();
        SceneManager.LoadScene(scene);
    }

    public void Frame()
    {
        // If the last frame began less than 1/60 s ago, the thread sleeps the rest: nextFrame 10.0
        // with Now 9.99 sleeps 10 ms. A slow frame gives a negative delay and no sleep.
        float delay = nextFrame - Engine.Now;
        if (delay > 0) Thread.Sleep(TimeSpan.FromSeconds(delay));
        // This is set before the frame runs, so the frame's own work counts against its 1/60 s.
        nextFrame = Engine.Now + 1f / 60f;
        Engine.Frame();
    }

    /// <summary>Carries out an action, then lets the game run until it is done (at least one frame).</summary>
    public void Run(string action)
    {
        Do(action);
        // The do-while runs at least one frame even when no wait was set, so what the action
        // started gets a frame before Run returns.
        do Frame(); while (Waiting);
    }

    public void Do(string action)
    {
        Console.WriteLine("> " + action);
        // The split gives at most three words, so the last one keeps its spaces: "type Panel/Login
        // my name" types "my name".
        string[] words = action.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // A missing word (index out of range), a bad number or key name, or a path that resolves
        // to nothing throws here and is logged below; the next action still runs.
        try
        {
            switch (words[0])
            {
                case "click": Click(Resolve(words[1])); break;
                case "type":
                    var field = Resolve(words[1]).GetComponent<TMP_InputField>();
                    // A type action with no text types an empty string.
                    field.TypeText(words.Length > 2 ? words[2] : "");
                    field.EndEdit();
                    break;
                case "choose": Resolve(words[1]).GetComponent<TMP_Dropdown>().value = int.Parse(words[2]); break;
                case "key": Input.Press(Enum.Parse<KeyCode>(words[1])); break;
                case "hold": Input.Press(Enum.Parse<KeyCode>(words[1]), Seconds(words[2])); break;
                // Only waitUntil moves here; the caller's loop keeps running frames until the
                // engine clock passes it.
                case "wait": waitUntil = Engine.Now + Seconds(words[1]); break;
                case "screen": Screen(); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("Unknown action: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" read as half a second whatever the machine's locale.
    /// </summary>
    static float Seconds(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>The pointer is on the object, the mouse button down for the next frame; a button is pressed, a toggle flips.</summary>
    static void Click(GameObject target)
    {
        // The pointer click is sent before the checks, so a disabled or inactive target still gets
        // the mouse input but not the button or toggle action.
        Input.Click(target.transform.position);
        var selectable = target.GetComponent<Selectable>();
        if (selectable == null || !selectable.interactable || !target.activeInHierarchy)
        {
            Console.WriteLine("Nothing to click at " + target.name);
            return;
        }
        selectable.Select();
        if (selectable is Button button) button.onClick.Invoke();
        else if (selectable is Toggle toggle) toggle.isOn = !toggle.isOn;
    }

    /// <summary>Names from a root separated by '/'; a number picks the child at that index.</summary>
    public static GameObject Resolve(string path)
    {
        string[] parts = path.Split('/');
        // Among roots that share a name, active ones come first; OrderBy is stable, so ties keep
        // their order in Engine.Roots.
        Transform current = Engine.Roots.Where(r => r.name == parts[0]).OrderBy(r => r.activeSelf ? 0 : 1).FirstOrDefault()?.transform;
        foreach (string part in parts.Skip(1))
        {
            // Once a step finds nothing, the rest of the path is skipped and the check after the
            // loop throws.
            if (current == null) break;
            // A number below childCount picks by index; an out-of-range number, such as "5" under
            // three children, falls back to matching a child named "5".
            current = int.TryParse(part, out int index) && index < current.childCount ? current.GetChild(index)
                : Enumerable.Range(0, current.childCount).Select(current.GetChild).Where(c => c.name == part).OrderBy(c => c.gameObject.activeSelf ? 0 : 1).FirstOrDefault();
        }
        if (current == null) throw new ArgumentException("No object at " + path);
        return current.gameObject;
    }

    /// <summary>One line per active object that shows something, by path.</summary>
    static void Screen()
    {
        void Visit(GameObject go, string path)
        {
            // Only activeSelf is checked, and the walk goes no deeper, so an inactive object hides
            // its whole subtree.
            if (!go.activeSelf) return;
            foreach (Component c in go.GetComponents<Component>())
            {
                // A label whose text is empty matches no later case and prints nothing. Newlines
                // are escaped so that each component stays on one output line.
                string shown = c switch
                {
                    TMP_InputField f => "[input] \"" + f.text + "\"",
                    TMP_Text label when label.text != "" => "\"" + label.text.Replace("\n", "\\n") + "\"",
                    Toggle toggle => toggle.isOn ? "[x]" : "[ ]",
                    TMP_Dropdown d => "[dropdown] " + (d.value >= 0 && d.value < d.options.Count ? d.options[d.value].text : ""),
                    Button b => b.interactable ? "[button]" : "[button, disabled]",
                    RawImage r => "[image] " + r.color + (r.texture != null ? " " + r.texture.width + "x" + r.texture.height : ""),
                    Image i => "[image] " + i.color,
                    _ => null,
                };
                if (shown != null) Console.WriteLine(path + ": " + shown);
            }
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                // A child is shown by its index instead of its name when it is a clone or shares
                // its name with a sibling. For example, two "LoginLine(Clone)" lines print as
                // .../Lines/0 and .../Lines/1, which Resolve reads back by index.
                bool twin = child.name.EndsWith("(Clone)") || Enumerable.Range(0, t.childCount).Count(j => t.GetChild(j).name == child.name) > 1;
                Visit(child.gameObject, path + "/" + (twin ? i.ToString() : child.name));
            }
        }
        foreach (GameObject root in Engine.Roots.ToList()) Visit(root, root.name);
    }
}
