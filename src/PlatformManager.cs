/*
 * Sets up the PC game data engine, the PC controls and the Galaxy component, then runs the load
 * and save requests from Update. Load, Save and SaveOptions only raise flags; in each frame where
 * the engine reports ready, every raised flag calls the matching engine method. Update also
 * compares the current controller's type with the one from the previous frame and raises
 * OnControllerTypeChanged when it differs.
 */
using System;
using Rewired;
using UnityEngine;

/// <summary>
/// The PC platform: its game data engine and controls, and the load and save requests that run
/// on the engine while it is ready.
/// </summary>
public class PlatformManager : MonoBehaviour
{
    /// <summary>
    /// One achievement per game level, then the game's completion, which must stay last.
    /// </summary>
    public enum EtherbornAchievement
    {
        ACH_LEVEL_01,
        ACH_LEVEL_02,
        ACH_LEVEL_03,
        ACH_LEVEL_04,
        ACH_LEVEL_05,
        ACH_GAME_COMPLETE
    }

    public IGameDataEngine platformGameDataEngine;
    public IPlatformControl platformControl;
    public Player myRewiredPlayer;
    public PlatformButtonsManager.PlatformType buildPlatform = PlatformButtonsManager.PlatformType.KEYBOARD;

    public bool load, save, saveOptions;

    public event Action OnControllerTypeChanged;

    /// <summary>
    /// Starts at the enum's default value, so the first Update raises the event if the first
    /// controller type differs from it.
    /// </summary>
    ControllerType lastControllerType;

    void Awake()
    {
        myRewiredPlayer = ReInput.players.GetPlayer(0);
        platformGameDataEngine = gameObject.AddComponent<PCGameDataEngine>();
        platformControl = gameObject.AddComponent<PCPlatformControl>();

        GogGalaxyManager.enableComponent = true;
        gameObject.AddComponent<GogGalaxyManager>();
    }

    void Update()
    {
        // While the engine is not ready, requests wait and are run in a later frame.
        if (platformGameDataEngine.IsReady())
        {
            if (load)
                platformGameDataEngine.Load(false);
            if (save)
                platformGameDataEngine.Save();
            if (saveOptions)
                platformGameDataEngine.SaveOptions();
        }

        ControllerType controllerType = GetControllerType();
        if (controllerType != lastControllerType)
        {
            lastControllerType = controllerType;
            if (OnControllerTypeChanged != null)
            {
                OnControllerTypeChanged();
            }
        }
    }

    public void Load()
    {
        load = true;
    }

    public void Save()
    {
        save = true;
    }

    public void SaveOptions()
    {
        saveOptions = true;
    }

    public void LoadOptions()
    {
        // Unlike the other requests, options load at once, without waiting for the engine to be
        // ready.
        platformGameDataEngine.LoadOptions();
    }

    public void DoPostLoadOptions()
    {
        man.optionsManager.ApplyOptions();
    }

    public ControllerType GetControllerType()
    {
        Controller controller = platformControl.GetController();
        // With no controller, the player counts as using the keyboard.
        return controller != null ? controller.type : ControllerType.Keyboard;
    }
}
