/*
 * Owns the GameData in play: Awake builds a fresh one, with one LevelGameState per level and each
 * Game+ level offset by FIRST_PLUS_LEVEL_INDEX. The saved scene and last played level go to the
 * normal or "Plus" fields depending on playingGamePlus. Saving records the active scene when
 * asked, then only raises the platform manager's save request, which that manager runs from its
 * own Update.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the game data in play; the platform's game data engine loads and saves it.
/// Level states are indexed by scene, and by scene + FIRST_PLUS_LEVEL_INDEX in Game+.
/// </summary>
public class GameDataManager : MonoBehaviour
{
    public GameData gameData;

    public bool doNotSave;
    public bool loadedFile;
    public bool saveAsJson;
    public bool playingGamePlus;
    public bool loadingLevelGameState;

    /// <summary>
    /// Room for each normal level and its Game+ counterpart; if FIRST_PLUS_LEVEL_INDEX were 8,
    /// states 0–7 would be normal and 8–15 Game+.
    /// </summary>
    private const int LEVEL_STATES_COUNT = 2 * LevelsManager.FIRST_PLUS_LEVEL_INDEX;

    private void Awake()
    {
        InitializeGameData();
    }

    public string FileNameWithExtension()
    {
        return "gamedata" + GetFilesExtension();
    }

    public string BackupFileNameWithExtension()
    {
        return "gamedata_backup" + GetFilesExtension();
    }

    public string GetFilesExtension()
    {
        return saveAsJson ? ".json" : ".dat";
    }

    public void InitializeGameData()
    {
        gameData = new GameData();
        gameData.initialized = true;
        // Both saved scenes start at -1, outside any valid scene index.
        gameData.currentScene = -1;
        gameData.currentScenePlus = -1;
        for (int i = 0; i < LEVEL_STATES_COUNT; i++)
        {
            gameData.levelGameStates.Add(new LevelGameState());
        }
    }

    public void InitializeCurrentLevel()
    {
        // GetCurrentLevel's index is used as given; no Game+ offset is added here, unlike in
        // ResetLevelGameData.
        SetLevelState(man.levelsManager.GetCurrentLevel(), true);
    }

    public void ResetLevelGameData(int scene)
    {
        // Scene 3 in Game+ resets state 3 + FIRST_PLUS_LEVEL_INDEX; the new state is
        // uninitialized, so a later LoadLevelState initializes it again.
        SetLevelState(playingGamePlus ? scene + LevelsManager.FIRST_PLUS_LEVEL_INDEX : scene, false);
    }

    /// <summary>
    /// False when the level has no state to replace.
    /// </summary>
    public bool ReinitializeLevel(int level)
    {
        // An out-of-range level is refused rather than growing the list, unlike SetLevelState.
        if (level < 0 || level >= gameData.levelGameStates.Count)
        {
            return false;
        }
        // The fresh state also drops every seen-cutscene mark of that level.
        gameData.levelGameStates[level] = new LevelGameState { initialized = true };
        return true;
    }

    public void LoadLevelState()
    {
        int level = man.levelsManager.GetCurrentLevel();
        // The count check runs first, so a level past the end is initialized instead of indexed;
        // an already initialized level keeps its seen cutscenes.
        if (level >= gameData.levelGameStates.Count || !gameData.levelGameStates[level].initialized)
        {
            InitializeCurrentLevel();
        }
    }

    public void CurrentLevel()
    {
        if (playingGamePlus)
        {
            gameData.currentScenePlus = man.levelsManager.GetActiveSceneIndex();
        }
        else
        {
            gameData.currentScene = man.levelsManager.GetActiveSceneIndex();
        }
    }

    public int GetSavedScene()
    {
        return playingGamePlus ? gameData.currentScenePlus : gameData.currentScene;
    }

    public void SetLastPlayedLevel(int level)
    {
        if (playingGamePlus)
        {
            // The Game+ level is stored already offset, while the normal one is stored as given.
            gameData.lastPlayedLevelPlus = level + LevelsManager.FIRST_PLUS_LEVEL_INDEX;
        }
        else
        {
            gameData.lastPlayedLevel = level;
        }
    }

    /// <summary>
    /// Whether the current level's cutscene at index was seen; markSeen marks it first.
    /// </summary>
    public bool SeenCutscene(int index, bool markSeen)
    {
        // The current level must already have a state in the list, or this indexing throws.
        List<bool> seen = gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].seenCutscenes;
        if (markSeen)
        {
            // Pads with false until index fits; index 2 on an empty list adds three entries, and
            // the third is then set.
            while (seen.Count <= index)
            {
                seen.Add(false);
            }
            seen[index] = true;
        }
        // Without markSeen, an index past the list reads as not seen instead of throwing.
        return index < seen.Count && seen[index];
    }

    public void Save(bool setCurrentScene)
    {
        if (setCurrentScene)
        {
            // The scene is written before the save request, so the save holds the active scene.
            CurrentLevel();
        }
        man.platformManager.Save();
    }

    /// <summary>
    /// A level past the end of the list grows it with uninitialized states.
    /// </summary>
    private void SetLevelState(int level, bool initialized)
    {
        // Level 5 on a list of 3 adds states 3, 4 and 5, and state 5 is then replaced.
        while (gameData.levelGameStates.Count <= level)
        {
            gameData.levelGameStates.Add(new LevelGameState());
        }
        gameData.levelGameStates[level] = new LevelGameState { initialized = initialized };
    }
}
