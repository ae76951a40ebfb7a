// The host's part of the engine, and no more: the build's scenes, the global scene's one object,
// then frames at about 60 a second until the game quits or Ctrl-C.
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        string[] sceneNames = new string[(int)LevelsManager.SceneNames.LevelXCredits + 1];
        for (int i = 0; i < sceneNames.Length; i++)
            sceneNames[i] = ((LevelsManager.SceneNames)i).ToString();

        Engine.SetBuildScenes(sceneNames);
        Engine.SetSceneContent(0, () => new GameObject("Global Managers").AddComponent<GlobalManagers>());
        Engine.LoadFirstScenes();

        bool stop = false;
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stop = true;
        };
        while (!stop && !Engine.QuitRequested)
        {
            Engine.Frame();
            Thread.Sleep(16);
        }
    }
}
