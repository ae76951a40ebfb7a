/*
 * Checks how the game answers joysticks being plugged and unplugged: which controller and
 * controller type the platform manager reports, which Rewired maps are on, when unplugging pauses,
 * and how a button hint swaps between key text and a joystick sprite. Scenes are built in code
 * through Engine.SetSceneContent before each boot.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ControllerTests
{
    /// <summary>
    /// Map state of the game's Rewired player, read after each plug or unplug to see which controls
    /// were picked.
    /// </summary>
    static Player.MapHelper Maps => man.platformManager.myRewiredPlayer.controllers.maps;

    static void Level()
    {
        SceneMiniSetup setup = new GameObject("Setup").AddComponent<SceneMiniSetup>();
        setup.levelItemsManager = setup.gameObject.AddComponent<LevelItemsManager>();
        setup.cam = new GameObject("Camera").AddComponent<Camera>();
        new GameObject("Player").AddComponent<PlayerManager>();
    }

    [Fact]
    public void PluggingJoysticksPausesOrPicksControlsAndTheControllerTypeFollows()
    {
        Game.Reset();
        Engine.SetSceneContent(3, Level);
        Game.Boot(0, 3);
        int changes = 0;
        // Counts controller type changes, so the test sees that plugging and unplugging each fire
        // exactly one.
        man.platformManager.OnControllerTypeChanged += () => changes++;
        Assert.Equal(ControllerType.Keyboard, man.platformManager.GetControllerType());

        // In play, a joystick plugged in picks the gameplay controls; unplugged, it pauses
        man.inputManager.SetMenuControlsOnly();
        Joystick pad = ReInput.ConnectJoystick();
        Game.Frames(1);
        Assert.Same(pad, man.platformManager.platformControl.GetController());
        Assert.Equal(ControllerType.Joystick, man.platformManager.GetControllerType());
        Assert.Equal(1, changes);
        Assert.True(Maps.IsEnabled("Gameplay") && !Maps.IsEnabled("Menu"));

        ReInput.DisconnectJoystick(pad);
        // Unplugging pauses within the same call, with no frame stepped; 60 frames later the music
        // bus has begun to duck, as the pause menu does.
        Assert.True(man.menuManager.IsInPause);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(man.menuManager.pausePanel.activeSelf && man.menuManager.pauseBackground.activeSelf);
        Assert.True(Maps.IsEnabled("Menu") && !Maps.IsEnabled("Gameplay"));
        Game.Frames(60);
        Assert.True(Game.BusVolume("bus:/Music") < 1f);
        Assert.Same(ReInput.controllers.Keyboard, man.platformManager.platformControl.GetController());
        Assert.Equal(ControllerType.Keyboard, man.platformManager.GetControllerType());
        Assert.Equal(2, changes);

        // Paused, a joystick plugged in picks the menu controls and one unplugged pauses no more
        man.inputManager.SetGameplayControlsOnly();
        // Plugging in while paused turns the menu controls back on though gameplay controls were
        // just forced; unplugging then leaves the forced gameplay controls alone, since the game
        // is already paused.
        pad = ReInput.ConnectJoystick();
        Assert.True(Maps.IsEnabled("Menu"));
        man.inputManager.SetGameplayControlsOnly();
        ReInput.DisconnectJoystick(pad);
        Assert.True(Maps.IsEnabled("Gameplay"));

        // Outside play: the main menu and scene 11 pick the menu controls and never pause
        man.menuManager.PauseMenu(false);
        foreach (int scene in new[] { 2, 11 })
        {
            // Each scene change waits for the previous fade to end, then until the new scene is
            // active and the fader hidden, before any joystick is plugged.
            Game.Until(() => !man.levelsManager.IsFading());
            man.levelsManager.UnloadActiveSceneAndLoadScene(scene);
            Game.Until(() => man.levelsManager.GetActiveSceneIndex() == scene && !man.levelsManager.fader.gameObject.activeSelf);
            man.inputManager.SetGameplayControlsOnly();
            pad = ReInput.ConnectJoystick();
            Assert.True(Maps.IsEnabled("Menu") && !Maps.IsEnabled("Gameplay"));
            ReInput.DisconnectJoystick(pad);
            Assert.False(man.menuManager.IsInPause);
        }
    }

    static PlatformOptionsButtonTip BootWithHint(bool controls)
    {
        Game.Reset();
        PlatformOptionsButtonTip tip = null;
        // The content runs only when the scene loads during boot, so the tip is handed back
        // through the captured variable.
        Engine.SetSceneContent(2, () =>
        {
            if (controls)
                new GameObject("Controls").AddComponent<ControlsManager>();
            GameObject hint = new GameObject("Hint");
            hint.AddComponent<HorizontalLayoutGroup>();
            tip = hint.AddComponent<PlatformOptionsButtonTip>();
            tip.rewiredGamepadActionElem = 5;
            tip.buttonImage = new GameObject("Image").AddComponent<Image>();
            tip.keyText = new GameObject("Text").AddComponent<Text>();
            tip.buttonImage.transform.parent = tip.keyText.transform.parent = hint.transform;
        });
        Game.Boot(0, 2);
        Game.Frames(1);
        return tip;
    }

    [Fact]
    public void AHintShowsTheKeyOrTheJoystickButtonAndFollowsEveryChange()
    {
        // Where no ControlsManager is, the hint is left as it was made
        PlatformOptionsButtonTip tip = BootWithHint(false);
        Assert.True(tip.keyText.gameObject.activeSelf && tip.buttonImage.gameObject.activeSelf);

        tip = BootWithHint(true);
        GameObject image = tip.buttonImage.gameObject, text = tip.keyText.gameObject;
        Assert.True(text.activeSelf && !image.activeSelf);

        Joystick pad = ReInput.ConnectJoystick();
        Assert.True(image.activeSelf && !text.activeSelf);
        // Resources loads a blank object named after its path, so the sprite name shows the path
        // used: the default Xbox set, then PS4 after ApplyOptions and Switch after StopListening.
        Assert.Equal("ButtonSprites/Xbox/5", tip.buttonImage.sprite.name);
        Game.Frames(1);

        OptionsManager.optionsDictionary.serializableDictionary["InterfaceSprites"] = "PS4";
        man.optionsManager.ApplyOptions();
        Assert.Equal("ButtonSprites/PS4/5", tip.buttonImage.sprite.name);
        OptionsManager.optionsDictionary.serializableDictionary["InterfaceSprites"] = "Switch";
        KeyBindingOption.StopListening();
        Assert.Equal("ButtonSprites/Switch/5", tip.buttonImage.sprite.name);

        // Switching the controller in use moves the hint one frame later, while unplugging the
        // joystick below moves it at once.
        ReInput.UseController(ReInput.controllers.Keyboard);
        Game.Frames(1);
        Assert.True(text.activeSelf && !image.activeSelf);
        ReInput.UseController(pad);
        Game.Frames(1);
        Assert.True(image.activeSelf && !text.activeSelf);

        ReInput.DisconnectJoystick(pad);
        Assert.True(text.activeSelf && !image.activeSelf);

        // Once the tip is destroyed, neither a new joystick nor a refresh changes the hint, which
        // stays on the key text.
        Object.Destroy(tip);
        Game.Frames(1);
        ReInput.ConnectJoystick();
        KeyBindingOption.StopListening();
        Game.Frames(1);
        Assert.True(text.activeSelf && !image.activeSelf);
    }
}
