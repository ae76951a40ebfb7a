using System.Collections.Generic;

/// <summary>
/// The saved state of one level: whether it was started and which of its cutscenes were seen.
/// </summary>
[System.Serializable]
public class LevelGameState
{
    public bool initialized;
    public List<bool> seenCutscenes = new List<bool>();

    public LevelGameState()
    {
    }

    public LevelGameState(LevelGameState other)
    {
        initialized = other.initialized;
        seenCutscenes = other.seenCutscenes == null ? new List<bool>() : new List<bool>(other.seenCutscenes);
    }
}
