using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Holds the options as strings (written with the invariant culture) and applies them.
/// </summary>
public class OptionsManager : MonoBehaviour
{
    public static SerializableOptionData optionsDictionary;

    public bool FileWasLoaded { get; set; }

    public event Action ChangedInterfaceSpritesOption;

    // Null until the first ApplyOptions, so that one always raises the event.
    string appliedInterfaceSprites;

    void Awake()
    {
        InitializeOptionsDictionary(false);
    }

    /// <summary>
    /// Without reset, a dictionary already loaded in this process is kept; only missing defaults
    /// are added.
    /// </summary>
    public void InitializeOptionsDictionary(bool reset)
    {
        if (optionsDictionary == null || reset)
        {
            optionsDictionary = new SerializableOptionData();
        }

        AddDefault("MasterVolume", "1");
        AddDefault("MusicVolume", "1");
        AddDefault("SFXVolume", "1");
        AddDefault("InterfaceSprites", "Xbox");
    }

    void AddDefault(string key, string value)
    {
        if (!optionsDictionary.serializableDictionary.ContainsKey(key))
        {
            optionsDictionary.serializableDictionary[key] = value;
        }
    }

    public string GetFileName()
    {
        return "options.txt";
    }

    public float GetSavedMasterVolume()
    {
        return GetSavedFloat("MasterVolume");
    }

    public float GetSavedMusicVolume()
    {
        return GetSavedFloat("MusicVolume");
    }

    public float GetSavedSFXVolume()
    {
        return GetSavedFloat("SFXVolume");
    }

    float GetSavedFloat(string key)
    {
        return float.Parse(optionsDictionary.serializableDictionary[key], CultureInfo.InvariantCulture);
    }

    public void ApplyOptions()
    {
        man.audioManager.SetMasterVolume(GetSavedMasterVolume());
        man.audioManager.SetMusicVolume(GetSavedMusicVolume());
        man.audioManager.SetSFXVolume(GetSavedSFXVolume(), true);

        string interfaceSprites = optionsDictionary.serializableDictionary["InterfaceSprites"];
        if (interfaceSprites != appliedInterfaceSprites)
        {
            appliedInterfaceSprites = interfaceSprites;
            if (ChangedInterfaceSpritesOption != null)
            {
                ChangedInterfaceSpritesOption();
            }
        }
    }
}
