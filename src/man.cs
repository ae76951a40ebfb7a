/// <summary>
/// The global managers and the current scene's parts, set by GlobalManagers and LevelsManager.
/// </summary>
public static class man
{
    public static AudioManager audioManager;
    public static CameraManager cameraManager;
    public static ControlsManager controlsManager;
    /// <summary>
    /// Can be null; SpawnManager checks for this and then sets its own spawn point to null.
    /// </summary>
    public static SceneMiniSetup currentSceneSetup;
    public static CutsceneManager cutsceneManager;
    public static FMODEventsManager fmodEventsManager;
    public static GameDataManager gameDataManager;
    /// <summary>
    /// RumbleManager reaches the input library through this field's rewiredInput.
    /// </summary>
    public static InputManager inputManager;
    /// <summary>
    /// PreventNullUISelection calls IsFading on this in every Update while a selection waits, so it
    /// must be set before any selection is queued.
    /// </summary>
    public static LevelsManager levelsManager;
    public static MenuManager menuManager;
    public static OptionsManager optionsManager;
    public static PlatformButtonsManager platformButtonsManager;
    public static PlatformManager platformManager;
    public static PlayerManager playerManager;
    public static PreventNullUISelection preventNullUISelection;
    public static RumbleManager rumbleManager;
    public static SpawnManager spawnManager;
}
