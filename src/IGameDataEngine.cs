/// <summary>
/// A platform's way of loading and saving the game data and the options.
/// </summary>
public interface IGameDataEngine
{
    bool IsReady();
    void Delete();
    void Load(bool forceLoad);
    bool PathsReady();
    void Save();
    void SaveOptions();
    bool LoadOptions();
    void DeleteOptionsFile();
    void PreparePaths();
}
