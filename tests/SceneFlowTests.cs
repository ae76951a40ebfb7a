/*
 * Drives LevelsManager through whole scene transitions in a simulated engine and checks the
 * resulting scene list, fader color, sound banks, save file and level state. Each test resets the
 * game and registers level content with Level before booting. It then moves between scenes with Go
 * or with direct LevelsManager calls, and after each move it waits with Done. The shortcuts read
 * through man on every use, so they follow whatever objects exist after a reload.
 */
using System;
using System.IO;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Xunit;
using S = LevelsManager.SceneNames;

public class SceneFlowTests
{
    static LevelsManager lm => man.levelsManager;
    static GameDataManager gdm => man.gameDataManager;
    static GameData data => gdm.gameData;
    /// <summary>
    /// Looked up anew on every read, so after a reload it finds the rebuilt scene's setup, which
    /// the NotSame check in the reset test relies on.
    /// </summary>
    static SceneMiniSetup setup => UnityEngine.Object.FindObjectOfType<SceneMiniSetup>();

    // A level's content as its scene would hold it
    static void Level(S scene, Action<SceneMiniSetup> edit = null)
    {
        // Registers a builder for that build index instead of building now, so the objects appear
        // when the scene loads; edit runs last so a test can override defaults such as
        // fadeOutVolume.
        Engine.SetSceneContent((int)scene, () =>
        {
            SceneMiniSetup s = new GameObject("Setup").AddComponent<SceneMiniSetup>();
            s.levelItemsManager = s.gameObject.AddComponent<LevelItemsManager>();
            s.levelItemsManager.itemPartsPlus = new[] { new GameObject("Plus part") };
            s.cam = new GameObject("Camera").AddComponent<Camera>();
            s.cam.gameObject.AddComponent<CameraMovement>();
            new GameObject("Player").AddComponent<PlayerManager>();
            s.spawnPoint = new GameObject("Spawn").transform;
            s.initialCutscene = new GameObject("Intro").AddComponent<PlayableDirector>();
            // The intro is enabled by default so Played can show whether entering the level
            // actually started it.
            s.playInitialCutscene = true;
            edit?.Invoke(s);
        });
    }

    static void Done()
    {
        // A move counts as finished only when no scene is loading, the start flag is clear, no
        // fade runs and the fader is hidden; checking fewer would let asserts run mid-transition.
        Game.Until(() => !LevelsManager.loadingScene && !lm.startScene && !lm.IsFading() && !lm.fader.gameObject.activeSelf);
    }

    static void Go(S to, S from, bool withState = false)
    {
        // The third argument chooses whether the level's saved state is kept; only the continue
        // step passes true.
        lm.UnloadActiveSceneAndLoadScene((int)to, (int)from, withState);
        Done();
    }

    static void AssertIn(S scene, Color fade)
    {
        // The first-loaded scene stays at index 0, so exactly one level scene must sit at index 1
        // and be active.
        Assert.Equal(2, SceneManager.sceneCount);
        Assert.Equal(scene.ToString(), SceneManager.GetSceneAt(1).name);
        Assert.Equal(scene.ToString(), SceneManager.GetActiveScene().name);
        // After a finished fade the fader keeps that fade's RGB with alpha 0, for example white
        // after the menu and black after entering a level.
        Assert.Equal(fade, lm.fader.color);
    }

    static bool Played => setup.initialCutscene.state == PlayState.Playing;

    /// <summary>
    /// Saving is detected only by the file's presence, so a test deletes it first when it needs a
    /// fresh check.
    /// </summary>
    static bool Saved => File.Exists(Path.Combine(Application.persistentDataPath, "gamedata.dat"));

    [Fact]
    public void FromTheSplashToTheMenuThenAGameLevel()
    {
        Game.Reset();
        Level(S.Level01Birth);
        Game.Boot();

        // Leaving the splash unloads its bank and writes no save; higherSceneVisited becomes 2,
        // the menu's index.
        Go(S.MainMenu, S.SplashScreen);
        AssertIn(S.MainMenu, new Color(1, 1, 1, 0));
        Assert.Equal(2, data.higherSceneVisited);
        Assert.False(RuntimeManager.HasBankLoaded("SplashScreen"));
        Assert.False(Saved);
        Assert.True(lm.WeAreInMainMenu() && lm.WeAreInOrBeforeMainMenu() && !lm.WeAreBeforeMainMenu());

        // Entering a level from the menu fades from black, swaps banks, saves, hides the Plus
        // parts and plays the intro.
        Go(S.Level01Birth, S.MainMenu);
        AssertIn(S.Level01Birth, new Color(0, 0, 0, 0));
        Assert.Equal(3, data.higherSceneVisited);
        Assert.True(RuntimeManager.HasBankLoaded("Level01Birth"));
        Assert.False(RuntimeManager.HasBankLoaded("MainMenu"));
        Assert.True(Saved);
        Assert.False(setup.levelItemsManager.itemPartsPlus[0].activeSelf);
        Assert.True(Played);
    }

