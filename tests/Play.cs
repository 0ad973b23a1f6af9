// Shared set-up: every test starts from empty saved data and the example's scenes, and acts through
// the example's typed commands as a player does. Tests share static state, so they run one at a time.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    protected readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Global.TrainSelect = 0;
        Global.VagonSelect = 0;
        Global.reverse = false;
        Global.right = false;
        Global.train = new Global.TrainStat[8];
        AudioListener.volume = 1;
        Application.companyName = "LANRIDOR";
        EngineHost.QuitRequested = false;
        Scenes.Register();
    }

    protected static void Load(string scene) => EngineHost.Load(scene);

    protected static void Do(params string[] commands)
    {
        foreach (var c in commands) Commands.Execute(c);
    }

    protected static GameObject Find(string name) => Commands.Find(name);

    protected static string Text(string name) => Find(name).GetComponent<Text>().text;

    /// <summary>Whether an active object of that name is in the scene.</summary>
    protected static bool Shown(string name) => GameObject.Find(name) != null;
}
