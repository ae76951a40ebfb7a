/*
 * Loads the FMOD banks: the two master banks for the whole game, then one bank per level scene,
 * named from that scene's SceneNames value.
 */
using FMODUnity;
using UnityEngine;

/// <summary>
/// Each scene past the global one has a bank named after it.
/// </summary>
public class FMODEventsManager : MonoBehaviour
{
    public void LoadGlobalFMODBanks()
    {
        RuntimeManager.LoadBank("Master", true);
        RuntimeManager.LoadBank("Master.strings");
    }

    public void LoadFMODBanksAndSamples(int previousLevel, int nextLevel)
    {
        // Index 0 is skipped, so the global scene loads no bank of its own.
        if (nextLevel > 0)
            RuntimeManager.LoadBank(((LevelsManager.SceneNames)nextLevel).ToString(), true);
    }

    public void UnloadFMODBankAndSampleData(int previousLevel, int nextLevel)
    {
        // Returning to the same level keeps its bank; previousLevel 3 with nextLevel 3 unloads
        // nothing.
        if (previousLevel > 0 && previousLevel != nextLevel)
            RuntimeManager.UnloadBank(((LevelsManager.SceneNames)previousLevel).ToString());
    }
}