    [Fact]
    public void ALevelEnteredFreshIsReinitializedAndAContinueKeepsItsState()
    {
        Game.Reset();
        Level(S.Level02ShapesOfAMemory);
        Game.Boot();
        // Pre-fills the state at index 5, which the asserts below tie to this level, so a fresh
        // entry must reset it.
        data.levelGameStates[5].initialized = true;
        data.levelGameStates[5].seenCutscenes.AddRange(new[] { false, true });

        Go(S.Level02ShapesOfAMemory, S.SplashScreen);
        // A fresh entry from the splash drops that state, so cutscene 1 reads unseen; it is then
        // marked seen for the continue.
        Assert.False(gdm.SeenCutscene(1, false));
        gdm.SeenCutscene(1, true);

        Go(S.MainMenu, S.Level02ShapesOfAMemory);
        Assert.Equal(5, data.lastPlayedLevel);
        Assert.Equal(5, lm.GetLastLevelPlayed());

        // With withState true the marked cutscene survives and the intro does not play again.
        Go((S)gdm.GetSavedScene(), S.MainMenu, true);
        AssertIn(S.Level02ShapesOfAMemory, new Color(1, 1, 1, 0));
        Assert.True(gdm.SeenCutscene(1, false));
        Assert.False(Played);

        // Continue from the menu: only the saved level stays, with its saved state, and is saved
        Go(S.MainMenu, S.Level02ShapesOfAMemory);
        // Deleting the file lets Saved prove that LoadLastLevel writes a new save.
        File.Delete(Path.Combine(Application.persistentDataPath, "gamedata.dat"));
        lm.LoadLastLevel();
        Done();
        AssertIn(S.Level02ShapesOfAMemory, new Color(1, 1, 1, 0));
        Assert.True(gdm.SeenCutscene(1, false) && Saved);
        Assert.False(RuntimeManager.HasBankLoaded("MainMenu"));
        Assert.True(man.inputManager.rewiredInput.controllers.maps.IsEnabled("Gameplay"));
    }

    [Fact]
    public void ResetLevelReloadsTheLevelWithAFreshStateInGamePlus()
    {
        Game.Reset();
        Level(S.Level01Birth);
        Game.Boot();
        // With Game Plus on, the visit lands in higherSceneVisitedPlus and the Plus parts show,
        // while higherSceneVisited keeps its value of 1.
        gdm.playingGamePlus = true;
        Go(S.Level01Birth, S.SplashScreen);
        Assert.Equal(3, data.higherSceneVisitedPlus);
        Assert.Equal(1, data.higherSceneVisited);
        Assert.True(setup.levelItemsManager.itemPartsPlus[0].activeSelf);
        gdm.SeenCutscene(1, true);
        // Kept to prove that ResetLevel rebuilds the scene rather than reusing its objects.
        SceneMiniSetup old = setup;

        lm.ResetLevel();
        Done();
        AssertIn(S.Level01Birth, new Color(0, 0, 0, 0));
        Assert.NotSame(old, setup);
        // In Game Plus the state checked sits at index 15; the reset leaves it initialized, clears
        // the seen cutscene and replays the intro.
        Assert.True(data.levelGameStates[15].initialized);
        Assert.False(gdm.SeenCutscene(1, false));
        Assert.True(Played);
    }

    [Fact]
    public void AVolumeFadeOutIsWaitedForBeforeTheUnload()
    {
        Game.Reset();
        Level(S.Level01Birth, s => s.fadeOutVolume = true);
        Level(S.Level02ShapesOfAMemory);
        Game.Boot();
        Go(S.Level01Birth, S.SplashScreen);

        // A trigger hit late in a screen fade: the volume fade outlasts it
        lm.FadeScreenToColor(Color.black, false);
        Game.Frames(40);
        lm.EndSceneTrigger((int)S.Level02ShapesOfAMemory, LevelsManager.FadeType.FadeToBlack, false, (int)S.Level01Birth);
        // When only one scene remains, the bus must already be silent, showing the unload waited
        // for the volume fade.
        Game.Until(() => SceneManager.sceneCount == 1);
        Assert.Equal(0f, Game.BusVolume("bus:/"));
        Done();
        AssertIn(S.Level02ShapesOfAMemory, new Color(0, 0, 0, 0));
    }

