using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the program as the example does, each time as a fresh process would: every static
/// reset, a save folder of its own, and the Galaxy user given. Each save folder is removed at
/// the next reset, the last one when the run ends.
/// </summary>
public static class Game
{
    static string folder;

    public static void Reset(string galaxyUserId = null)
    {
        Engine.Reset();
        ResetStatics(typeof(Engine).Assembly);
        ResetStatics(typeof(GlobalManagers).Assembly);
        Environment.SetEnvironmentVariable("GALAXY_USER_ID", galaxyUserId);
        if (folder != null)
            Directory.Delete(folder, true);
        else
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => Directory.Delete(folder, true);
        folder = Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;

        string[] sceneNames = new string[(int)LevelsManager.SceneNames.LevelXCredits + 1];
        for (int i = 0; i < sceneNames.Length; i++)
            sceneNames[i] = ((LevelsManager.SceneNames)i).ToString();
        Engine.SetBuildScenes(sceneNames);
        Engine.SetSceneContent(0, () => new GameObject("Global Managers").AddComponent<GlobalManagers>());
    }

    /// <summary>
    /// Starts the first scenes and runs frames until a scene beside the global one is loaded and
    /// faded in.
    /// </summary>
    public static void Boot(params int[] firstScenes)
    {
        Engine.LoadFirstScenes(firstScenes);
        Until(() => SceneManager.sceneCount > 1 && !LevelsManager.loadingScene && !man.levelsManager.startScene &&
                    !man.levelsManager.fader.gameObject.activeSelf && !man.levelsManager.IsFading());
    }

    public static float BusVolume(string path)
    {
        RuntimeManager.GetBus(path).getVolume(out float volume);
        return volume;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    public static void Until(Func<bool> done, int maxFrames = 2000)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < maxFrames, "not done after " + maxFrames + " frames");
            Engine.Frame();
        }
        Assert.Empty(Engine.Exceptions);
    }

    static void ResetStatics(Assembly assembly)
    {
        foreach (Type type in assembly.GetTypes())
        {
            if (type.ContainsGenericParameters)
                continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            if (type.TypeInitializer != null)
            {
                // Runs the static initializers again, as a new process would
                DynamicMethod rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
                ILGenerator il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, type.TypeInitializer);
                il.Emit(OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }
    }
}
