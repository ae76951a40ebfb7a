/*
 * Holds the saved progress as plain fields and lists, with a deep-copy constructor and a
 * field-by-field equality check. The copy builds new lists and new LevelGameState objects, so
 * changing a copy never reaches its source, and any null list in the source becomes an empty list
 * in the copy. CompareGamedata checks the scalars first and stops at the first difference; lists
 * match only when both are null or both hold equal items in the same order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The saved progress; the "Plus" fields belong to Game+.
/// </summary>
[System.Serializable]
public class GameData
{
    public bool initialized;
    /// <summary>
    /// GameDataManager.InitializeGameData starts both saved scenes at -1, outside any scene index.
    /// </summary>
    public int currentScene;
    public int currentScenePlus;
    public bool finishedGame;
    public bool finishedGamePlus;
    public int higherSceneVisited;
    public int higherSceneVisitedPlus;
    public bool justFinishedGame;
    public bool justFinishedGamePlus;
    public int lastPlayedLevel;
    public int lastPlayedLevelPlus;
    /// <summary>
    /// Indexed by level; GameDataManager fills it with 2 × FIRST_PLUS_LEVEL_INDEX states, the upper
    /// half for Game+ levels.
    /// </summary>
    public List<LevelGameState> levelGameStates = new List<LevelGameState>();
    public List<bool> openOverworldRoads = new List<bool>();
    public List<bool> openOverworldRoadsPlus = new List<bool>();
    public List<bool> yellowRoomSeenStoryCutscenes = new List<bool>();
    public List<bool> yellowRoomSeenStoryCutscenesPlus = new List<bool>();

    /// <summary>
    /// Leaves every number zero, every flag false and every list empty;
    /// GameDataManager.InitializeGameData fills in the rest.
    /// </summary>
    public GameData()
    {
    }

    public GameData(GameData other)
    {
        initialized = other.initialized;
        currentScene = other.currentScene;
        currentScenePlus = other.currentScenePlus;
        finishedGame = other.finishedGame;
        finishedGamePlus = other.finishedGamePlus;
        higherSceneVisited = other.higherSceneVisited;
        higherSceneVisitedPlus = other.higherSceneVisitedPlus;
        justFinishedGame = other.justFinishedGame;
        justFinishedGamePlus = other.justFinishedGamePlus;
        lastPlayedLevel = other.lastPlayedLevel;
        lastPlayedLevelPlus = other.lastPlayedLevelPlus;
        // A null source list leaves this copy's list empty rather than null.
        if (other.levelGameStates != null)
        {
            foreach (LevelGameState state in other.levelGameStates)
            {
                // Each state is copied, not shared, so marking a cutscene seen in one copy leaves
                // the other unchanged.
                levelGameStates.Add(new LevelGameState(state));
            }
        }
        openOverworldRoads = CopyList(other.openOverworldRoads);
        openOverworldRoadsPlus = CopyList(other.openOverworldRoadsPlus);
        yellowRoomSeenStoryCutscenes = CopyList(other.yellowRoomSeenStoryCutscenes);
        yellowRoomSeenStoryCutscenesPlus = CopyList(other.yellowRoomSeenStoryCutscenesPlus);
    }

    /// <summary>
    /// Compares the fields that a save writes; initialized is not written, so it is not compared.
    /// </summary>
    public bool CompareGamedata(GameData other)
    {
        // A missing GameData never equals this one.
        if (other == null)
        {
            return false;
        }
        return currentScene == other.currentScene &&
               currentScenePlus == other.currentScenePlus &&
               finishedGame == other.finishedGame &&
               finishedGamePlus == other.finishedGamePlus &&
               higherSceneVisited == other.higherSceneVisited &&
               higherSceneVisitedPlus == other.higherSceneVisitedPlus &&
               justFinishedGame == other.justFinishedGame &&
               justFinishedGamePlus == other.justFinishedGamePlus &&
               lastPlayedLevel == other.lastPlayedLevel &&
               lastPlayedLevelPlus == other.lastPlayedLevelPlus &&
               ListsEqual(levelGameStates, other.levelGameStates, (x, y) => x.initialized == y.initialized && ListsEqual(x.seenCutscenes, y.seenCutscenes)) &&
               ListsEqual(openOverworldRoads, other.openOverworldRoads) &&
               ListsEqual(openOverworldRoadsPlus, other.openOverworldRoadsPlus) &&
               ListsEqual(yellowRoomSeenStoryCutscenes, other.yellowRoomSeenStoryCutscenes) &&
               ListsEqual(yellowRoomSeenStoryCutscenesPlus, other.yellowRoomSeenStoryCutscenesPlus);
    }

    private static List<bool> CopyList(List<bool> list)
    {
        // A null list copies to an empty one, so copies never hold null lists.
        return list == null ? new List<bool>() : new List<bool>(list);
    }

    private static bool ListsEqual<T>(List<T> a, List<T> b, Func<T, T, bool> equal)
    {
        // Two nulls count as equal; one null against any list, even an empty one, does not.
        if (a == null || b == null)
        {
            return a == b;
        }
        // The count check also keeps the loop below from indexing past the shorter list.
        if (a.Count != b.Count)
        {
            return false;
        }
        for (int i = 0; i < a.Count; i++)
        {
            if (!equal(a[i], b[i]))
            {
                return false;
            }
        }
        return true;
    }

    private static bool ListsEqual(List<bool> a, List<bool> b)
    {
        // Plain value equality for bool lists, with the same null and length rules as the generic
        // form.
        return ListsEqual(a, b, (x, y) => x == y);
    }
}