    [Fact]
    public void StartingInALevelLinksItsObjectsAndBank()
    {
        Game.Reset();
        Level(S.Level02ShapesOfAMemory);
        // Game data with no state at the level's index is made anew at the start
        Engine.LoadFirstScenes(0, (int)S.Level02ShapesOfAMemory);
        data.levelGameStates.RemoveRange(5, 19);
        Done();

        Assert.True(data.levelGameStates[5].initialized);
        Assert.True(lm.StartedLevelFromEditor);
        Assert.Same(setup.cam, man.cameraManager.cam);
        Assert.Same(setup.spawnPoint, man.spawnManager.spawnPoint);
        Assert.Same(UnityEngine.Object.FindObjectOfType<PlayerManager>(), man.playerManager);
        Assert.True(man.inputManager.rewiredInput.controllers.maps.IsEnabled("Gameplay"));
        Assert.True(RuntimeManager.HasBankLoaded("Level02ShapesOfAMemory"));
        Assert.True(Played);
    }

    [Fact]
    public void TheQueriesAndFades()
    {
        Game.Reset();
        Level(S.LevelXEnding);
        Game.Boot();
        // After booting, the splash counts as before the menu and is neither playable nor a game
        // level.
        Assert.True(lm.WeAreBeforeMainMenu() && lm.WeAreInOrBeforeMainMenu() && !lm.WeAreInMainMenu());
        Assert.False(lm.IsInPlayableScene() || lm.IsInGameLevel() != -1);
        // Indices 3 and 9 count as playable, while 2, 10 and -1 do not.
        Assert.True(lm.IsInPlayableScene(9) && lm.IsInPlayableScene(3));
        Assert.False(lm.IsInPlayableScene(2) || lm.IsInPlayableScene(10) || lm.IsInPlayableScene(-1));
        // 3, 5 and 8 map to 0, 1 and 4, while 4 and 9 map to -1, so a playable index need not be a
        // game level.
        Assert.Equal(new[] { 0, 1, 4, -1, -1 }, new[] { 3, 5, 8, 4, 9 }.Select(lm.IsInGameLevel));
        Assert.Equal(1, lm.GetLevelIndexByName("SplashScreen"));
        Assert.Equal("SplashScreen", lm.GetLevelNameByIndex(1));
        Assert.True(LevelsManager.SceneExists("SplashScreen"));
        Assert.False(LevelsManager.SceneExists("MainMenu"));
        Assert.Equal(12, lm.BuildLevelCount());
        Assert.Equal(4, lm.GetLastLevelPlayed());

        gdm.playingGamePlus = true;
        gdm.SetLastPlayedLevel(5);
        // GetCurrentLevel reports 13 under Game Plus while the 5 just set comes back unchanged;
        // the flag is then cleared for the later loads.
        Assert.Equal(13, lm.GetCurrentLevel());
        Assert.Equal(5, lm.GetLastScenePlayed());
        gdm.playingGamePlus = false;

        // Loads index 10 from scene 1; the yellowroom-or-ending query is true only while that load
        // runs.
        lm.EndSceneTrigger(10, LevelsManager.FadeType.FadeToWhite, false, 1);
        Assert.True(lm.IsLoadingYellowroomOrEnding());
        Done();
        AssertIn(S.LevelXEnding, new Color(1, 1, 1, 0));
        Assert.False(lm.IsLoadingYellowroomOrEnding());
        Assert.False(lm.WeAreBeforeMainMenu() || lm.WeAreInOrBeforeMainMenu());

        lm.FadeScreenToColor(Color.black, false);
        Game.Frames(1);
        // Called during a fade, LoadLevelFunction starts no load, and the fade still ends on
        // black.
        lm.LoadLevelFunction(2);
        Assert.False(LevelsManager.loadingScene);
        Game.Until(() => !lm.IsFading());
        Assert.Equal(Color.black, lm.fader.color);

        // The third argument makes the fade instant: one frame later it is already white and no
        // longer fading.
        lm.FadeScreenToColor(Color.white, true, true);
        Game.Frames(1);
        Assert.False(lm.IsFading());
        Assert.Equal(Color.white, lm.fader.color);
        // Without an argument the fader fades to clear and keeps white's RGB; with true it snaps
        // to opaque black and stays shown.
        lm.FadeToClearRespawn();
        Done();
        Assert.Equal(new Color(1, 1, 1, 0), lm.fader.color);
        lm.FadeToClearRespawn(true);
        Assert.Equal(Color.black, lm.fader.color);
        Assert.True(lm.fader.gameObject.activeSelf);

        // The same call now succeeds, loading the menu at index 2 and unloading the ending's bank.
        lm.LoadLevelFunction(2);
        Done();
        AssertIn(S.MainMenu, new Color(1, 1, 1, 0));
        Assert.True(lm.WeAreInMainMenu());
        Assert.False(RuntimeManager.HasBankLoaded("LevelXEnding"));

        lm.QuitGame();
        Assert.True(Engine.QuitRequested);
    }
}
