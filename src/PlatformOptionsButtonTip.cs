/*
 * Shows either a keyboard key label or a gamepad button sprite for one action. It swaps between
 * them when the controller type, the interface sprite option or the set of connected joysticks
 * changes. Start subscribes to those events and calls the handler once so the tip matches the
 * current state, and OnDestroy removes the same subscriptions. The sprite comes from
 * man.platformButtonsManager, for an action element chosen per build platform.
 */
using Rewired;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlatformOptionsButtonTip : MonoBehaviour
{
    public bool nextCategory;

    public bool showMenuArrowImage;


    public Image buttonImage;
    public Text keyText;
    /// <summary>
    /// Action element ids for most platforms, for Switch, and for Switch in single-joy mode;
    /// ElemForPlatform picks one.
    /// </summary>
    public int rewiredGamepadActionElem;
    public int rewiredGamepadActionElemSwitch;
    public int rewiredGamepadActionElemSwitchSingle;



    #region MonoBehaviour

    void Start()
    {
        // Removing before adding keeps each handler registered at most once.
        KeyBindingOption.ControllerChanged -= OnControllerChanged;
        KeyBindingOption.ControllerChanged += OnControllerChanged;

        man.platformManager.OnControllerTypeChanged -= OnControllerChanged;
        man.platformManager.OnControllerTypeChanged += OnControllerChanged;

        man.optionsManager.ChangedInterfaceSpritesOption -= OnControllerChanged;
        man.optionsManager.ChangedInterfaceSpritesOption += OnControllerChanged;

        Rewired.ReInput.ControllerConnectedEvent -= OnControllerStateChanged;
        Rewired.ReInput.ControllerConnectedEvent += OnControllerStateChanged;
        Rewired.ReInput.ControllerDisconnectedEvent -= OnControllerStateChanged;
        Rewired.ReInput.ControllerDisconnectedEvent += OnControllerStateChanged;

        OnControllerChanged();
    }

    void OnControllerStateChanged(ControllerStatusChangedEventArgs obj)
    {
        // With no joystick connected, the key text is shown. With joysticks present, the sprite is
        // shown only while the controller type is Joystick; otherwise visibility is left
        // unchanged.
        if (man.inputManager.rewiredInput.controllers.joystickCount == 0)
        {
            keyText.gameObject.SetActive(true);
            buttonImage.gameObject.SetActive(false);
        }
        else if (man.platformManager.GetControllerType().Equals(ControllerType.Joystick))
        {
            keyText.gameObject.SetActive(false);
            buttonImage.gameObject.SetActive(true);
            UpdateSprite();
        }
    }

    void UpdateMySprite()
    {
        buttonImage.sprite = man.platformButtonsManager.GetSpriteForActionElem(ElemForPlatform(), showMenuArrowImage);
    }

    void OnEnable()
    {
        // refreshes horizontal layout group so the positions are not wrong
        GetComponent<HorizontalLayoutGroup>().enabled = false;
        GetComponent<HorizontalLayoutGroup>().enabled = true;
    }


    /// <summary>
    /// Keyboard shows the text and Joystick shows the sprite; any other controller type leaves both
    /// as they are.
    /// </summary>
    void OnControllerChanged()
    {
        ControllerType newControllerType = man.platformManager.GetControllerType();

        if (man.controlsManager != null) // only in the main menu and level scene we have ChangeControls
        {
            switch (newControllerType)
            {
                case ControllerType.Keyboard:
                    keyText.gameObject.SetActive(true);
                    buttonImage.gameObject.SetActive(false);
                    break;
                case ControllerType.Joystick:
                    keyText.gameObject.SetActive(false);
                    buttonImage.gameObject.SetActive(true);
                    UpdateSprite();
                    break;
            }
        }
    }
    #endregion MonoBehaviour


    void UpdateSprite ()
    {
        // Falls back to the first Image among its children when none is assigned.
        if (buttonImage == null)
            buttonImage = GetComponentInChildren<Image>();

        if (man.platformButtonsManager != null)
        {
            // The manager's sprites are refreshed before this tip reads its own sprite from it.
            man.platformButtonsManager.UpdateSprites();
            UpdateMySprite();
        }
    }

    int ElemForPlatform ()
    {
        // On Switch, the single-joy setting chooses between the two Switch ids; every other
        // platform uses rewiredGamepadActionElem.
        if (man.platformButtonsManager.GetBuildPlatform().Equals(PlatformButtonsManager.PlatformType.SWITCH) )
        {
            // check if we are playing on single joycon
            if (SchemeOption.isSwitchSingleJoy)
            {
                return rewiredGamepadActionElemSwitchSingle;
            }
            return rewiredGamepadActionElemSwitch;
        }
        else
        {
            return rewiredGamepadActionElem;
        }
    }


    /// <summary>
    /// Mirrors the subscriptions made in Start, so the static and manager events no longer call
    /// into this destroyed object.
    /// </summary>
    void OnDestroy()
    {
        KeyBindingOption.ControllerChanged -= OnControllerChanged;

        man.platformManager.OnControllerTypeChanged -= OnControllerChanged;

        man.optionsManager.ChangedInterfaceSpritesOption -= OnControllerChanged;

        Rewired.ReInput.ControllerConnectedEvent -= OnControllerStateChanged;
        Rewired.ReInput.ControllerDisconnectedEvent -= OnControllerStateChanged;
    }
}
