/*
 * Records whether the camera began inside a level's initial cutscene, a flag only
 * SetStartedInInitialCutscene changes.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public bool StartedInInitialCutscene { get; private set; }

    public void SetStartedInInitialCutscene(bool started)
    {
        StartedInInitialCutscene = started;
    }
}
