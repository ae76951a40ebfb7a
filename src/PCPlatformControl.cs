/*
 * Reacts to Rewired controller connection changes on PC and picks the controller to treat as
 * current. Awake subscribes to the static connect and disconnect events, and OnDestroy removes
 * both handlers; removing before adding keeps a single subscription per handler. A disconnect
 * during play opens the pause menu, and a connect switches input to menu or gameplay controls.
 */
using Rewired;
using UnityEngine;


[DisallowMultipleComponent]
public class PCPlatformControl : MonoBehaviour, IPlatformControl
{
    private void Awake()
    {
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
        ReInput.ControllerConnectedEvent += OnControllerConnected;
        ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
    }

    private void OnDestroy()
    {
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
        ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
    }

    private void OnControllerDisconnected(ControllerStatusChangedEventArgs obj)
    {
        if (!man.menuManager.IsInPause && man.levelsManager.IsInPlayableScene())
        {
            man.menuManager.PauseMenu(true);
        }
    }

    private void OnControllerConnected(ControllerStatusChangedEventArgs obj)
    {
        // Menu controls apply when paused, in or before the main menu, or in the credits scene;
        // gameplay controls apply everywhere else.
        if (man.menuManager.IsInPause || 
            man.levelsManager.WeAreInOrBeforeMainMenu() || 
            man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.LevelXCredits))
        {
            man.inputManager.SetMenuControlsOnly();
        }
        else
        {
            man.inputManager.SetGameplayControlsOnly();
        }
    }

    Controller IPlatformControl.GetController()
    {
        Controller lastActiveController = null;
        Player myRewiredPlayer = man.platformManager.myRewiredPlayer;
        if (myRewiredPlayer != null)
        {
            lastActiveController = myRewiredPlayer.controllers.GetLastActiveController();
            // With no recently active controller on a keyboard build, this falls back to the
            // keyboard, or to joystick 0 when the player has no keyboard; the result is null when
            // there is no player.
            if (lastActiveController == null && man.platformManager.buildPlatform.Equals(PlatformButtonsManager.PlatformType.KEYBOARD))
            {
                if (myRewiredPlayer.controllers.hasKeyboard)
                {
                    lastActiveController = myRewiredPlayer.controllers.Keyboard;
                }
                else
                {
                    lastActiveController = myRewiredPlayer.controllers.GetController<Joystick>(0);
                }
            }
        }
        return lastActiveController;
    }

    bool IPlatformControl.IsLeftJoyCon()
    {
        return false;
    }

    bool IPlatformControl.IsSingleJoyCon()
    {
        return false;
    }
}
