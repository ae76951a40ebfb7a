using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// A scene's settings, read by LevelsManager when the scene has loaded.
/// </summary>
public class SceneMiniSetup : MonoBehaviour
{
    public Camera cam;
    public LevelItemsManager levelItemsManager;
    public bool playInitialCutscene;
    public PlayableDirector initialCutscene;
    public bool fadeInVolume, fadeOutVolume;
    public bool progressAlwaysSaved;
    public Color fadeColor = Color.white;
    public bool holdInitialFadeToScene;
    public Transform spawnPoint;
}
