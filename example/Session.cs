using System;
using System.Linq;
using NCMB;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the example's commands against the engine stand-in: scene loads, frames, touches, what UI
/// controls and SDK callbacks send, collisions, and what the scene shows or has saved.
/// </summary>
public class Session
{
    public Session()
    {
        Scenes.Register();
        // The backend's player count record, as the live service holds it.
        var playCount = new NCMBObject("PlayCount");
        playCount["Count"] = 0;
        playCount.SaveAsync();
    }

    /// <summary>Runs the commands and returns what the game printed meanwhile.</summary>
    public string Run(params string[] commands)
    {
        var output = new System.IO.StringWriter();
        var console = UnityHost.Out;
        UnityHost.Out = output;
        try
        {
            foreach (var command in commands) Execute(command);
        }
        finally
        {
            UnityHost.Out = console;
        }
        return output.ToString();
    }

    public void Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "load":
                SceneManager.LoadScene(words[1]);
                UnityHost.Frame();
                break;
            case "frames":
                for (var i = int.Parse(words[1]); i > 0; i--) UnityHost.Frame();
                break;
            case "tap":
                UnityHost.Tap();
                UnityHost.Frame();
                break;
            case "send":
                Send(words);
                break;
            case "collide":
                var stay = words[words.Length - 1] == "stay";
                var first = Resolve(words, 1, stay ? 2 : 1);
                UnityHost.Collide(first.Item1, Find(string.Join(" ", words.Skip(first.Item2).Take(words.Length - first.Item2 - (stay ? 1 : 0)))), stay);
                break;
            case "show":
                if (words.Length == 1)
                    UnityHost.Roots.ForEach(r => Show(r, "", false));
                else
                    Show(Find(string.Join(" ", words.Skip(1))), "", true);
                break;
            case "network":
                UnityHost.Online = words[1] == "on";
                break;
            case "prefs":
                if (words.Length > 2)
                    PlayerPrefs.SetString(words[1], string.Join(" ", words.Skip(2)));
                else
                    UnityHost.Out.WriteLine("{0} = {1}", words[1], Pref(words[1]));
                break;
            default:
                throw new ArgumentException("unknown command: " + words[0]);
        }
    }

    /// <summary>
    /// send PATH Component.Method [ARG] calls that component's method, as a wired UI control does;
    /// send PATH Method [ARG] sends the message to the object, as an SDK callback does.
    /// </summary>
    private static void Send(string[] words)
    {
        var (target, next) = Resolve(words, 1, 1);
        var method = words[next];
        var arg = next + 1 < words.Length ? string.Join(" ", words.Skip(next + 1)) : null;
        var dot = method.IndexOf('.');
        if (dot < 0)
        {
            target.SendMessage(method, arg);
            return;
        }
        var typeName = method.Substring(0, dot);
        var type = typeof(Player).Assembly.GetType(typeName) ?? typeof(GameObject).Assembly.GetType(typeName);
        object receiver = typeName == "GameObject" ? target : type == null ? null : target.GetComponent(type);
        if (receiver == null || UnityHost.Method(receiver.GetType(), method.Substring(dot + 1)) == null)
            throw new ArgumentException("no such method: " + method);
        UnityHost.Call(receiver, method.Substring(dot + 1), arg);
    }

    /// <summary>
    /// The shortest run of words from start that names an object, leaving at least rest words
    /// after it; returns the object and the index of the next word.
    /// </summary>
    private static (GameObject, int) Resolve(string[] words, int start, int rest)
    {
        for (var end = start + 1; end + rest <= words.Length; end++)
        {
            var found = Find(string.Join(" ", words.Skip(start).Take(end - start)), false);
            if (found != null) return (found, end);
        }
        return (Find(string.Join(" ", words.Skip(start))), 0);
    }

    /// <summary>
    /// A path from a root object of the scene down through child names, inactive ones included;
    /// a number stands for the child at that index.
    /// </summary>
    public static GameObject Find(string path, bool required = true)
    {
        var names = path.Split('/');
        var found = UnityHost.Roots.FirstOrDefault(r => r.name == names[0])?.transform;
        foreach (var name in names.Skip(1))
            found = found == null ? null : int.TryParse(name, out var i) ? (i < found.childCount ? found.GetChild(i) : null) : found.Find(name);
        if (found == null && required) throw new ArgumentException("no such object: " + path);
        return found?.gameObject;
    }

    private static void Show(GameObject go, string indent, bool children)
    {
        var line = indent + go.name + (go.activeSelf ? "" : " (inactive)") + " " + ((Vector2)go.transform.position);
        var text = go.GetComponent<Text>();
        if (text != null) line += " \"" + text.text + "\"";
        var slider = go.GetComponent<Slider>();
        if (slider != null) line += string.Format(" value={0:0.###}", slider.value);
        var button = go.GetComponent<Button>();
        if (button != null) line += button.interactable ? " enabled" : " disabled";
        var image = go.GetComponent<Image>();
        if (image?.sprite != null) line += " sprite=" + image.sprite.name;
        var raw = go.GetComponent<RawImage>();
        if (raw?.texture != null) line += " texture=" + raw.texture.name;
        foreach (var audio in go.GetComponents<AudioSource>())
            line += string.Format(" [{0} volume={1:0.##}{2}]", audio.clip?.name, audio.volume, audio.isPlaying ? " playing" : "");
        UnityHost.Out.WriteLine(line);
        if (!children) return;
        for (var i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, indent + "  ", true);
    }

    private static string Pref(string key)
    {
        if (!PlayerPrefs.HasKey(key)) return "(none)";
        var text = PlayerPrefs.GetString(key);
        if (text != "") return "\"" + text + "\"";
        var number = PlayerPrefs.GetFloat(key);
        return number != 0 ? number.ToString() : PlayerPrefs.GetInt(key).ToString();
    }
}
