/*
 * Stand-ins for the ad, analytics and cloud-sheet SDKs (GBNHZinit, GBNHZshow, LANRIDORFlurry,
 * LANRIDORCloud): not the real SDKs. No ad network and no cloud here: each load listener is answered
 * once, on the next frame, with false; ads and events are printed; a sheet is read from the local file
 * Cloud/BOOK/SHEET.csv in the working directory, whose header row names the fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Ad SDK start.</summary>
public class GBNHZinit : MonoBehaviour
{
    static readonly List<Action<bool>> listeners = new List<Action<bool>>();

    public static void AddOnLoadListener(Action<bool> listener)
    {
        listeners.Add(listener);
        EngineHost.Later(() => { if (listeners.Remove(listener)) listener(false); });
    }

    public static void RemoveOnLoadListener(Action<bool> listener) => listeners.Remove(listener);

    /// <summary>No ad configuration here, so no policy address.</summary>
    public static string GetUrlPolicy() => "";
}

/// <summary>Ads shown: prints the placement and shows nothing.</summary>
public class GBNHZshow : MonoBehaviour
{
    static GBNHZshow _instance;

    public static GBNHZshow Instance
    {
        get
        {
            if (_instance == null) _instance = FindObjectOfType<GBNHZshow>() ?? new GameObject("GBNHZshow").AddComponent<GBNHZshow>();
            return _instance;
        }
    }

    public void Show(string placement) => Console.WriteLine("Ad: " + placement);
}

/// <summary>Analytics: prints each event.</summary>
public class LANRIDORFlurry
{
    public static readonly LANRIDORFlurry Instance = new LANRIDORFlurry();

    public void pSetEventKeyVal(string key, string value) => Console.WriteLine("Event: " + key + " = " + value);
}

/// <summary>Cloud sheets, read from local files.</summary>
public static class LANRIDORCloud
{
    const string Folder = "Cloud";
    static readonly List<Action<string, bool>> listeners = new List<Action<string, bool>>();

    public static void AddOnLoadListener(Action<string, bool> listener)
    {
        listeners.Add(listener);
        EngineHost.Later(() =>
        {
            if (!listeners.Remove(listener) || !Directory.Exists(Folder)) return;
            foreach (var book in Directory.GetDirectories(Folder).OrderBy(d => d)) listener(Path.GetFileName(book), false);
        });
    }

    public static void RemoveOnLoadListener(Action<string, bool> listener) => listeners.Remove(listener);

    public static T[] ReadSheet<T>(string book, string sheet) where T : new()
    {
        var file = Path.Combine(Folder, book, sheet + ".csv");
        if (!File.Exists(file)) return null;
        var lines = File.ReadAllLines(file).Where(l => l.Trim().Length > 0).ToArray();
        if (lines.Length == 0) return null;
        var fields = lines[0].Split(',').Select(h => typeof(T).GetField(h.Trim(), BindingFlags.Public | BindingFlags.Instance)).ToArray();
        return lines.Skip(1).Select(line =>
        {
            var row = new T();
            var cells = line.Split(',');
            for (int i = 0; i < fields.Length && i < cells.Length; i++)
                fields[i]?.SetValue(row, Convert.ChangeType(cells[i].Trim(), fields[i].FieldType, CultureInfo.InvariantCulture));
            return row;
        }).ToArray();
    }
}
