/*
 * Stand-in for the game engine's services (Time, Input, Screen, PlayerPrefs, Application,
 * SceneManager, Debug, Resources): not the engine itself. PlayerPrefs keeps its keys in
 * PlayerPrefs.txt in the working directory; Debug.Log and Application.OpenURL print a line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double clock, unscaledClock;

        public static float timeScale = 1;
        /// <summary>
        /// Every frame lasts a fixed 0.02 s times timeScale in this stub, while in Unity deltaTime
        /// is the measured length of the previous frame.
        /// </summary>
        public static float deltaTime => 0.02f * timeScale;
        public static float time => (float)clock;
        public static float unscaledTime => (float)unscaledClock;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { None, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Escape, Space, U }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout;
    }

    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";
        static Dictionary<string, object> keys;

        static Dictionary<string, object> Keys()
        {
            if (keys != null) return keys;
            keys = new Dictionary<string, object>();
            if (System.IO.File.Exists(File))
                foreach (var line in System.IO.File.ReadAllLines(File))
                {
                    var p = line.Split('\t');
                    if (p.Length == 3)
                        keys[p[1]] = p[0] == "i" ? (object)int.Parse(p[2], CultureInfo.InvariantCulture) : float.Parse(p[2], CultureInfo.InvariantCulture);
                }
            return keys;
        }

        /// <summary>
        /// Each SetInt or SetFloat rewrites the file at once here, while Unity keeps changes in
        /// memory until Save or a normal quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Keys()[key] = value;
            Save();
        }

        public static void Save()
        {
            System.IO.File.WriteAllLines(File, Keys().Select(k =>
                (k.Value is int ? "i\t" : "f\t") + k.Key + "\t" + Convert.ToString(k.Value, CultureInfo.InvariantCulture)));
        }

        public static bool HasKey(string key) => Keys().ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Keys().TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Keys().TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);

        public static void DeleteAll()
        {
            Keys().Clear();
            System.IO.File.Delete(File);
        }
    }

    public static class Application
    {
        public static string companyName = "DefaultCompany";
        public static string productName = "Game";
        public static string bundleIdentifier = "com.DefaultCompany.Game";

        public static string loadedLevelName => EngineHost.SceneName;
        public static void LoadLevel(string name)
        {
            int index = EngineHost.scenes.FindIndex(s => s.name == name);
            if (index < 0) Debug.LogError("Scene '" + name + "' is not in the build");
            else EngineHost.pendingLoad = index;
        }

        public static void LoadLevel(int index) => EngineHost.pendingLoad = index;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void Quit()
        {
            Console.WriteLine("Quit");
            EngineHost.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Resources
    {
        /// <summary>
        /// This only finds a GameObject registered with EngineHost.MakePrefab under a name equal to
        /// the whole path, while Unity loads assets from Resources folders.
        /// </summary>
        public static Object Load(string path, Type type) =>
            EngineHost.prefabs.TryGetValue(path, out var go) && type.IsInstanceOfType(go) ? go : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => EngineHost.scenes.Count;
        public static Scene GetActiveScene() => new Scene { buildIndex = EngineHost.current, name = EngineHost.SceneName };
        public static void LoadScene(int index) => Application.LoadLevel(index);
        public static void LoadScene(string name) => Application.LoadLevel(name);
    }
}
