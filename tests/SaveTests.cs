/*
 * Drives the PC save path end to end. A save goes to gamedata.tmp and then into the main file,
 * with the previous main file kept as the single backup. Loading falls back to that backup when
 * the main file is missing or damaged. Bytes builds the expected binary files independently, so
 * the written layout, its endianness and the legacy form are checked byte for byte. In this class,
 * Engine means the platform game data engine, not the frame engine that Game drives.
 */
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    static string Dir => Application.persistentDataPath;
    static string Main => Path.Combine(Dir, man.gameDataManager.FileNameWithExtension());
    static string Backup => Path.Combine(Dir, man.gameDataManager.BackupFileNameWithExtension());
    static string Temp => Path.Combine(Dir, "gamedata.tmp");
    static IGameDataEngine Engine => man.platformManager.platformGameDataEngine;

    /// <summary>
    /// Boots to the splash, then sets some progress.
    /// </summary>
    static GameData Boot(bool json = false)
    {
        Game.Reset();
        Game.Boot();
        man.gameDataManager.saveAsJson = json;
        GameData d = man.gameDataManager.gameData;
        d.currentScene = 5;
        d.finishedGame = d.justFinishedGamePlus = true;
        d.higherSceneVisitedPlus = 7;
        d.lastPlayedLevel = 4;
        d.openOverworldRoads = new List<bool> { true, false, true };
        d.yellowRoomSeenStoryCutscenesPlus = new List<bool> { false, true };
        d.levelGameStates[3] = new LevelGameState { initialized = true, seenCutscenes = { true } };
        // A copy is returned, so later edits to the live data can't change the expected values.
        return new GameData(d);
    }

    /// <summary>
    /// Saves as the game does and runs frames until the temp file was written and moved.
    /// </summary>
    static void Save(bool setScene = false)
    {
        man.gameDataManager.Save(setScene);
        // Waiting for the temp file to appear and then vanish means the move into place has
        // happened.
        Game.Until(() => File.Exists(Temp));
        Game.Until(() => !File.Exists(Temp));
    }

    static GameData Load()
    {
        // The data is reset first, so values that were not loaded show up as a mismatch.
        man.gameDataManager.InitializeGameData();
        Engine.Load(true);
        return man.gameDataManager.gameData;
    }

    /// <summary>
    /// A binary save as written by hand: the version byte (none when legacy), then the fields in
    /// SavingFirstStep's order; legacy files have lastPlayedLevel(Plus) big-endian.
    /// </summary>
    static byte[] Bytes(GameData d, bool legacy, bool littleEndian)
    {
        List<byte> o = new List<byte>();
        // le picks the byte order for one int, so the legacy fields can differ from the rest.
        void Int(int v, bool le)
        {
            byte[] b = new byte[4];
            if (le) BinaryPrimitives.WriteInt32LittleEndian(b, v); else BinaryPrimitives.WriteInt32BigEndian(b, v);
            o.AddRange(b);
        }
        void Bool(bool v) => o.Add((byte)(v ? 1 : 0));
        // A list is its count, then one byte per bool.
        void Bools(List<bool> l) { Int(l.Count, littleEndian); l.ForEach(Bool); }
        if (!legacy) o.Add(1);
        Int(d.currentScene, littleEndian); Int(d.currentScenePlus, littleEndian);
        Bool(d.finishedGame); Bool(d.finishedGamePlus);
        Int(d.higherSceneVisited, littleEndian); Int(d.higherSceneVisitedPlus, littleEndian);
        Bool(d.justFinishedGame); Bool(d.justFinishedGamePlus);
        // In a legacy file these two stay big-endian even when the rest is little-endian.
        Int(d.lastPlayedLevel, littleEndian && !legacy); Int(d.lastPlayedLevelPlus, littleEndian && !legacy);
        Int(d.levelGameStates.Count, littleEndian);
        foreach (LevelGameState s in d.levelGameStates) { Bool(s.initialized); Bools(s.seenCutscenes); }
        Bools(d.openOverworldRoads); Bools(d.openOverworldRoadsPlus);
        Bools(d.yellowRoomSeenStoryCutscenes); Bools(d.yellowRoomSeenStoryCutscenesPlus);
        return o.ToArray();
    }

    [Fact]
    public void ASaveGoesThroughTheTempFileIntoPlaceKeepsOneBackupAndLoadsBack()
    {
        Boot();
        man.gameDataManager.playingGamePlus = true;
        man.gameDataManager.InitializeCurrentLevel();
        man.gameDataManager.SeenCutscene(2, true);
        Save(true);
        GameData first = new GameData(man.gameDataManager.gameData);
        // SeenCutscene(2, true) in game plus grows that level's list to three entries, with only
        // index 2 set.
        Assert.Equal(new[] { false, false, true }, first.levelGameStates[1 + 12].seenCutscenes);
        Assert.Equal(Bytes(first, false, false), File.ReadAllBytes(Main));
        // No earlier main file existed, so there is no backup yet.
        Assert.False(File.Exists(Backup));

        man.gameDataManager.gameData.finishedGamePlus = true;
        Save(true);
        // The second save turns the first main file into the one backup.
        Assert.Single(Directory.GetFiles(Dir, "gamedata_backup*"));
        Assert.Equal(Bytes(first, false, false), File.ReadAllBytes(Backup));
        GameData second = new GameData(man.gameDataManager.gameData);
        Assert.True(second.CompareGamedata(Load()));

        // With doNotSave set, the save writes nothing, so after ten frames the file still loads as
        // the second save.
        man.gameDataManager.doNotSave = true;
        man.gameDataManager.gameData.lastPlayedLevel = 9;
        man.gameDataManager.Save(true);
        Game.Frames(10);
        Assert.True(second.CompareGamedata(Load()));
    }

    [Fact]
    public void ADamagedMainFileIsReadFromTheBackup()
    {
        GameData d = Boot();
        File.WriteAllBytes(Backup, Bytes(d, false, false));
        // Cutting the file to 40 bytes leaves it incomplete, so the backup is read instead.
        File.WriteAllBytes(Main, Bytes(d, false, false)[..40]);
        Assert.True(d.CompareGamedata(Load()));
        // Both damaged: the game data in play stays
        File.WriteAllBytes(Backup, Bytes(d, false, false)[..40]);
        GameData kept = man.gameDataManager.gameData;
        Engine.Load(true);
        // The very same object remains, so a failed load replaces nothing.
        Assert.Same(kept, man.gameDataManager.gameData);
    }

    [Fact]
    public void LittleEndianAndLegacyFilesAreRead()
    {
        GameData d = Boot();
        File.WriteAllBytes(Main, Bytes(d, false, true));
        Assert.True(d.CompareGamedata(Load()));
        // The legacy form has no version byte.
        File.WriteAllBytes(Main, Bytes(d, true, true));
        Assert.True(d.CompareGamedata(Load()));
    }

    [Fact]
    public void ALoadedLegacyFileIsSavedAsVersion1()
    {
        GameData d = Boot();
        File.WriteAllBytes(Main, Bytes(d, true, true));
        Load();
        Save();
        // It is written back as version 1, big-endian throughout.
        Assert.Equal(Bytes(d, false, false), File.ReadAllBytes(Main));
        Assert.True(d.CompareGamedata(Load()));
    }

    [Fact]
    public void JsonSavesLoadBackAndFallBackToTheBackup()
    {
        GameData first = Boot(json: true);
        Save();
        man.gameDataManager.gameData.finishedGamePlus = true;
        GameData second = new GameData(man.gameDataManager.gameData);
        Save();
        Assert.True(second.CompareGamedata(Load()));
        File.Delete(Main);
        Assert.True(first.CompareGamedata(Load()));
        // Truncated JSON counts as damaged, so the backup, which holds the first save, is read.
        File.WriteAllText(Main, "{\"currentScene\":");
        Assert.True(first.CompareGamedata(Load()));
        // Both damaged: the game data in play stays
        File.WriteAllText(Backup, "{");
        GameData kept = man.gameDataManager.gameData;
        Engine.Load(true);
        Assert.Same(kept, man.gameDataManager.gameData);
    }

    [Fact]
    public void DeleteRemovesTheSaveItsBackupAndTempOnly()
    {
        string cwd = Directory.GetCurrentDirectory();
        Boot();
        Save();
        Save();
        Assert.True(PCGameDataEngine.TheresGamedataSaveFile());
        File.Delete(Main);
        // A backup alone still counts as a save.
        Assert.True(PCGameDataEngine.TheresGamedataSaveFile());
        File.WriteAllText(Main, "");
        File.WriteAllText(Temp, "");
        // A stray temp file in the working directory shows that Delete resolves its paths under
        // persistentDataPath only.
        Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Dir, "elsewhere")).FullName);
        try
        {
            File.WriteAllText("gamedata.tmp", "");
            Engine.Delete();
            Assert.True(File.Exists("gamedata.tmp"));
        }
        finally
        {
            // Restored so that later tests keep the original working directory.
            Directory.SetCurrentDirectory(cwd);
        }
        // Main, backup and temp files are all gone.
        Assert.Empty(Directory.GetFiles(Dir, "gamedata*"));
        Assert.False(PCGameDataEngine.TheresGamedataSaveFile());
    }
}
