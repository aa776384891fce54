using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// Loads "Menu" and plays it from input, a line at a time: "SECONDS [BUTTON ...]" holds exactly
// those buttons for that many seconds; any other line is a context menu entry.
public static class Program
{
    public static void Main() => Play(Console.In);

    public static void Play(TextReader input)
    {
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        for (string line; (line = input.ReadLine()) != null;) Do(line);
    }

    public static void Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        if (float.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            EngineHost.Hold(words.Skip(1).ToArray());
            EngineHost.Run(seconds);
        }
        else ContextMenu(line.Trim());
    }

    // Calls the entry on the live component that has it, as the editor's menu does.
    static void ContextMenu(string entry)
    {
        foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            foreach (var method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (method.GetCustomAttribute<UnityEngine.ContextMenu>()?.menuItem == entry)
                {
                    method.Invoke(behaviour, null);
                    return;
                }
        Console.WriteLine("No live component has the context menu entry \"" + entry + "\".");
    }
}
