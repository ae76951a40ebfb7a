using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public Camera cam;
    public CameraMovement cameraMovementComponent;

    /// <summary>
    /// Without a camera, the current scene's one is taken.
    /// </summary>
    public void LinkSceneSpecificGameobjects(Camera newCam)
    {
        if (newCam == null && man.currentSceneSetup != null)
            newCam = man.currentSceneSetup.cam;

        cam = newCam;
        cameraMovementComponent = cam != null ? cam.GetComponent<CameraMovement>() : null;
    }
}
