/*
 * Returns a controller-connected handler that does nothing when invoked.
 */
using System;
using UnityEngine;
using Rewired;

public class SwitchGameDataEngine : MonoBehaviour
{
    public Action<ControllerStatusChangedEventArgs> ControllerConnected()
    {
        return new Action<ControllerStatusChangedEventArgs>((e) => {});
    }
}
