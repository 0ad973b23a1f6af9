// The start: plays the engine's part. Registers the scenes, loads scene 0, runs the frames and reads
// typed commands from standard input, one a line (see Commands).
using System;
using UnityEngine;

Application.companyName = "LANRIDOR";
Scenes.Register();
EngineHost.Load(0);
Console.WriteLine("Scene: " + Application.loadedLevelName + ". Commands: click OBJECT METHOD [ARG], slide OBJECT VALUE, key KEYCODE, wait SECONDS, screen, quit");
string line;
while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
    if (!Commands.Execute(line)) break;
