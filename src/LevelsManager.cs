using System.Collections;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class LevelsManager : MonoBehaviour
{
    public enum FadeType
    {
        FadeToWhite,
        FadeToBlack

    }
    public enum SceneNames
    {
        None = -1,
        GlobalScene = 0,
        SplashScreen,
        MainMenu,
        Level01Birth,
        Level00TheEndlessTree,
        Level02ShapesOfAMemory,
        Level03DesertOfTheMind,
        Level04StructuredThoughts,
        Level05TheLongingOfTheStones,
        LevelXTheYellowRoom,
        LevelXEnding,
        LevelXCredits
    }

    public bool StartedLevelFromEditor {
        get { return startedLevelFromEditor; }
        set { startedLevelFromEditor = value; }
    }
    public bool LevelConfigurationIsReady {get; internal set;}

    public RawImage fader;
    [SerializeField] private GameObject loadingPanel;

    public bool holdInitialFadeToScene;
    public bool fadeInVolume, fadeOutVolume;

    private bool fadingScreen;
    private bool fadingVolume;
    private bool fading;
    private bool alwaysSave;

    private AsyncOperation asyncOp;
    private bool startedLevelFromEditor;

    public static bool loadingScene;

    public static string loadedLevelName = string.Empty;

    private LoadLevelCallParams loadLevelParams = new LoadLevelCallParams();

    float t_fader;
    Color originalFaderColor;
    Color finalFaderColor;
    bool disableFaderOnFinish;
    
    bool hasToloadLevelGameState;

    bool startSceneWaiting;

    public Color fadeColor = Color.white;

    public int startedSceneIndex = -1;

    public int comesFromSceneIndex{get; private set;}

    public bool startSceneWaitingFade { get; private set; }

    public const int FIRST_PLUS_LEVEL_INDEX = 12;

    private bool startedInOverworld;
    public bool StartedInOverworld
    {
        get { return startedInOverworld; }
        set { startedInOverworld = value; }

    }

    public bool startScene { get; private set; }

    void Awake()
    {
        LevelConfigurationIsReady = false;
        // Save the number of levels in the build settings
        buildCount = SceneManager.sceneCountInBuildSettings;

        // Add the function PostLoadedScene to the event that will be called once the scene has loaded
        SceneManager.sceneLoaded -= PostLoadedScene;
        SceneManager.sceneLoaded += PostLoadedScene;

        // Get the current scene set to int
        int sceneNumber = SceneManager.GetActiveScene().buildIndex;

        // Check if the started scene was the init one
        if (GetActiveSceneIndex() == (int)SceneNames.GlobalScene || GetActiveSceneIndex() == (int)SceneNames.None)
        {
            // Load the splash screen scene
            loadLevelParams.AskForSceneLoad((int)SceneNames.SplashScreen);
        }
        // We are playing specific scene in the editor
        else
        {
            if (sceneNumber.Equals((int)SceneNames.MainMenu))
                GlobalManagers.FindMainMenuManager();

            man.cameraManager.LinkSceneSpecificGameobjects(man.cameraManager.cam);

            man.inputManager.LinkSceneSpecificGameobjects();

            if (IsInPlayableScene(sceneNumber))
                man.spawnManager.LinkSceneSpecificGameobjects(true);

            GlobalManagers.CheckPlayerVariables(false);

            startedLevelFromEditor = true;

            // We don't need a scene index to set the correct fmod banks, when we are in the editor
            ManageFMODBanks(-1, sceneNumber);
        }

    }

    void Update()
    {
        fadingVolume = man.audioManager.ManagerIsLerping();
        fading = fadingScreen || fadingVolume;

        if (loadLevelParams.shouldLoadLevel)
            loadLevelParams.Step();

        if (fadingScreen)
            DoFade();


        if (startScene)
        {
            if (startSceneWaiting)
            {
                if ((man.gameDataManager != null && man.gameDataManager.loadingLevelGameState) || loadingScene)
                {
                    if (man.cameraManager == null)
                    {
                        GlobalManagers.FindSceneMiniSetup();
                    }

                    if (man.cameraManager != null)
                    {
                        man.cameraManager.LinkSceneSpecificGameobjects(man.cameraManager.cam);
                    }

                    if (man.playerManager == null)
                    {
                        GlobalManagers.CheckPlayerVariables(false);
                    }
                    if (GetActiveSceneIndex().Equals((int)SceneNames.LevelXTheYellowRoom) ||
                        (man.cameraManager != null && man.cameraManager.cam != null && man.playerManager != null))
                    {
                        startSceneWaiting = false;
                    }
                }
                else
                {
                    startSceneWaiting = false;
                }
            }
            else if (startSceneWaitingFade)
            {
                if (!fadingScreen && !GetActiveSceneIndex().Equals((int)SceneNames.GlobalScene))
                {
                    FadeScreenToColor(newColor, true);
                }
                else
                {
                    startSceneWaitingFade = false;
                }
            }
            else
            {
                startScene = false;
            }
        }
    }

    void DoFade()
    {
        if (t_fader <= 1f)
        {
            fader.color = Color.Lerp(originalFaderColor, finalFaderColor, t_fader);

            t_fader += Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime;
        }
        else
        {
            fader.color = finalFaderColor;
            fader.gameObject.SetActive(!disableFaderOnFinish);
            fadingScreen = false;
        }
    }

    public void ResetLevel()
    {
        Time.timeScale = 1;
        man.gameDataManager.ResetLevelGameData(SceneManager.GetActiveScene().buildIndex);

        loadLevelParams.unloadActiveScene = true;
        loadLevelParams.AskForSceneLoad(SceneManager.GetActiveScene().buildIndex);
    }

    public void LoadLevelFunction(int levelIndex)
    {
        if (!fading)
        {
            if (Time.timeScale != 1)
                Time.timeScale = 1;

            if (!loadingScene)
            {
                LoadSceneAdditive(levelIndex, true, false, GetActiveSceneIndex());
            }
        }
    }

    public void LoadLastLevel()
    {
        Time.timeScale = 1;
        LoadSceneAdditive(man.gameDataManager.GetSavedScene(), true, true, GetActiveSceneIndex());
    }

    public void FadeScreenToColor(Color c, bool disableFaderOnFinish, bool holdFader = false)
    {
        if (!fadingScreen)
        {
            fader.gameObject.SetActive(true);

            t_fader = 0;
            finalFaderColor = c;
            originalFaderColor = c;
            originalFaderColor.a = fader.color.a;
            this.disableFaderOnFinish = disableFaderOnFinish;

            if (holdFader)
            {
                fader.color = originalFaderColor;
            }
            else
            {
                fadingScreen = true;
            }
        }
    }

    public void FadeToClearRespawn(bool holdFader = false)
    {
        if (!fadingScreen)
        {
            originalFaderColor = fader.color;

            if (holdFader)
            {
                originalFaderColor = Color.black;
            }
            else
            {
                originalFaderColor.a = 1;
                finalFaderColor = fader.color;
                finalFaderColor.a = 0;

                t_fader = 0;

                disableFaderOnFinish = true;

                fadingScreen = true;
            }

            fader.gameObject.SetActive(true);

            fader.color = originalFaderColor;
        }
    }

    public void EndSceneTrigger(int level, FadeType fade, bool loadGameState = false, int comesFromLevel = -1, float waitTime = 1)
    {
        if (!loadingScene)
        {
            loadLevelParams.unloadActiveScene = true;
            loadLevelParams.loadLevelState = loadGameState;
            loadLevelParams.waitTime = waitTime;
            loadLevelParams.fadeType = fade;

            PreLoadScene(level, comesFromLevel);

            loadLevelParams.AskForSceneLoad(level);
        }
    }
        
    public IEnumerator EndSceneAsync(int level, FadeType fade, bool loadGameState = false, int comesFromLevel = -1, float waitTime = 1)
    {
        loadLevelParams.loadLevelState = loadGameState;

        loadingScene = true;

        Color c;

        switch (fade)
        {
            case FadeType.FadeToWhite:
                c = Color.white;
                break;
            case FadeType.FadeToBlack:
                c = Color.black;
                break;
            default:
                c = Color.white;
                break;
        }

        PreLoadScene(level, comesFromLevel);

        if (!loadingPanel.activeSelf)
        {
            loadingPanel.SetActive(true);
        }

        if (!fadingScreen)
        {
            FadeScreenToColor(c, false);
            
            FadeOutMasterVolume(comesFromLevel, level);

            while (fadingScreen || (fadeOutVolume && fadingVolume))
                yield return null;
        }

        #region Unload active scene
        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());

        float timer = waitTime;

        while (timer > 0)
        {
            yield return null;
            timer -= Time.unscaledDeltaTime;
        }

        #endregion

        ManageFMODBanks(comesFromLevel, level);

        loadLevelParams.AskForSceneLoad(level, false);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    void LoadSceneAdditive(int levelIndex = -1, bool unloadActiveScene = false, bool loadLevelState = false, int comesFromLevel = -1)
    {
        loadLevelParams.unloadActiveScene = unloadActiveScene;

        loadLevelParams.loadLevelState = loadLevelState;

        man.levelsManager.comesFromSceneIndex = comesFromLevel;

        loadLevelParams.AskForSceneLoad(levelIndex);
    }

    internal void PreLoadScene(int goingToScene = -1, int comesFromScene = -1)
    {
        loadingSceneIndex = goingToScene;

        comesFromSceneIndex = comesFromScene;

        // We want to stop any vibration before we start loading the level
        if (man.rumbleManager != null)
        {
            man.rumbleManager.StopVibration();
        }

        if (comesFromScene < (int)SceneNames.LevelXTheYellowRoom && 
            comesFromScene > (int)SceneNames.MainMenu)
        {
            man.gameDataManager.SetLastPlayedLevel(comesFromScene);
        }

        man.inputManager.SetListenInputs(false);
    }

    public void PostLoadedScene(Scene scene, LoadSceneMode mode)
    {
        int prevScene = GetCurrentLevel();

        loadingSceneIndex = -1;

        GlobalManagers.FindSceneMiniSetup();

        GetSceneMiniSetupParameters();


        if (man.cameraManager != null && man.currentSceneSetup != null)
        {
            #if !NO_FAW_VERSION
            man.cameraManager.LinkSceneSpecificGameobjects(man.currentSceneSetup.cam);
            #endif
        }

        if (!man.gameDataManager.gameData.initialized || man.gameDataManager.gameData.levelGameStates == null)
        {
            man.gameDataManager.InitializeGameData();
        }

        Time.timeScale = 1;

        if (!scene.buildIndex.Equals((int)SceneNames.GlobalScene))
            SceneManager.SetActiveScene(scene);

        var activeSceneIndex = GetActiveSceneIndex();


        if (activeSceneIndex.Equals((int)SceneNames.MainMenu))
            GlobalManagers.FindMainMenuManager();

        if (IsInGameLevel() >= 0)
        {
            man.currentSceneSetup.levelItemsManager.PrepareItems();
        }

        FadeInMasterVolume(comesFromSceneIndex, activeSceneIndex);

        if (StartedLevelFromEditor && !activeSceneIndex.Equals((int)SceneNames.GlobalScene))
        {
            if (!activeSceneIndex.Equals((int)SceneNames.LevelXTheYellowRoom) && 
                !activeSceneIndex.Equals((int)SceneNames.Level00TheEndlessTree) &&
                (man.currentSceneSetup != null) && 
                man.currentSceneSetup.playInitialCutscene && 
                (man.currentSceneSetup.initialCutscene != null))
            {
                man.currentSceneSetup.initialCutscene.gameObject.SetActive(true);
                man.cutsceneManager.PlayCutscene(man.currentSceneSetup.initialCutscene, true);
            }
        }
        else
        {
            if (man.levelsManager.IsInGameLevel() >= 0)
            {
                if (prevScene >= man.gameDataManager.gameData.levelGameStates.Count ||
                    !man.gameDataManager.gameData.levelGameStates[prevScene].initialized)
                {
                    man.gameDataManager.InitializeCurrentLevel();
                }
            }


            if (IsInPlayableScene(activeSceneIndex))
            {
                man.gameDataManager.CurrentLevel();

                man.spawnManager.LinkSceneSpecificGameobjects(true);

                if (man.cameraManager.cameraMovementComponent != null)
                    man.cameraManager.cameraMovementComponent.SetStartedInInitialCutscene((man.currentSceneSetup.playInitialCutscene && (man.currentSceneSetup.initialCutscene != null) && !man.gameDataManager.SeenCutscene(0, false)) || activeSceneIndex.Equals((int)SceneNames.LevelXTheYellowRoom));

            }

            bool hasSaved = false;

            if (!activeSceneIndex.Equals((int)SceneNames.GlobalScene))
            {
                if (man.currentSceneSetup != null)
                {
                    man.cameraManager.cam = man.currentSceneSetup.cam;
                }

                if (man.gameDataManager.playingGamePlus)
                {
                    if (activeSceneIndex > man.gameDataManager.gameData.higherSceneVisitedPlus && activeSceneIndex < (int)SceneNames.LevelXTheYellowRoom)
                    {
                        man.gameDataManager.gameData.higherSceneVisitedPlus = activeSceneIndex;
                    }
                }
                else
                {
                    if (activeSceneIndex > man.gameDataManager.gameData.higherSceneVisited && activeSceneIndex < (int)SceneNames.LevelXTheYellowRoom)
                    {
                        man.gameDataManager.gameData.higherSceneVisited = activeSceneIndex;
                    }
                }


                man.inputManager.LinkSceneSpecificGameobjects();

                if (!IsInPlayableScene(activeSceneIndex) || activeSceneIndex.Equals((int)SceneNames.MainMenu))
                    GlobalManagers.CheckPlayerVariables(true);

                if (!man.gameDataManager.doNotSave && IsInPlayableScene())
                {
                    man.gameDataManager.Save(true);
                    hasSaved = true;
                }

            }

            if (activeSceneIndex.Equals((int)SceneNames.MainMenu))
            {
                man.menuManager.HidePausePanel();
                man.cutsceneManager.InstantSetPanels(false);
            }

            if (man.levelsManager.IsInPlayableScene() && man.gameDataManager.doNotSave && 
                man.currentSceneSetup != null && man.currentSceneSetup.levelItemsManager != null && 
                man.currentSceneSetup.levelItemsManager.itemPartsPlus != null)
            {
                if (man.currentSceneSetup.levelItemsManager.itemPartsPlus.Length > 0)
                {
                    for (int i = 0; i < man.currentSceneSetup.levelItemsManager.itemPartsPlus.Length; i++)
                        man.currentSceneSetup.levelItemsManager.itemPartsPlus[i].gameObject.SetActive(false);
                }
            }

            man.cutsceneManager.SetPlayingCutscene(null);

            if (activeSceneIndex > (int)SceneNames.MainMenu)
            {
                bool shouldLoad = !man.gameDataManager.doNotSave && alwaysSave && !hasSaved;

                if (hasToloadLevelGameState || shouldLoad)
                {
                    man.gameDataManager.LoadLevelState();
                    hasToloadLevelGameState = false;
                }
                else
                {
                    if (activeSceneIndex.Equals((int)SceneNames.Level02ShapesOfAMemory) ||
                        activeSceneIndex.Equals((int)SceneNames.Level03DesertOfTheMind) ||
                        activeSceneIndex.Equals((int)SceneNames.Level04StructuredThoughts) ||
                        activeSceneIndex.Equals((int)SceneNames.Level05TheLongingOfTheStones))
                    {
                        if (!man.gameDataManager.ReinitializeLevel(prevScene))
                            Debug.LogError("Error reinitializing level", this);
                    }

                    if (man.currentSceneSetup.playInitialCutscene && (man.currentSceneSetup.initialCutscene != null))
                        man.cutsceneManager.PlayCutscene(man.currentSceneSetup.initialCutscene, true);
                }
            }

        }

        man.inputManager.SetListenInputs(true);

        hasToloadLevelGameState = false;

		if (man.menuManager != null && activeSceneIndex > (int)SceneNames.SplashScreen && man.menuManager.IsInPause)
        {
            man.menuManager.PauseMenu(false);
        }

        if (!holdInitialFadeToScene)
        	TriggerStartScene();

        LevelConfigurationIsReady = true;
        loadingScene = false;

        GlobalManagers.CheckPlayerVariables(false);

        if (man.playerManager != null)
        {
            man.playerManager.SetActivePlayer();
        }

        loadingPanel.SetActive(false);
    }

    void FadeOutMasterVolume(int comesFromScene, int goesToScene)
    {
        bool isInCosmosPuzzleTransition = false;

        if (comesFromScene.Equals(((int)SceneNames.Level05TheLongingOfTheStones)) &&
            goesToScene.Equals(((int)SceneNames.LevelXTheYellowRoom)) ||
            comesFromScene.Equals(((int)SceneNames.LevelXTheYellowRoom)) &&
            goesToScene.Equals(((int)SceneNames.LevelXEnding)))
        {
            isInCosmosPuzzleTransition = true;
        }

        if (fadeOutVolume)
        {
            if (isInCosmosPuzzleTransition)
            {
                man.audioManager.ChangeGameplayVolume(0, 1);
            }
            else
            {
                man.audioManager.ChangeMasterVolume(0f, 1);
            }
        }
    }

    void FadeInMasterVolume(int comesFromScene, int goesToScene)
    {
        float savedVolume = man.optionsManager.GetSavedMasterVolume();

        bool isInCosmosPuzzleTransition = false;

        if (comesFromScene.Equals(((int)SceneNames.Level05TheLongingOfTheStones)) &&
            goesToScene.Equals(((int)SceneNames.LevelXTheYellowRoom)) ||
            comesFromScene.Equals(((int)SceneNames.LevelXTheYellowRoom)) &&
            goesToScene.Equals(((int)SceneNames.LevelXEnding)))
        {
            isInCosmosPuzzleTransition = true;
        }

        if (man.audioManager != null && fadeInVolume)
        {
            if (isInCosmosPuzzleTransition)
            {
                man.audioManager.ChangeGameplayVolume(1, 1, true);
            }
            else
            {
                man.audioManager.SetMasterVolume(0f);
                man.audioManager.ChangeMasterVolume(savedVolume, 1f);
            }

        }
        else if (man.audioManager != null)
        {
            man.audioManager.SetMasterVolume(savedVolume);
        }
    }

	public void UnloadActiveSceneAndLoadScene(int levelIndex, int comesFromLevel = -1, 
		bool loadLevelGameState = false, bool forceGoToScene = false)
    {
        if (!fading || forceGoToScene)
        {
            if (man.menuManager.pausePanel.gameObject.activeSelf)
            {
                man.menuManager.HidePausePanel();
            }

            man.menuManager.HidePauseBackground();

            if (forceGoToScene)
            {
                loadLevelParams.unloadActiveScene = true;
                loadLevelParams.loadLevelState = loadLevelGameState;
                man.levelsManager.comesFromSceneIndex = comesFromLevel;

                man.levelsManager.EndSceneTrigger(levelIndex, FadeType.FadeToWhite, loadLevelGameState, comesFromLevel);
            }
            else if (!loadingScene)
            {
                loadLevelParams.unloadActiveScene = true;
                loadLevelParams.loadLevelState = loadLevelGameState;
                man.levelsManager.comesFromSceneIndex = comesFromLevel;

                FadeType type;

                if (levelIndex == -1 || levelIndex == (int)SceneNames.Level01Birth 
                                     || levelIndex == (int)SceneNames.LevelXTheYellowRoom)
                    type = FadeType.FadeToBlack;
                else
                    type = FadeType.FadeToWhite;

                man.levelsManager.EndSceneTrigger(levelIndex, type, loadLevelGameState, comesFromLevel);
            }
        }
    }

    public static bool SceneExists(string sceneName)
    {
        Scene scene = SceneManager.GetSceneByName(sceneName);
        return scene.IsValid();
    }

    void GetSceneMiniSetupParameters()
    {
        if (man.currentSceneSetup != null)
        {
            fadeInVolume = man.currentSceneSetup.fadeInVolume;
            fadeOutVolume = man.currentSceneSetup.fadeOutVolume;
            alwaysSave = man.currentSceneSetup.progressAlwaysSaved;
            fadeColor = man.currentSceneSetup.fadeColor;
            holdInitialFadeToScene = man.currentSceneSetup.holdInitialFadeToScene;
        }
    }

    Color newColor;
    public void TriggerStartScene()
    {
        newColor = fader.color;
        newColor.a = 0;

        startScene = true;
        startSceneWaiting = true;
        startSceneWaitingFade = true;
    }

    public int GetActiveSceneIndex()
    {
        int index = -1;

        if (SceneManager.sceneCount > 1)
        {
            try
            {
                index = SceneManager.GetSceneAt(1).buildIndex;
            }
            catch (System.Exception)
            {
            }
        }

        return index;
    }

    public bool IsInPlayableScene()
    {
        int sceneNumber = GetActiveSceneIndex();

        return !sceneNumber.Equals((int)SceneNames.GlobalScene) && 
               !sceneNumber.Equals((int)SceneNames.SplashScreen) &&
               !sceneNumber.Equals((int)SceneNames.MainMenu) && 
               !sceneNumber.Equals((int)SceneNames.LevelXEnding) && 
               !sceneNumber.Equals((int)SceneNames.LevelXCredits) &&
               !sceneNumber.Equals((int)SceneNames.None);
    }

    public bool IsInPlayableScene(int scene)
    {
        return !scene.Equals((int)SceneNames.GlobalScene) &&
               !scene.Equals((int)SceneNames.SplashScreen) && 
               !scene.Equals((int)SceneNames.MainMenu) && 
               !scene.Equals((int)SceneNames.LevelXEnding) &&
               !scene.Equals((int)SceneNames.LevelXCredits) && 
               !scene.Equals((int)SceneNames.None) ||
               (!scene.Equals((int)SceneNames.GlobalScene) &&
                !scene.Equals((int)SceneNames.SplashScreen) &&
                !scene.Equals((int)SceneNames.MainMenu) &&
                !scene.Equals((int)SceneNames.LevelXEnding) &&
                !scene.Equals((int)SceneNames.None) &&
                !scene.Equals((int)SceneNames.LevelXCredits) && man.gameDataManager.doNotSave);
    }

    public int IsInGameLevel(int scene)
    {
        if (scene.Equals((int)SceneNames.Level01Birth))
        {
            return 0;
        }
        else if (scene.Equals((int)SceneNames.Level02ShapesOfAMemory))
        {
            return 1;
        }
        else if (scene.Equals((int)SceneNames.Level03DesertOfTheMind))
        {
            return 2;
        }
        else if (scene.Equals((int)SceneNames.Level04StructuredThoughts))
        {
            return 3;
        }
        else if (scene.Equals((int)SceneNames.Level05TheLongingOfTheStones))
        {
            return 4;
        }

        return -1;
    }

    // This is used for the saving system, to pick the corresponding level game states index
    public int IsInGameLevel()
    {
        int sceneNumber = GetActiveSceneIndex();

        if (sceneNumber.Equals((int)SceneNames.Level01Birth))
        {
            return 0;
        }
        else if (sceneNumber.Equals((int)SceneNames.Level02ShapesOfAMemory))
        {
            return 1;
        }
        else if (sceneNumber.Equals((int)SceneNames.Level03DesertOfTheMind))
        {
            return 2;
        }
        else if (sceneNumber.Equals((int)SceneNames.Level04StructuredThoughts))
        {
            return 3;
        }
        else if (sceneNumber.Equals((int)SceneNames.Level05TheLongingOfTheStones))
        {
            return 4;
        }

        return -1;
    }

    int buildCount = -1;

    public int BuildLevelCount()
    {
        if (buildCount == -1)
        {
            try
            {
                // Save the number of levels in the build settings
                buildCount = SceneManager.sceneCountInBuildSettings;
            }
            catch (System.Exception)
            {
            }
        }

        return buildCount;
    }

    public string GetLevelNameByIndex(int levelIndex)
    {
        return SceneManager.GetSceneByBuildIndex(levelIndex).name;
    }

    public int GetLevelIndexByName(string levelName)
    {
        var sceneRef = SceneManager.GetSceneByName(levelName);

        if (sceneRef.name != null && sceneRef.name.Equals(levelName))
            return sceneRef.buildIndex;

        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            var sceneRef2 = SceneManager.GetSceneByBuildIndex(i);
            if (sceneRef2.name != null && sceneRef2.name.Equals(levelName))
                return i;
        }

        return -1;
    }

    public int GetLastLevelPlayed()
    {
        if (man.gameDataManager.playingGamePlus)
        {
            return man.gameDataManager.gameData.lastPlayedLevelPlus < (int)SceneNames.Level00TheEndlessTree ? (int)SceneNames.Level00TheEndlessTree : man.gameDataManager.gameData.lastPlayedLevelPlus;
        }

        return man.gameDataManager.gameData.lastPlayedLevel < (int)SceneNames.Level00TheEndlessTree ? (int)SceneNames.Level00TheEndlessTree : man.gameDataManager.gameData.lastPlayedLevel;
    }

    public bool WeAreBeforeMainMenu()
    {
		return SceneManager.sceneCount == 1 || (SceneManager.sceneCount > 1 && SceneManager.GetSceneAt(1).buildIndex < (int)SceneNames.MainMenu);
    }

    public bool WeAreInOrBeforeMainMenu()
    {
		bool hasOtherScenes = SceneManager.sceneCount > 1;

		bool differentThanGlobalScene = false;

		if (hasOtherScenes)
		{
			differentThanGlobalScene = SceneManager.GetSceneAt(1).buildIndex <= (int)SceneNames.MainMenu;
		}

		return hasOtherScenes && differentThanGlobalScene;
    }

    public bool WeAreInMainMenu()
    {
        return SceneManager.sceneCount > 1 &&
               SceneManager.GetSceneAt(1).buildIndex == (int)SceneNames.MainMenu &&
               SceneManager.sceneCountInBuildSettings > ((int)SceneNames.MainMenu + 1);
    }

    public void SetLoadingScene(bool newState)
    {
        loadingScene = newState;
    }

    public bool IsFading()
    {
        return fading;
    }

    int loadingSceneIndex = -1;

    public int LoadingSceneIndex()
    {
        return loadingSceneIndex;
    }

    public bool IsLoadingYellowroomOrEnding()
    {
        return loadingSceneIndex.Equals((int)SceneNames.LevelXTheYellowRoom) || loadingSceneIndex.Equals((int)SceneNames.LevelXEnding);
    }

    public int GetCurrentLevel()
    {
        int sceneNumber = GetActiveSceneIndex();

        if (man.gameDataManager.playingGamePlus)
            sceneNumber += FIRST_PLUS_LEVEL_INDEX;

        return sceneNumber;
    }

    public int GetLastScenePlayed()
    {
		if (man.gameDataManager.playingGamePlus)
			return man.gameDataManager.gameData.lastPlayedLevelPlus - FIRST_PLUS_LEVEL_INDEX;

        return man.gameDataManager.gameData.lastPlayedLevel;
    }

    void ManageFMODBanks(int previousLevel, int nextLevel)
	{
        // Unload FMOD match level data,music and status banks
        man.fmodEventsManager.UnloadFMODBankAndSampleData(previousLevel, nextLevel);

        // Load FMOD match level data,music and status banks
        man.fmodEventsManager.LoadFMODBanksAndSamples(previousLevel, nextLevel);
    }



    private class LoadLevelCallParams
    {
        public bool shouldLoadLevel;
        public bool unloadActiveScene;
        public bool loadLevelState;
        public FadeType fadeType;

        private static bool shouldFadeScreen;
        private static bool preWaitDone = false;
        private static bool waiting;

        private static float tWaitTimer;

        private static byte loadStep;

        public int levelIndex = -1;
        public float waitTime = 1f;

        public void ResetParams()
        {
            shouldLoadLevel = false;
            levelIndex = -1;
            unloadActiveScene = false;
            loadLevelState = false;
            loadStep = 0;
            preWaitDone = false;
            waiting = false;
            loadingScene = false;
            shouldFadeScreen = false;
        }

        public void AskForSceneLoad(int nextSceneIndex, bool fadeScreen = true)
        {
            if (loadStep == (int)LoadSceneSteps.Start)
            {
                loadingScene = true;

                loadStep = (int)LoadSceneSteps.FirstStep;

                levelIndex = nextSceneIndex;

                shouldLoadLevel = true;

                shouldFadeScreen = fadeScreen;
            }
        }

        public void Step()
        {
            if (loadStep == (int)LoadSceneSteps.FirstStep)
            {
                FirstStep();
            }
            else if (loadStep == (int)LoadSceneSteps.SecondStep)
            {
                SecondStep();
            }
            else if (loadStep == (int)LoadSceneSteps.ThirdStep)
            {
                ThirdStep();
            }
        }

        void FirstStep()
        {
            if (!preWaitDone)
            {
                if (levelIndex == -1)
                {
                    levelIndex = (int)SceneNames.LevelXTheYellowRoom;
                }
                man.levelsManager.hasToloadLevelGameState = loadLevelState;
                man.levelsManager.PreLoadScene(levelIndex, man.levelsManager.comesFromSceneIndex);

                if (shouldFadeScreen)
                {
                    Color c;

                    switch (fadeType)
                    {
                        case FadeType.FadeToWhite:
                        default:
                            c = Color.white;
                            break;
                        case FadeType.FadeToBlack:
                            c = Color.black;
                            break;
                    }

                    if (levelIndex > 0)
                        man.levelsManager.FadeScreenToColor(c, false);
                }

                man.levelsManager.FadeOutMasterVolume(man.levelsManager.comesFromSceneIndex, levelIndex);

                preWaitDone = true;
                waiting = true;
            }

            if (waiting && !man.levelsManager.fading)
            {
                preWaitDone = false;
                waiting = false;

                loadStep++;
            }
        }
         
        void SecondStep()
        {
            if (!preWaitDone)
            {
                if (!man.levelsManager.loadingPanel.activeSelf)
                    man.levelsManager.loadingPanel.SetActive(true);

                preWaitDone = true;
                waiting = true;
            }

            if (preWaitDone && waiting)
            {
                if (man.levelsManager.fadingScreen || (man.levelsManager.fadeOutVolume && man.levelsManager.fadingVolume))
                {
                    waiting = true;
                }
                else if(unloadActiveScene)
                {
                   if(SceneManager.sceneCount > 1 && man.levelsManager.asyncOp == null)
                   {
                        Scene scene = SceneManager.GetSceneAt(1);
                        man.levelsManager.asyncOp =  SceneManager.UnloadSceneAsync(scene);
                   }

                   if(man.levelsManager.asyncOp != null && man.levelsManager.asyncOp.isDone)
                   {
                       man.levelsManager.asyncOp = null;

                       preWaitDone = false;
                       waiting = false;
                       tWaitTimer = 0;

                       loadStep++;
                   }
                }
                else
                {
                    preWaitDone = false;
                    waiting = false;
                    tWaitTimer = 0;

                    loadStep++;
                }

            }
        }

        void ThirdStep()
        {
            if (!preWaitDone)
            {
                if (tWaitTimer < waitTime)
                {
                    tWaitTimer += Time.unscaledDeltaTime;
                }
                else
                {
                    man.levelsManager.ManageFMODBanks(man.levelsManager.comesFromSceneIndex, levelIndex);

                    if (man.levelsManager.asyncOp == null)
                    {
                        man.levelsManager.asyncOp = SceneManager.LoadSceneAsync(levelIndex, LoadSceneMode.Additive);
                    }


                    man.levelsManager.asyncOp.allowSceneActivation = false;


                    preWaitDone = true;
                    waiting = true;
                }
            }

            if (preWaitDone && waiting)
            {
                if (man.levelsManager.asyncOp != null && man.levelsManager.asyncOp.isDone)
                {
                    man.levelsManager.asyncOp = null;

                    ResetParams();

                    man.audioManager.ChangeGameplayVolume(1, 2, true);
                }


                if (man.levelsManager.fadingScreen || (man.levelsManager.fadeOutVolume && man.levelsManager.fadingVolume))
                {
                    if (man.levelsManager.asyncOp != null)
                    {
                        man.levelsManager.asyncOp.allowSceneActivation = false;
                    }
                }
                else
                {
                    if (man.levelsManager.asyncOp != null)
                    {
                        man.levelsManager.asyncOp.allowSceneActivation = true;
                    }
                }
            }
        }
    }
}
