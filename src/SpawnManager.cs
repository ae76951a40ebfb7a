/*
 * Links spawnPoint to the current scene setup's spawn point on reset or when none is set; it
 * becomes null when there is no setup.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    public Transform spawnPoint;

    public void LinkSceneSpecificGameobjects(bool reset)
    {
        if (reset || spawnPoint == null)
        {
            spawnPoint = man.currentSceneSetup != null ? man.currentSceneSetup.spawnPoint : null;
        }
    }
}
