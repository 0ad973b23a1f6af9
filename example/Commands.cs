// Typed commands that stand for a player's clicks: each one acts on the active scene, then runs a frame.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>Runs one command line; false on quit.</summary>
    public static bool Execute(string line)
    {
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "click" when words.Length >= 3:
                var rest = words[2].Split(' ', 2);
                var target = Find(words[1]);
                var button = target?.GetComponent<Button>();
                if (button != null && !Pressable(button)) Console.WriteLine(words[1] + " is disabled");
                else target?.SendMessage(rest[0], rest.Length > 1 ? rest[1] : null);
                EngineHost.Frame();
                break;
            case "slide" when words.Length == 3:
                var slider = Find(words[1])?.GetComponent<Slider>();
                if (slider != null) slider.value = float.Parse(words[2], CultureInfo.InvariantCulture);
                EngineHost.Frame();
                break;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                EngineHost.PressKey(key);
                EngineHost.Frame();
                break;
            case "wait" when words.Length == 2:
                EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "screen":
                Console.WriteLine(Screen());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
        return true;
    }

    /// <summary>The active object of that name, or of its copy NAME(Clone); NAME#N is the Nth of several, from 1.</summary>
    public static GameObject Find(string name)
    {
        var parts = name.Split('#');
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == parts[0] || t.name == parts[0] + "(Clone)").ElementAtOrDefault(n - 1)?.gameObject;
        if (found == null) Console.WriteLine("No active object " + name);
        return found;
    }

    /// <summary>The scene's name, then each active Text, TextMesh and Slider, and each Button that can't be pressed.</summary>
    public static string Screen()
    {
        var shown = UnityEngine.Object.FindObjectsOfType<Component>().Select(c => (c.name, value: c switch
        {
            Text t when t.enabled => t.text,
            TextMesh m => m.text,
            Slider s => s.value.ToString(CultureInfo.InvariantCulture),
            Button b when !Pressable(b) => "disabled",
            _ => null
        }));
        var lines = new[] { "Scene: " + Application.loadedLevelName }.Concat(shown.Where(c => c.value != null).Select(c => c.name + ": " + c.value));
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>Whether the engine would send a press to the button.</summary>
    static bool Pressable(Button button) => button.enabled && button.interactable;
}
