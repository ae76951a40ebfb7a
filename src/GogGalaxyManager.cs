/*
 * Starts the Galaxy SDK once for the whole game, signs the user in before the main menu, and
 * routes loading of saved data and achievement updates through the SDK. Awake initializes the SDK
 * on the single surviving instance. Update drives sign-in and pumps SDK events each frame, and the
 * nested listener classes react to sign-in, achievement retrieval and achievement store results. A
 * successful sign-in loads game data and then requests achievements; once they arrive,
 * CheckLastAchievement may grant the completion achievement. GetUser, UserSignedIn and
 * SetAchievement check initialization and sign-in before touching the SDK.
 */
using System;
using Galaxy.Api;
using UnityEngine;


[DisallowMultipleComponent]
public class GogGalaxyManager : MonoBehaviour {

    const string clientID = "YOUR_GOG_CLIENT_ID";

    const string clientSecret = "YOUR_GOG_CLIENT_SECRET";

    /// <summary>
    /// Update sets this when it starts sign-in, and while it is non-null no further sign-in request
    /// is made; the achievement retrieval callback also writes to it.
    /// </summary>
    internal static EtherbornIAuthListener authListener;

    private static GogGalaxyManager singleton;
    /// <summary>
    /// Stays false when SDK initialization throws, so IsInitialized, UserSignedIn and GetUser
    /// report no user and OnDestroy skips Shutdown.
    /// </summary>
    private bool isInitialized = false;

    /// <summary>
    /// One shared listener receives the result of every store that SetAchievement starts.
    /// </summary>
    static EtherbornAchievemenStore storeListener = new EtherbornAchievemenStore();

    private bool achievementsRetrieved = false;
    /// <summary>
    /// True until the first Update after the main menu is passed; that Update loads game data once
    /// and clears it.
    /// </summary>
    private bool connectToGOG = true;
    /// <summary>
    /// Copied into enabled in Awake, so it must be set before the component wakes for Update to do
    /// any work.
    /// </summary>
    public static bool enableComponent = false;

    /// <summary>
    /// Called before any Start method and only 1 time during the object life-cycle.
    /// </summary>
    void Awake()
    {
        // A second manager, for example one in a scene loaded again, destroys its own object;
        // because singleton is not that instance, its OnDestroy leaves the SDK running.
        if (singleton != null)
        {
            Destroy(this.gameObject);
            return;
        }

        singleton = this;
        enabled = enableComponent;
        DontDestroyOnLoad(this.gameObject);

        // Init errors are logged and leave isInitialized false instead of stopping the game.
        try
        {
            Galaxy.Api.InitParams p = new Galaxy.Api.InitParams(clientID, clientSecret);
            Galaxy.Api.GalaxyInstance.Init(p);
        }
        catch (Galaxy.Api.GalaxyInstance.Error e)
        {
            Debug.LogWarning("Failed to initialize GOG Galaxy: Error = " + e, this);
            return;
        }

        Debug.Log("Galaxy SDK was initialized", this);
        isInitialized = true;
    }

    /// <summary>
    /// Returns the best candidate for GogGalaxyManager object (prioritize the singleton).
    /// Returns null if there's no GogGalaxyManager object available.
    /// </summary>
    public static GogGalaxyManager Instance
    {
        get
        {
            if (singleton != null)
                return singleton;
            else
                return FindObjectOfType<GogGalaxyManager>();
        }
    }

    /// <summary>
    /// Returns true if Galaxy SDK was initialized.
    /// </summary>
    public static bool IsInitialized()
    {
        return singleton != null && singleton.isInitialized;
    }

    /// <summary>
    /// Only if singleton is still set to this instance, deinitializes Galaxy SDK.
    /// </summary>
    void OnDestroy()
    {
        if (singleton != this)
            return;

        singleton = null;

        if (!isInitialized)
            return;

        Galaxy.Api.GalaxyInstance.Shutdown(true);
    }

    void Update()
    {
        if (!enabled)
        {
            return;
        }
        if (!isInitialized)
            return;

        // Sign-in is attempted only before the main menu, and authListener being non-null stops a
        // second sign-in request while the first is pending.
        if (man.levelsManager.WeAreBeforeMainMenu())
        {
            if (!GalaxyInstance.User().SignedIn() && authListener == null)
            {
                authListener = new EtherbornIAuthListener();
                GalaxyInstance.User().SignInGalaxy(false, authListener);
            }
        }
        else
        {
            // Runs once, on the first frame after the main menu: Dispose is called on the user
            // object, then game data and options are loaded for whoever is signed in at that
            // moment.
            if (connectToGOG)
            {
                GalaxyInstance.User().Dispose();
                LoadGameAndOptionsGOG();
                connectToGOG = false;
            }
            else if (GalaxyInstance.User().SignedIn() && achievementsRetrieved)
            {
            }
        }
        // Pumps pending SDK work on every enabled, initialized frame; the listener callbacks below
        // are delivered through this call.
        GalaxyInstance.ProcessData();
    }


    public static String GetUser()
    {
        // The real ID as text names the per-user save folder in PCGameDataEngine.PreparePaths; the
        // result is empty when nobody is signed in.
        return UserSignedIn() ? GalaxyInstance.User().GetGalaxyID().GetRealID().ToString() : string.Empty;
    }

    public static bool UserSignedIn()
    {
        return singleton != null && singleton.isInitialized && GalaxyInstance.User().SignedIn();
    }

