/*
 * Reads and writes save data and options as files in a folder chosen by PreparePaths: the
 * persistent data path, or a GOG user subfolder when a Galaxy user is signed in. A load happens
 * within a single call and tries the main file, then its backup, as JSON or as a versioned binary
 * layout with a headerless legacy fallback. A save is spread across Update frames: it is
 * serialized to a temp file, read back and compared with the intended data, and only then moved
 * into place. The previous main file is kept as the backup.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[DisallowMultipleComponent]
public class PCGameDataEngine : MonoBehaviour, IGameDataEngine
{
    private bool savingFile = false;
    /// <summary>
    /// Static index of the current save step: 0 to 3 do the work and 4 ends the save; each new save
    /// resets it to 0.
    /// </summary>
    private static byte step = 0;

    string basePath;
    string optionsFilename;
    /// <summary>
    /// A single fixed name, so every save and Delete use the same temp file in the save folder.
    /// </summary>
    public const string tempFileName = "gamedata.tmp";

    private const float INITIAL_WAIT_FOR_LOAD = 1f;

    /// <summary>
    /// Written as the first byte of every binary save.
    /// </summary>
    byte gamesaveVersion = 1;
    /// <summary>
    /// First-byte values that TryToLoadByVersion reads as a versioned header.
    /// </summary>
    readonly int[] acceptedSaveVersions = new int[] { 1 };
    const short BUFFER_SIZE = 2000;
    /// <summary>
    /// Fixed 2000-byte buffer that holds one serialized binary save between step one and step two;
    /// only the first position bytes reach the disk.
    /// </summary>
    byte[] bytes = new byte[BUFFER_SIZE];
    private bool dataCheckSuccessful;
    private BinaryWriter bw;
    private FileStream fs;
    /// <summary>
    /// Holds the data read back from the temp file during the save check.
    /// </summary>
    GameData loadedGamedata = new GameData();
    GameData output = new GameData();
    /// <summary>
    /// Number of buffer bytes filled by the last binary serialization.
    /// </summary>
    short position;

    private static PCGameDataEngine _instance;
    public static bool successfulFileLoad = false;

    bool IGameDataEngine.IsReady()
    {
        return isReady;
    }
    private bool isReady = true;
    private GameData gamedataToSave;
    private string filenameWithExtension;
    private string backupFilename;
    private string tempFilenameWithExtension;
    private bool jsonFormat = false;

    private void Awake()
    {
        // Only the first engine is kept in _instance, which TheresGamedataSaveFile relies on;
        // later engines destroy their object.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        isReady = true;
        // Game data is reset when it is empty or has no level state at the current level index.
        if (man.gameDataManager.gameData.levelGameStates.Count == 0 ||
            man.gameDataManager.gameData.levelGameStates.Count <= man.levelsManager.GetCurrentLevel())
        {
            man.gameDataManager.InitializeGameData();
        }
        // A negative current level skips the per-level setup. Example: with three level states and
        // current level 2, the data is kept and level 2 is initialized if its flag is false; with
        // current level 3 the data was already reset above.
        if (man.levelsManager.GetCurrentLevel() >= 0 &&
         !man.gameDataManager.gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].initialized)
        {
            man.gameDataManager.InitializeCurrentLevel();
        }
    }

    void Update()
    {
        // One save step runs per frame while savingFile is set, and the frame after step 3 clears
        // the flag, so a save spans five Update calls.
        if (savingFile)
        {
            if (step == 0)
            {
                SavingFirstStep();
            }
            else if (step == 1)
            {
                SavingSecondStep();
            }
            else if (step == 2)
            {
                SavingThirdStep();
            }
            else if (step == 3)
            {
                SavingFourthStep();
            }
            else
            {
                savingFile = false;
            }
        }
    }

    /// <summary>
    /// Ends on its first step, so starting it works like a direct call.
    /// </summary>
    IEnumerator LoadGameAndOptions()
    {
        PreparePaths();
        if (!man.gameDataManager.doNotSave && !man.gameDataManager.loadedFile)
        {
            man.platformManager.Load();
        }
        if (!man.optionsManager.FileWasLoaded)
        {
            man.platformManager.LoadOptions();
        }
        yield break;
    }

    void IGameDataEngine.Delete()
    {
        PreparePaths();
        isReady = false;
        string filenameWithoutPath = man.gameDataManager.FileNameWithExtension();
        string backupFilenameWithoutPath = man.gameDataManager.BackupFileNameWithExtension();
        string filetodelete = Path.Combine(basePath, filenameWithoutPath);
        string backupFiletodelete = Path.Combine(basePath, backupFilenameWithoutPath);
        // The temp file that a save writes in the save folder.
        string tempFiletodelete = Path.Combine(basePath, tempFileName);
        // In-memory progress is reset only when the main file existed; with only a backup or temp
        // file present, gameData is left unchanged.
        if (File.Exists(filetodelete))
        {
            File.Delete(filetodelete);
            man.gameDataManager.gameData.currentScene = -1;
            man.gameDataManager.gameData.currentScenePlus = -1;
            man.gameDataManager.gameData.openOverworldRoads = new List<bool>();
            man.gameDataManager.gameData.openOverworldRoadsPlus = new List<bool>();
            man.gameDataManager.gameData.levelGameStates = null; 
        }
        if (File.Exists(backupFiletodelete))
        {
            File.Delete(backupFiletodelete);
        }
        if (File.Exists(tempFiletodelete))
        {
            File.Delete(tempFiletodelete);
        }
        isReady = true;
    }

    void IGameDataEngine.Load(bool forceLoad)
    {
        // The platform's load request is cleared first, even when the file was already loaded and
        // nothing is read.
        man.platformManager.load = false;
        isReady = false;
        if (!man.gameDataManager.loadedFile || forceLoad)
        {
            if (man.gameDataManager.gameData == null)
            {
                man.gameDataManager.InitializeGameData();
            }
            string filenameWithExtension = man.gameDataManager.FileNameWithExtension();
            string backupFilename = man.gameDataManager.BackupFileNameWithExtension();

            // When basePath has not been set, bare file names are kept and Directory.Exists on the
            // null or empty path is false, so nothing is read.
            if (!string.IsNullOrEmpty(basePath))
            {
                filenameWithExtension = Path.Combine(basePath, man.gameDataManager.FileNameWithExtension());
                backupFilename = Path.Combine(basePath, man.gameDataManager.BackupFileNameWithExtension());
            }

            if (Directory.Exists(basePath) &&
                (File.Exists(filenameWithExtension) || File.Exists(backupFilename)))
            {
                if (man.gameDataManager.saveAsJson)
                {
                    // The main file is read when it exists and parses, else the backup; the game
                    // data is replaced only by a file that was read.
                    GameData loaded = LoadJsonGamedata(filenameWithExtension) ?? LoadJsonGamedata(backupFilename);
                    // The JSON path leaves successfulFileLoad unchanged.
                    if (loaded != null)
                    {
                        man.gameDataManager.gameData = loaded;
                    }
                }
                else
                {
                    // The main file is tried first, then the backup; successfulFileLoad is set by
                    // either, and the game data is replaced only by a file that was read.
                    GameData loaded;
                    if (LoadBinaryGamedata(filenameWithExtension, out loaded))
                    {
                        man.gameDataManager.gameData = loaded;
                        successfulFileLoad = true;
                    }
                    else
                    {
                        if (LoadBinaryGamedata(backupFilename, out loaded))
                        {
                            man.gameDataManager.gameData = loaded;
                            successfulFileLoad = true;
                        }
                    }
                }
            }
        }
        isReady = true;
        // Set even when no file was found, so later calls without forceLoad skip reading.
        man.gameDataManager.loadedFile = true;
    }

    /// <summary>
    /// Null when the file is missing or does not parse.
    /// </summary>
    private GameData LoadJsonGamedata(string filetoLoad)
    {
        try
        {
            return File.Exists(filetoLoad) ? JsonUtility.FromJson<GameData>(File.ReadAllText(filetoLoad)) : null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private bool LoadBinaryGamedata(string filetoLoad, out GameData output)
    {
        bool success = false;
        // When the file is missing, callers get the reusable output field back, and the result is
        // false.
        output = this.output;
        if (File.Exists(filetoLoad))
        {
            FileStream fs = new FileStream(filetoLoad, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs, Encoding.UTF8);
            // The whole file is read into memory before any parsing.
            byte[] buffer = br.ReadBytes((int)fs.Length);
            br.Close();
            fs.Close();
            success = TryToLoadByVersion(buffer, out output);
        }
        return success;
    }

    private bool TryToLoadByVersion(byte[] buffer, out GameData output)
    {
        // The first byte is the format version; an unaccepted value falls back to the headerless
        // legacy layout.
        // Read into a local: the field is the version that the next save writes.
        byte version = buffer[0];
        if (acceptedSaveVersions.ArrayContains<int>(version))
        {
            // A legacy file whose first byte happens to be 1 is also tried as version 1 first.
            if (version == 1)
            {
                // Version 1 is read with littleEndian false, then with littleEndian true, then as
                // legacy data; each try starts over on the same buffer when the previous one
                // throws.
                try
                {
                    LoadVersion1(buffer, out output);
                    return true;
                }
                catch (Exception)
                {
                    try
                    {
                        LoadVersion1(buffer, out output, true);
                        return true;
                    }
                    catch (Exception)
                    {
                        return TryToLoadLegacyGamedata(buffer, out output);
                    }
                }
            }
            // An accepted version without a reader here gives a fresh GameData and false.
            output = new GameData();
            return false;
        }
        return TryToLoadLegacyGamedata(buffer, out output);
    }

    private void LoadVersion1(byte[] data, out GameData output, bool littleEndian = false)
    {
        // Reading starts after the version byte, and the fields must be read in exactly the order
        // SavingFirstStep writes them. Each bool takes one byte and is true for any non-zero
        // value, and ReadInt and the list readers advance position by ref.
        output = new GameData();
        int position = 1;
        output.currentScene = data.ReadInt(ref position, littleEndian);
        output.currentScenePlus = data.ReadInt(ref position, littleEndian);
        output.finishedGame = BitConverter.ToBoolean(data, position); position++;
        output.finishedGamePlus = BitConverter.ToBoolean(data, position); position++;
        output.higherSceneVisited = data.ReadInt(ref position, littleEndian);
        output.higherSceneVisitedPlus = data.ReadInt(ref position, littleEndian);
        // initialized is not stored in the file; every successful read sets it.
        output.initialized = true;
        output.justFinishedGame = BitConverter.ToBoolean(data, position); position++;
        output.justFinishedGamePlus = BitConverter.ToBoolean(data, position); position++;
        output.lastPlayedLevel = data.ReadInt(ref position, littleEndian);
        output.lastPlayedLevelPlus = data.ReadInt(ref position, littleEndian);
        output.levelGameStates = data.ReadLevelGamestatesList(ref position, littleEndian);
        output.openOverworldRoads = data.ReadBoolList(ref position, littleEndian);
        output.openOverworldRoadsPlus = data.ReadBoolList(ref position, littleEndian);
        output.yellowRoomSeenStoryCutscenes = data.ReadBoolList(ref position, littleEndian);
        output.yellowRoomSeenStoryCutscenesPlus = data.ReadBoolList(ref position, littleEndian);
    }

    private bool TryToLoadLegacyGamedata(byte[] data, out GameData output)
    {
        output = new GameData();
        // Headerless layout read from offset 0 with the same field order as version 1; every value
        // is read with littleEndian true except lastPlayedLevel and lastPlayedLevelPlus.
        int position = 0;
        try
        {
            output.currentScene = data.ReadInt(ref position, true);
            output.currentScenePlus = data.ReadInt(ref position, true);
            output.finishedGame = BitConverter.ToBoolean(data, position); position++;
            output.finishedGamePlus = BitConverter.ToBoolean(data, position); position++;
            output.higherSceneVisited = data.ReadInt(ref position, true);
            output.higherSceneVisitedPlus = data.ReadInt(ref position, true);
            output.initialized = true;
            output.justFinishedGame = BitConverter.ToBoolean(data, position); position++;
            output.justFinishedGamePlus = BitConverter.ToBoolean(data, position); position++;
            output.lastPlayedLevel = data.ReadInt(ref position, false);
            output.lastPlayedLevelPlus = data.ReadInt(ref position, false);
            output.levelGameStates = data.ReadLevelGamestatesList(ref position, true);
            output.openOverworldRoads = data.ReadBoolList(ref position, true);
            output.openOverworldRoadsPlus = data.ReadBoolList(ref position, true);
            output.yellowRoomSeenStoryCutscenes = data.ReadBoolList(ref position, true);
            output.yellowRoomSeenStoryCutscenesPlus = data.ReadBoolList(ref position, true);
            return true;
        }
        catch (System.Exception)
        {

            // Any read error, such as running past the end of the buffer, reports the data as
            // unreadable.
            return false;
        }
    }

    bool IGameDataEngine.PathsReady()
    {
        return true;
    }

    void IGameDataEngine.Save()
    {
        // The save request is cleared and the engine is marked busy. Exceptions while preparing
        // paths or scheduling are swallowed, and isReady is true again once the save is scheduled,
        // while the file work runs in later frames.
        man.platformManager.save = false;
        isReady = false;
        try
        {
            if (!man.gameDataManager.doNotSave)
            {
                PreparePaths();
                SafeSaveGamedataFile(man.gameDataManager.saveAsJson);
            }
        }
        catch (System.Exception)
        {
        }
        isReady = true;
    }

    private void SafeSaveGamedataFile(bool jsonFormat)
    {
        // Names start bare here; step one prefixes basePath when it is set.
        filenameWithExtension = man.gameDataManager.FileNameWithExtension();
        backupFilename = man.gameDataManager.BackupFileNameWithExtension();
        tempFilenameWithExtension = tempFileName;
        
        // Resetting step restarts any save still in progress from the first step.
        step = 0;
        // The later steps write gamedataToSave, this new GameData built from the current data, and
        // not the live game data.
        gamedataToSave = new GameData(man.gameDataManager.gameData);
        this.jsonFormat = jsonFormat;
        savingFile = true;
    }

    private void SavingFirstStep()
    {
        if (!string.IsNullOrEmpty(basePath))
        {
            filenameWithExtension = Path.Combine(basePath, man.gameDataManager.FileNameWithExtension());
            backupFilename = Path.Combine(basePath, man.gameDataManager.BackupFileNameWithExtension());
            tempFilenameWithExtension = Path.Combine(basePath, tempFileName);
        }

        // PreparePaths normally created the folder already; this recreates it if it was removed in
        // the meantime.
        if (!Directory.Exists(basePath))
        {
            Directory.CreateDirectory(basePath);
        }

        if (jsonFormat)
        {
            // JSON is written straight to the temp file in this step, and step two skips JSON.
            string jsonOutput = JsonUtility.ToJson(gamedataToSave, true);
            File.WriteAllText(tempFilenameWithExtension, jsonOutput);
        }
        else
        {
            // Layout: the version byte, then the fields in the order LoadVersion1 reads them. Any
            // exception here is swallowed, and the read-back check in step three decides whether
            // the result is kept.
            try
            {
                Array.Clear(bytes, 0, BUFFER_SIZE);
                position = 0;
                bytes[position++] = gamesaveVersion;
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.currentScene, ref position);
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.currentScenePlus, ref position);
                // Each bool is stored as the single byte that BitConverter gives for it.
                bytes[position] = BitConverter.GetBytes(gamedataToSave.finishedGame)[0]; position++;
                bytes[position] = BitConverter.GetBytes(gamedataToSave.finishedGamePlus)[0]; position++;
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.higherSceneVisited, ref position);
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.higherSceneVisitedPlus, ref position);
                bytes[position] = BitConverter.GetBytes(gamedataToSave.justFinishedGame)[0]; position++;
                bytes[position] = BitConverter.GetBytes(gamedataToSave.justFinishedGamePlus)[0]; position++;
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.lastPlayedLevel, ref position);
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.lastPlayedLevelPlus, ref position);
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.levelGameStates, ref position);
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.openOverworldRoads, ref position);
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.openOverworldRoadsPlus, ref position);
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.yellowRoomSeenStoryCutscenes, ref position);
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.yellowRoomSeenStoryCutscenesPlus, ref position);
            }
            catch (System.Exception)
            {
            }
        }
        step++;
    }

    private void SavingSecondStep()
    {
        if (!man.gameDataManager.saveAsJson)
        {
            // FileMode.Create replaces any temp file left by an earlier save, and only the filled
            // part of the buffer, position bytes, is written.
            using (fs = new FileStream(tempFilenameWithExtension, FileMode.Create))
            {
                bw = new BinaryWriter(fs, Encoding.UTF8);
                bw.Write(bytes, 0, position);
            }
        }
        step++;
    }

    private void SavingThirdStep()
    {
        // The temp file is read back with the normal loaders and compared with the data that was
        // meant to be saved.
        dataCheckSuccessful = CheckGamedataInWrittenFile(tempFilenameWithExtension, gamedataToSave);
        step++;
    }

    private void SavingFourthStep()
    {
        // Rotation keeps one older copy. Example: with main file A and backup B before the save, a
        // passing check makes the new data the main file and A the backup, and B is deleted; a
        // failing check leaves A and B untouched and removes the temp file.
        if (dataCheckSuccessful)
        {
            if (File.Exists(backupFilename))
            {
                File.Delete(backupFilename);
            }
            if (File.Exists(filenameWithExtension))
            {
                File.Move(filenameWithExtension, backupFilename);
            }
            if (File.Exists(tempFilenameWithExtension))
            {
                File.Move(tempFilenameWithExtension, filenameWithExtension);
            }
        }
        else
        {
            File.Delete(tempFilenameWithExtension);
        }
        step++;
    }

    private bool CheckGamedataInWrittenFile(string fileToCheckWithPath, GameData gamedataToCheck)
    {
        // Stays false when the file is missing or a binary read fails; whatever was read back is
        // kept in loadedGamedata.
        bool dataCheckSuccessful = false;
        if (File.Exists(fileToCheckWithPath))
        {
            if (man.gameDataManager.saveAsJson)
            {
                string jsonInput = File.ReadAllText(fileToCheckWithPath);
                loadedGamedata = JsonUtility.FromJson<GameData>(jsonInput);
                dataCheckSuccessful = gamedataToCheck.CompareGamedata(loadedGamedata);
            }
            else
            {
                // Binary data goes through the same version and legacy fallbacks as a normal load.
                if (LoadBinaryGamedata(fileToCheckWithPath, out loadedGamedata))
                {
                    dataCheckSuccessful = gamedataToCheck.CompareGamedata(loadedGamedata);
                }
            }
        }
        return dataCheckSuccessful;
    }

    void IGameDataEngine.SaveOptions()
    {
        man.platformManager.saveOptions = false;
        PreparePaths();
        // Options are stored as the dictionary's string form in the current user's folder.
        File.WriteAllText(Path.Combine(basePath, optionsFilename), OptionsManager.optionsDictionary.ToString());
    }

    bool IGameDataEngine.LoadOptions()
    {
        bool success = false;
        // Uses the path from the last PreparePaths call; DoPostLoadOptions runs whether or not a
        // file was read.
        if (Directory.Exists(basePath) && File.Exists(Path.Combine(basePath, optionsFilename)))
        {
            OptionsManager.optionsDictionary.FromString(File.ReadAllText(Path.Combine(basePath, optionsFilename)));
            man.optionsManager.FileWasLoaded = true;
            success = true;
        }
        man.platformManager.DoPostLoadOptions();
        return success;
    }

    public void PreparePaths()
    {
        // Example: a signed-in user gets persistentDataPath/GOG/<real id> and a signed-out user
        // gets the persistent data path itself, so each Galaxy user has separate saves and
        // options.
        basePath = GogGalaxyManager.UserSignedIn() ? Path.Combine(Path.Combine(Application.persistentDataPath, "GOG"), GogGalaxyManager.GetUser()) 
                          : Application.persistentDataPath;
        if (!Directory.Exists(basePath))
        {
            Directory.CreateDirectory(basePath);
        }
        optionsFilename = man.optionsManager.GetFileName();
    }

    void IGameDataEngine.DeleteOptionsFile()
    {
        // Uses the folder chosen at the last PreparePaths call, which may belong to a different
        // user if sign-in changed since then.
        if (Directory.Exists(basePath) && File.Exists(Path.Combine(basePath, optionsFilename)))
        {
            File.Delete(Path.Combine(basePath, optionsFilename));
        }
    }

    void IGameDataEngine.PreparePaths()
    {
        PreparePaths();
    }


    public static bool TheresGamedataSaveFile()
    {
        // The path is recomputed first, so the answer matches the user signed in now; either the
        // main file or the backup counts.
        _instance.PreparePaths();
        string filenameWithExtension = Path.Combine(_instance.basePath, man.gameDataManager.FileNameWithExtension());
        string backupFilename = Path.Combine(_instance.basePath, man.gameDataManager.BackupFileNameWithExtension());
        return Directory.Exists(_instance.basePath) && (File.Exists(filenameWithExtension) || File.Exists(backupFilename));
    }
}
