/*
 * Drives the options menu and its row handlers through EventSystem interfaces. It then checks the
 * stored dictionary, the FMOD bus volumes, the played UI events and the contents of options.txt.
 * Row builds each row on a bare object, so the option, its selectable and its handler are wired
 * before their enable runs. BootIntoOptions opens the panel, so cancel and leave paths have
 * something to close. The last test pins the text format that FromString reads and ToString
 * writes.
 */
using System.Collections.Generic;
using System.IO;
using FMODUnity;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class OptionsTests
{
    /// <summary>
    /// The live key/value store that rows edit and that options.txt is written from.
    /// </summary>
    static Dictionary<string, string> Options => OptionsManager.optionsDictionary.serializableDictionary;

    /// <summary>
    /// Each call makes fresh event data tied to the current EventSystem, which BootIntoOptions
    /// creates.
    /// </summary>
    static AxisEventData Move(MoveDirection dir) => new AxisEventData(EventSystem.current) { moveDir = dir };

    static BaseEventData Data => new BaseEventData(EventSystem.current);

    static PointerEventData Pointer => new PointerEventData(EventSystem.current);

    static void Select(Component row) => EventSystem.current.SetSelectedGameObject(row.gameObject);

    static void BootIntoOptions()
    {
        Game.Reset();
        Game.Boot();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        man.menuManager.ShowOptions(true);
    }

    // An option, its selectable and its row's handler on one object, set before it is enabled
    static R Row<T, R>(string key, params string[] values) where T : GameOption where R : Component
    {
        GameObject go = new GameObject(key);
        go.SetActive(false);
        // A SliderOption's selectable is a Slider, added first so that GetComponent<Selectable>
        // below finds it.
        if (typeof(T) == typeof(SliderOption))
            go.AddComponent<Slider>();
        T option = go.AddComponent<T>();
        R row = go.AddComponent<R>();
        option.key = key;
        option.values = values;
        option.myselectable = go.GetComponent<Selectable>();
        // The handler's public myGameOption field is set by name, so one helper serves every
        // handler type.
        typeof(R).GetField("myGameOption").SetValue(row, option);
        // Activating last runs enable with the key, values and links already in place.
        go.SetActive(true);
        return row;
    }

    [Fact]
    public void AnOptionSavedOnLeavingTheOptionsIsLoadedAndAppliedAtTheNextBoot()
    {
        Game.Reset();
        Game.Boot();
        Options["MasterVolume"] = "0.5";
        // Leaving the options writes the file, and two frames let the write finish.
        man.menuManager.ShowOptions(false);
        Game.Frames(2);
        string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "options.txt"));
        Assert.Contains("MasterVolume,0.5;", saved);

        // The reset wipes statics and the folder, so the saved text is written back into the new
        // folder before the next boot.
        Game.Reset();
        string file = Path.Combine(Application.persistentDataPath, "options.txt");
        File.WriteAllText(file, saved);
        Game.Boot();
        Game.Until(() => man.optionsManager.FileWasLoaded);
        Assert.Equal("0.5", Options["MasterVolume"]);
        // Loading applies the value as well, so the master bus is at 0.5.
        Assert.Equal(0.5f, Game.BusVolume("bus:/"));

        man.platformManager.platformGameDataEngine.DeleteOptionsFile();
        Assert.False(File.Exists(file));
    }

    [Fact]
    public void OptionRowsChangeMoveToggleApplyAndCancel()
    {
        BootIntoOptions();
        UpdateOptionValue music = Row<GameOption, UpdateOptionValue>("MusicVolume", "0", "0.25", "0.5", "1");
        UpdateOptionValue master = Row<BoolOption, UpdateOptionValue>("MasterVolume", "1", "0");
        UpdateOptionValue hidden = Row<GameOption, UpdateOptionValue>("Hidden");
        hidden.gameObject.SetActive(false);
        // Up leads to an inactive row, and down leads to the master row.
        music.navigation = new Navigation { selectOnUp = hidden, selectOnDown = master };

        // One step left stores 0.5 but leaves the music bus at 1; the click that follows steps
        // once more to 0.25 and applies it.
        Select(music);
        ((IMoveHandler)music).OnMove(Move(MoveDirection.Left));
        Assert.Equal("0.5", Options["MusicVolume"]);
        Assert.Equal(1f, Game.BusVolume("bus:/Music"));
        ((IPointerDownHandler)music).OnPointerDown(Pointer);
        ((IPointerUpHandler)music).OnPointerUp(Pointer);
        Assert.Equal("0.25", Options["MusicVolume"]);
        Assert.Equal(0.25f, Game.BusVolume("bus:/Music"));

        ((IMoveHandler)music).OnMove(Move(MoveDirection.Up));
        // With the up target inactive, selection stays on the music row.
        Game.Frames(1);
        Assert.Same(music.gameObject, EventSystem.current.currentSelectedGameObject);
        ((IPointerEnterHandler)master).OnPointerEnter(Pointer);
        // Hovering moves the highlight without changing the value.
        Assert.True(master.myGameOption.Highlighted && !music.myGameOption.Highlighted);
        Assert.Equal("1", Options["MasterVolume"]);
        ((IMoveHandler)music).OnMove(Move(MoveDirection.Down));
        Game.Frames(1);
        Assert.Same(master.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.False(music.Selected);

        ((ISubmitHandler)master).OnSubmit(Data);
        // Submit on the two-value BoolOption flips it from 1 to 0 and applies that to the master
        // bus.
        Assert.Equal("0", Options["MasterVolume"]);
        Assert.Equal(0f, Game.BusVolume("bus:/"));

        // A move changes a value without applying it; leaving the options applies it
        UpdateOptionValue sprites = Row<GameOption, UpdateOptionValue>("InterfaceSprites", "Xbox", "PS4", "Switch");
        int changed = 0;
        man.optionsManager.ChangedInterfaceSpritesOption += () => changed++;
        Select(sprites);
        ((IMoveHandler)sprites).OnMove(Move(MoveDirection.Right));
        Assert.Equal("PS4", Options["InterfaceSprites"]);
        Assert.Equal(0, changed);

        ((ICancelHandler)master).OnCancel(Data);
        // Cancel plays the UI cancel event and closes the panel, and only then raises the
        // interface-sprites change, once.
        Assert.Contains("event:/UI/Cancel", RuntimeManager.PlayedEvents);
        Assert.False(man.menuManager.optionsPanel.activeSelf);
        Assert.Equal(1, changed);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AMasterVolumeSliderStepsWithinItsRangeAndTheVolumeFollows()
    {
        BootIntoOptions();
        UpdateValueForSliders row = Row<SliderOption, UpdateValueForSliders>("MasterVolume");
        Slider slider = row.GetComponent<Slider>();

        ((IMoveHandler)row).OnMove(Move(MoveDirection.Right));
        // Right leaves the slider at 1; left steps down by 0.1 and applies the new volume at once.
        Assert.Equal(1f, slider.value);
        ((IMoveHandler)row).OnMove(Move(MoveDirection.Left));
        Assert.Equal(0.9f, Game.BusVolume("bus:/"), 3);
        slider.value = 0.3f;
        ((IPointerUpHandler)row).OnPointerUp(Pointer);
        // Releasing the pointer stores the slider's value as text.
        Assert.Equal("0.3", Options["MasterVolume"]);
        row.triggerChangeValue = true;
        // With triggerChangeValue set, selecting the row steps it up once, from 0.3 to 0.4.
        Select(row);
        Assert.Equal(0.4f, Game.BusVolume("bus:/"), 3);
    }

    [Fact]
    public void KeyBindingRowsListenOneAtATimeAndTheKeyIsSavedWithTheOptions()
    {
        BootIntoOptions();
        int runs = 0;
        UpdateValueGeneric generic = Row<GenericOption, UpdateValueGeneric>(null);
        UpdateValueGeneric first = Row<KeyBindingOption, UpdateValueGeneric>(null);
        UpdateValueGeneric second = Row<KeyBindingOption, UpdateValueGeneric>(null);
        generic.myGameOption.onChangeValue.AddListener(() => runs++);
        KeyBindingOption jump = (KeyBindingOption)second.myGameOption;
        jump.actionName = "Jump";

        ((IPointerClickHandler)generic).OnPointerClick(Pointer);
        // A generic row runs its change listeners on a click.
        Assert.Equal(1, runs);
        ((IPointerClickHandler)first).OnPointerClick(Pointer);
        ((IPointerClickHandler)second).OnPointerClick(Pointer);
        // Clicking the second binding row takes listening over from the first, so only one row
        // waits for a key.
        Assert.Same(jump, KeyBindingOption.listeningKey);
        ((ICancelHandler)second).OnCancel(Data);
        // While a key is awaited, cancel plays its sound but keeps the panel open.
        Assert.True(man.menuManager.optionsPanel.activeSelf);
        Assert.Contains("event:/UI/Cancel", RuntimeManager.PlayedEvents);

        // Pressing Space ends the listening.
        ReInput.PressKey("Space");
        Game.Frames(1);
        Assert.Null(KeyBindingOption.listeningKey);
        ((ICancelHandler)second).OnCancel(Data);
        // A second cancel closes the options, which saves them; clearing the key map and reloading
        // shows that the binding comes from the file.
        Assert.False(man.menuManager.optionsPanel.activeSelf);
        Game.Frames(1);
        OptionsManager.optionsDictionary.serializableRewiredXML.Clear();
        man.platformManager.LoadOptions();
        Assert.Equal("Space", OptionsManager.optionsDictionary.serializableRewiredXML["Jump"]);

        // Disabling or enabling the row does the same to its option.
        second.enabled = false;
        Assert.False(jump.enabled);
        second.enabled = true;
        Assert.True(jump.enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NoDictionaryRowsAcceptOrDeclineAndWriteNothing()
    {
        BootIntoOptions();
        string before = OptionsManager.optionsDictionary.ToString();
        string ran = "";
        UpdateValueNoDictionary yes = Row<NoDictionaryOption, UpdateValueNoDictionary>("Yes", "0", "1");
        UpdateValueNoDictionary no = Row<NoDictionaryOption, UpdateValueNoDictionary>("No", "0", "1");
        foreach (UpdateValueNoDictionary row in new[] { yes, no })
        {
            row.myGameOption.onAccept.AddListener(() => ran += "accept ");
            row.myGameOption.onDecline.AddListener(() => ran += "decline");
        }
        // accept makes a click run onAccept, and triggerChangeValue on the other row makes
        // selecting it run onDecline.
        yes.accept = true;
        no.triggerChangeValue = true;

        Select(yes);
        ((IPointerClickHandler)yes).OnPointerClick(Pointer);
        Select(no);
        Assert.Equal("accept decline", ran);
        // Neither row changes the dictionary.
        Assert.Equal(before, OptionsManager.optionsDictionary.ToString());
    }

    [Fact]
    public void TheOptionsFormatKeepsDefaultsSkipsBadEntriesAndStopsAtRewiredXml()
    {
        Game.Reset();
        Game.Boot();
        // A leading [ and spaces around values are dropped, and entries without exactly one comma
        // are skipped. Nothing after RewiredXML is read until the backslash, and the part after it
        // holds key bindings. Keys not given keep their defaults, written in a fixed order.
        OptionsManager.optionsDictionary.FromString("[MusicVolume,  0.5;bad;a,b,c;RewiredXML,x;SFXVolume,0;\\[Jump, Space;odd;");
        Assert.Equal("MasterVolume,1;MusicVolume,0.5;SFXVolume,1;InterfaceSprites,Xbox;\\Jump,Space;",
            OptionsManager.optionsDictionary.ToString());
    }
}
