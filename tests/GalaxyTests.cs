/*
 * Boots the game through Game.Reset and Game.Boot, with or without a Galaxy user id. It checks
 * which folder a save is read from and written to, and how a failed sign-in hands over to the main
 * menu. It also checks the rule for the completion achievement and that only the first
 * GogGalaxyManager keeps the SDK. Saves are placed as raw binary files before boot, and
 * achievements are read back from the signed-in user's Galaxy stats.
 */
using System.IO;
using Galaxy.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Ach = PlatformManager.EtherbornAchievement;

public class GalaxyTests
{
    // A version 1 binary save with that current scene and empty lists
    static void PlaceSave(string folder, byte scene)
    {
        // 49 bytes is the version byte plus the field layout that SaveTests.Bytes writes, with
        // every list empty: 1 + 4+4 + 1+1 + 4+4 + 1+1 + 4+4 + 4 for the level count + four list
        // counts of 4 each.
        byte[] save = new byte[49];
        save[0] = 1;
        // Ints after the version byte are big-endian, so byte 4 is the low byte of currentScene.
        save[4] = scene;
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "gamedata.dat"), save);
    }

    static bool Unlocked(Ach achievement)
    {
        bool unlocked = false;
        uint time = 0;
        // The unlock time comes back as well but is not used; the achievement is looked up by its
        // enum member's name.
        GalaxyInstance.Stats().GetAchievement(achievement.ToString(), ref unlocked, ref time, GalaxyInstance.User().GetGalaxyID());
        return unlocked;
    }

    [Fact]
    public void ASignedInUserGetsTheSaveOfTheirFolderAndTheirAchievements()
    {
        Game.Reset("42");
        string userFolder = Path.Combine(Application.persistentDataPath, "GOG", "42");
        PlaceSave(userFolder, 3);
        // A second save, in the shared folder and with another scene, shows which of the two the
        // signed-in user gets.
        PlaceSave(Application.persistentDataPath, 4);
        Game.Boot();

        Assert.True(GogGalaxyManager.UserSignedIn());
        Assert.Equal(3, man.gameDataManager.gameData.currentScene);
        Assert.False(GogGalaxyManager.authListener.signingIn);

        man.gameDataManager.Save(false);
        // A main file already exists in the user folder, so this save leaves a backup beside it,
        // and only in that folder.
        Game.Until(() => File.Exists(Path.Combine(userFolder, "gamedata_backup.dat")));
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "gamedata_backup.dat")));
    }

    [Fact]
    public void AFailedSignInLoadsTheSharedSaveOnceAndTheMainMenuStepRunsOnce()
    {
        Game.Reset();
        PlaceSave(Application.persistentDataPath, 4);
        Game.Boot();

        GogGalaxyManager.EtherbornIAuthListener firstSignIn = GogGalaxyManager.authListener;
        Assert.False(GogGalaxyManager.UserSignedIn());
        Assert.Equal(4, man.gameDataManager.gameData.currentScene);
        Assert.False(man.optionsManager.FileWasLoaded);

        // Options written after the sign-in are read by the step that follows the pre-menu scenes
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "options.txt"), "MasterVolume,0.5;\\");
        man.levelsManager.UnloadActiveSceneAndLoadScene((int)LevelsManager.SceneNames.MainMenu);
        // Build indices follow the SceneNames values set by Game.Reset, so the wait ends once the
        // menu is active and the options have been read.
        Game.Until(() => SceneManager.GetActiveScene().buildIndex == 2 && man.optionsManager.FileWasLoaded);
        Assert.Equal(0.5f, man.optionsManager.GetSavedMasterVolume());

        man.optionsManager.FileWasLoaded = false;
        // After the flag is cleared, a few more frames show that the options are not read again
        // and the sign-in listener is not replaced.
        Game.Frames(5);
        Assert.False(man.optionsManager.FileWasLoaded);
        Assert.Same(firstSignIn, GogGalaxyManager.authListener);
    }

    [Fact]
    public void TheCompletionAchievementNeedsEveryOtherOne()
    {
        Game.Reset("7");
        Game.Boot();

        foreach (Ach achievement in new[] { Ach.ACH_LEVEL_01, Ach.ACH_LEVEL_02, Ach.ACH_LEVEL_03, Ach.ACH_LEVEL_05 })
            GogGalaxyManager.SetAchievement(achievement);
        // Four of the five level achievements are set, so after a few frames the completion one
        // must still be locked.
        Game.Frames(3);
        Assert.True(Unlocked(Ach.ACH_LEVEL_05));
        Assert.False(Unlocked(Ach.ACH_GAME_COMPLETE));

        GogGalaxyManager.SetAchievement(Ach.ACH_LEVEL_04);
        Game.Until(() => Unlocked(Ach.ACH_GAME_COMPLETE));
    }

    [Fact]
    public void ASecondManagerLeavesTheSdkToTheFirst()
    {
        Game.Reset();
        Engine.LoadFirstScenes();
        GogGalaxyManager first = GogGalaxyManager.Instance;

        GameObject second = new GameObject("Second");
        second.AddComponent<GogGalaxyManager>();
        // One frame lets the newcomer find the existing instance and destroy its own object, while
        // the SDK stays up.
        Game.Frames(1);
        Assert.True(second == null);
        Assert.True(GalaxyInstance.IsInitialized);
        Assert.True(GogGalaxyManager.IsInitialized());

        // Destroying the manager that owns the SDK takes it down by the next frame.
        Object.Destroy(first);
        Game.Frames(1);
        Assert.False(GalaxyInstance.IsInitialized);
        // With the SDK down, an achievement is ignored
        GogGalaxyManager.SetAchievement(Ach.ACH_LEVEL_01);
    }
}
