/*
 * Keeps the cutscene director that is playing and shows or hides the cutscene panels; playing a
 * level's initial cutscene also records it as seen in the game data.
 */
using UnityEngine;
using UnityEngine.Playables;

public class CutsceneManager : MonoBehaviour
{
    public GameObject[] cutscenePanels = new GameObject[0];
    public PlayableDirector playingCutscene;

    /// <summary>
    /// The initial cutscene is marked seen as cutscene 0 of the level.
    /// </summary>
    public void PlayCutscene(PlayableDirector cutscene, bool isInitialCutscene)
    {
        SetPlayingCutscene(cutscene);
        cutscene.Play();

        // Slot 0 of the current level's seenCutscenes holds the initial cutscene; SeenCutscene
        // grows that list first if it is empty.
        if (isInitialCutscene)
            man.gameDataManager.SeenCutscene(0, true);
    }

    public void SetPlayingCutscene(PlayableDirector cutscene)
    {
        playingCutscene = cutscene;
    }

    public void InstantSetPanels(bool show)
    {
        // The array starts empty, so this loop does nothing until panels are assigned; each
        // assigned panel must be non-null.
        for (int i = 0; i < cutscenePanels.Length; i++)
            cutscenePanels[i].SetActive(show);
    }
}
