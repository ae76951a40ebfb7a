using System;
using Rewired;
using UnityEngine;

/// <summary>
/// Binds actionName to the next keyboard key pressed. Only one binding listens at a time.
/// </summary>
public class KeyBindingOption : GenericOption
{
    public static KeyBindingOption listeningKey;

    public static event Action ControllerChanged;

    public string actionName;

    public override void ChangeValue()
    {
        listeningKey = this;
    }

    public bool IsListening()
    {
        return listeningKey == this;
    }

    public static void StopListening()
    {
        listeningKey = null;

        if (ControllerChanged != null)
        {
            ControllerChanged();
        }
    }

    /// <summary>
    /// Drops the listen without raising ControllerChanged.
    /// </summary>
    public static void ForceStopListening()
    {
        listeningKey = null;
    }

    void Update()
    {
        if (!IsListening())
        {
            return;
        }

        ControllerPollingInfo pollingInfo = ReInput.controllers.Keyboard.PollForFirstKeyDown();
        if (pollingInfo.success)
        {
            OptionsManager.optionsDictionary.serializableRewiredXML[actionName] = pollingInfo.elementIdentifierName;
            StopListening();
        }
    }
}