    internal class EtherbornIAuthListener : IAuthListener
    {
        /// <summary>
        /// Starts true and is cleared by every outcome: sign-in failure, sign-in lost, or
        /// achievement retrieval after a success.
        /// </summary>
        internal bool signingIn = true;

        public override void OnAuthFailure(FailureReason failureReason)
        {
            // Without a signed-in user, data is still loaded, from the folder PreparePaths picks
            // for a signed-out user.
            signingIn = false;
            LoadGameAndOptionsGOG();
        }

        public override void OnAuthLost()
        {
            signingIn = false;
            LoadGameAndOptionsGOG();
        }

        public override void OnAuthSuccess()
        {
            Debug.Log("Signed In: " + GalaxyInstance.User().GetGalaxyID().GetRealID().ToString() + ". Retrieving achievement data.");
            
            EtherbornAchievementsRetrieveListeners achievementRetriever = new EtherbornAchievementsRetrieveListeners();

            Debug.Log("Load gamedata");
            // Game data is loaded before achievements are requested, and the request reports back
            // to achievementRetriever.
            LoadGameAndOptionsGOG();
            GalaxyInstance.Stats().RequestUserStatsAndAchievements(GalaxyInstance.User().GetGalaxyID(), achievementRetriever);

        }
    }

    public class EtherbornAchievementsRetrieveListeners : IUserStatsAndAchievementsRetrieveListener
    {
        public override void OnUserStatsAndAchievementsRetrieveFailure(GalaxyID userID, FailureReason failureReason)
        {
            // Re-issues the request with the same listener, so retrieval repeats until a success
            // callback arrives.
            GalaxyInstance.Stats().RequestUserStatsAndAchievements(userID, this);
        }

        public override void OnUserStatsAndAchievementsRetrieveSuccess(GalaxyID userID)
        {
            Debug.Log("Achievements for user: " + userID.GetRealID().ToString() + " retrieved");
            // Assumes authListener was set by the sign-in in Update; it is null if achievements are
            // requested another way.
            authListener.signingIn = false;
            SetAchievementsRetrieved(true);
            CheckLastAchievement();
        }
    }

    public class EtherbornAchievemenStore : IStatsAndAchievementsStoreListener
    {
        public override void OnUserStatsAndAchievementsStoreFailure(FailureReason failureReason)
        {
            GalaxyInstance.Stats().StoreStatsAndAchievements(this);
        }

        public override void OnUserStatsAndAchievementsStoreSuccess()
        {
            // A successful store may have unlocked the last achievement still needed, so the check
            // runs again; a grant from it starts another store.
            CheckLastAchievement();
            Debug.Log("Achievements saved");
        }
    }

    public static void LoadGameAndOptionsGOG()
    {
        // Paths are recomputed first, so the signed-in state decides between the per-user GOG
        // folder and the shared folder.
        man.platformManager.platformGameDataEngine.PreparePaths();
        // Game data is loaded only when saving is allowed and no file has been loaded yet; options
        // are loaded only when their file was not read yet.
        if (!man.gameDataManager.doNotSave && !man.gameDataManager.loadedFile)
        {
            man.platformManager.Load();
        }
        if (!man.optionsManager.FileWasLoaded)
        {
            man.platformManager.LoadOptions();
        }

        Instance.StopAllCoroutines();
    }

    /// <summary>
    /// Ignored when the SDK is not initialized or signed out; the achievement is named by its enum
    /// member name, so member names must match the platform's achievement keys.
    /// </summary>
    public static void SetAchievement(PlatformManager.EtherbornAchievement achievement)
    {
        if (UserSignedIn())
        {
            GalaxyInstance.Stats().SetAchievement(Enum.GetName(typeof(PlatformManager.EtherbornAchievement), achievement));
            // Each grant is followed by a store whose result goes to storeListener.
            GalaxyInstance.Stats().StoreStatsAndAchievements(storeListener);
        }
    }

    public static void CheckLastAchievement()
    {
        // Walks the achievement members by integer value, 0 to count-1, reading each one's unlock
        // state for the current user. Example with three members: if 0 and 1 are unlocked and 2 is
        // locked, ACH_GAME_COMPLETE is granted; if 0 is locked, the method returns at once and
        // grants nothing; if all three are unlocked, nothing happens.
        for (int a = 0; a < Enum.GetNames(typeof(PlatformManager.EtherbornAchievement)).Length; a++)
        {
            bool hasBeenUnlocked = false;
            uint timeUnlocked = 0U;
            GalaxyInstance.Stats().GetAchievement(Enum.GetName(typeof(PlatformManager.EtherbornAchievement), a), ref hasBeenUnlocked, ref timeUnlocked, GalaxyInstance.User().GetGalaxyID());

            if (a == Enum.GetNames(typeof(PlatformManager.EtherbornAchievement)).Length - 1 && !hasBeenUnlocked)
            {
                SetAchievement(PlatformManager.EtherbornAchievement.ACH_GAME_COMPLETE);
            }
            else
            {
                if (!hasBeenUnlocked)
                {
                    return;
                }
            }
        }
    }

    static void SetAchievementsRetrieved(bool newValue)
    {
        // Writes through Instance, so the flag reaches the scene's manager even when called from a
        // listener.
        Instance.achievementsRetrieved = newValue;
    }
}
