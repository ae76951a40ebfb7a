/*
 * Switches player 0's Rewired maps between the "Menu" and "Gameplay" categories, each method
 * disabling one before enabling the other. Which one applies follows from whether the levels
 * manager reports a playable scene.
 */
using Rewired;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public Player rewiredInput;

    void Awake()
    {
        rewiredInput = ReInput.players.GetPlayer(0);
    }

    public void SetListenInputs(bool listen)
    {
        rewiredInput.isPlaying = listen;
    }

    public void SetMenuControlsOnly()
    {
        rewiredInput.controllers.maps.SetMapsEnabled(false, "Gameplay");
        rewiredInput.controllers.maps.SetMapsEnabled(true, "Menu");
    }

    public void SetGameplayControlsOnly()
    {
        rewiredInput.controllers.maps.SetMapsEnabled(false, "Menu");
        rewiredInput.controllers.maps.SetMapsEnabled(true, "Gameplay");
    }

    public void LinkSceneSpecificGameobjects()
    {
        if (man.levelsManager.IsInPlayableScene())
            SetGameplayControlsOnly();
        else
            SetMenuControlsOnly();
    }
}
