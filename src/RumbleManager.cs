/*
 * Stops controller vibration by calling StopVibration on man.inputManager.rewiredInput.
 */
using UnityEngine;

public class RumbleManager : MonoBehaviour
{
    public void StopVibration()
    {
        man.inputManager.rewiredInput.StopVibration();
    }
}
