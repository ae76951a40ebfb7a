/*
 * Builds every global manager on one persistent object, stores each in man, and creates their
 * views as hidden children. AddComponent on this active object runs each manager's Awake at once,
 * so a manager added later can read an earlier one through man; OptionsManager, added first, has
 * its options dictionary ready before the rest. The static helpers look up scene objects with
 * FindObjectOfType and store them in man.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The global scene's one component: adds the global managers in the order that their Awakes need,
/// and hands them their views.
/// </summary>
public class GlobalManagers : MonoBehaviour
{
    void Awake()
    {
        // Kept across scene loads, so the managers and their child views outlive each level.
        DontDestroyOnLoad(gameObject);

        man.optionsManager = gameObject.AddComponent<OptionsManager>();
        man.gameDataManager = gameObject.AddComponent<GameDataManager>();
        man.fmodEventsManager = gameObject.AddComponent<FMODEventsManager>();
        man.platformManager = gameObject.AddComponent<PlatformManager>();
        man.platformButtonsManager = gameObject.AddComponent<PlatformButtonsManager>();
        man.inputManager = gameObject.AddComponent<InputManager>();
        man.rumbleManager = gameObject.AddComponent<RumbleManager>();
        man.cameraManager = gameObject.AddComponent<CameraManager>();
        man.spawnManager = gameObject.AddComponent<SpawnManager>();
        man.cutsceneManager = gameObject.AddComponent<CutsceneManager>();
        man.menuManager = gameObject.AddComponent<MenuManager>();
        man.preventNullUISelection = gameObject.AddComponent<PreventNullUISelection>();
        man.audioManager = gameObject.AddComponent<AudioManager>();

        // Each view is an empty, inactive child, so every panel starts hidden.
        man.menuManager.pausePanel = CreateView("Pause Panel");
        man.menuManager.pauseBackground = CreateView("Pause Background");
        man.menuManager.optionsPanel = CreateView("Options Panel");
        man.cutsceneManager.cutscenePanels = new GameObject[] { CreateView("Cutscene Panel") };

        FindSceneMiniSetup();
        // With false, the player manager is searched only when man has none yet.
        CheckPlayerVariables(false);

        // Added while this object is inactive, so that man and the views are set before its Awake
        gameObject.SetActive(false);
        man.levelsManager = gameObject.AddComponent<LevelsManager>();
        // The fader image sits on its own hidden child view.
        man.levelsManager.fader = CreateView("Fader").AddComponent<RawImage>();
        man.levelsManager.LoadingPanel = CreateView("Loading Panel");
        gameObject.SetActive(true);
    }

    GameObject CreateView(string viewName)
    {
        GameObject view = new GameObject(viewName);
        // As children of the persistent object, the views survive scene loads with it.
        view.transform.parent = transform;
        view.SetActive(false);
        return view;
    }

    public static void FindMainMenuManager()
    {
        // Replaces man's menu manager with the first one the scene holds, or null if there is
        // none; the panels assigned in Awake stay on the replaced one.
        man.menuManager = FindObjectOfType<MenuManager>();
    }

    public static void FindSceneMiniSetup()
    {
        man.currentSceneSetup = FindObjectOfType<SceneMiniSetup>();
        man.controlsManager = FindObjectOfType<ControlsManager>();
    }

    public static void CheckPlayerVariables(bool reset)
    {
        // reset forces a new search; otherwise an existing reference is kept.
        if (reset || man.playerManager == null)
        {
            man.playerManager = FindObjectOfType<PlayerManager>();
        }
    }
}
