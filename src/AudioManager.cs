/*
 * Drives the volumes of a set of FMOD Studio buses: master, music, SFX, three gameplay SFX
 * children, voice and cave reverb. Each bus keeps a target value and a current value, and only the
 * current value is pushed to the bus. Change* calls set a target and start a fade. Update advances
 * the master, music, SFX, gameplay and voice fades each frame, while the cave reverb fade runs in
 * a coroutine. Each fade lerps on unscaled time from the level captured at its start to the
 * target, then snaps to the target and clears its flag. Set* calls write a level directly, and the
 * Apply* methods are the only places bus volumes are written.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using System;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Targets each fade heads toward; once a fade ends, or after a Set* call with no fade running,
    /// they equal the level on the bus.
    /// </summary>
    [SerializeField]
    private float masterVolume = 1f, musicVolume = 1f, sfxVolume = 1f, voiceVolume = 1f, sfxGameplayVolume = 1f, caveReverbValue = 1f;


    /// <summary>
    /// Default fade rate: t grows by lerpSpeed per unscaled second, so at 1 a fade lasts about one
    /// second and at 4 about a quarter second.
    /// </summary>
    float lerpSpeed = 1f;

    /// <summary>
    /// Levels last written to the buses; fades interpolate these each frame.
    /// </summary>
    float currentMasterVolume = 0, currentMusicVolume = 0, currentSFXVolume = 0, currentSFXGameplayVolume = 0, currentCaveReverbValue;
    float currentVoiceValue;
    /// <summary>
    /// One flag per channel; while a flag is set, Set* calls change only that channel's current
    /// level and leave its target alone.
    /// </summary>
    bool lerpingMaster, lerpingMusic, lerpingSFX, lerpingSFXGameplay, lerpingCaveReverb, lerpingVoice;

    string 
        masterBusString = "bus:/",
        musicBusString = "bus:/Music", sfxBusString = "bus:/SFX",
        sfxCharacterBusString = "bus:/SFX/Character", sfxEnvironmentBusString = "bus:/SFX/Environment",
        sfxGlobalBusString = "bus:/SFX/Global", sfxVoiceBusString = "bus:/Voice",
        caveReverbBusString = "bus:/SFX/Cave Reverb";

    /// <summary>
    /// Bus handles resolved once in Awake from the paths above and reused by every Apply* call.
    /// </summary>
    FMOD.Studio.Bus masterBus, musicBus, sfxBus, sfxCharacterBus, sfxEnvironmentBus, sfxGlobalBus, sfxVoiceBus, caveReverbBus;

    Coroutine sfxCoroutine, caveReverbCoroutine;

    public bool LerpingMaster { get { return lerpingMaster; } }

    float masterLerpSpeed;
    float initialVolume = 0, t = 0;

    /// <summary>
    /// The master fade runs in two Update steps: 0 captures the start level and resets t, and 1
    /// advances t until the fade ends, then resets this to 0.
    /// </summary>
    byte masterLerpStep = 0;

    float musicLerpSpeed;

    float musicInitialValue;
    float t_music;

    float t_voice;
    float voiceLerpSpeed, voiceInitialValue, currentVoiceVolume;

    float initialSFXGameplayVolume, t_sfxGameplay;
    float SFXLerpSpeed, SFXLerpInitialValue, t_lerpSFX;

    void Awake()
    {
        // Banks load before the GetBus lookups below, because FMOD can only find a bus whose bank
        // is loaded.
        man.fmodEventsManager.LoadGlobalFMODBanks();

        lerpingCaveReverb = lerpingSFXGameplay = lerpingSFX = lerpingMusic = lerpingMaster = false;

        masterBus = FMODUnity.RuntimeManager.GetBus(masterBusString);
        musicBus = FMODUnity.RuntimeManager.GetBus(musicBusString);
        sfxBus = FMODUnity.RuntimeManager.GetBus(sfxBusString);

        sfxCharacterBus = FMODUnity.RuntimeManager.GetBus(sfxCharacterBusString);
        sfxEnvironmentBus = FMODUnity.RuntimeManager.GetBus(sfxEnvironmentBusString);
        sfxGlobalBus = FMODUnity.RuntimeManager.GetBus(sfxGlobalBusString);
        sfxVoiceBus = FMODUnity.RuntimeManager.GetBus(sfxVoiceBusString);

        caveReverbBus = FMODUnity.RuntimeManager.GetBus(caveReverbBusString);
    }


    void Start()
    {
        // A channel whose fade was already started by a call before Start is left to that fade;
        // otherwise the serialized value goes to the bus at once.
        if (!lerpingMaster)
        {
            currentMasterVolume = masterVolume;
            SetMasterVolume(currentMasterVolume);
        }

        if (!lerpingMusic)
        {
            currentMusicVolume = musicVolume;
            SetMusicVolume(currentMusicVolume);
        }

        if (!lerpingSFX)
        {
            currentSFXVolume = sfxVolume;
            SetSFXVolume(currentSFXVolume);
        }

        if (!lerpingVoice)
        {
            currentVoiceVolume = voiceVolume;
            SetVoiceVolume(currentVoiceVolume);
        }

        // The gameplay SFX level starts equal to the SFX level but is only stored here, not
        // written to its buses.
        currentSFXGameplayVolume = sfxGameplayVolume = sfxVolume;

        if (!lerpingCaveReverb)
        {
            currentCaveReverbValue = caveReverbValue;
            SetCaveReverbValue(currentCaveReverbValue);
        }
    }
    void Update()
    {
        if (lerpingMaster)
        {
            if (masterLerpStep == 0)
            {
                FirstLerpMasterStep();
            }
            else if (masterLerpStep == 1)
            {
                SecondLerpMasterStep();
            }
        }

        if (lerpingMusic)
        {
            // Worked example: fading music from 1 to 0.2, at t = 0.5 the bus gets 0.6; once t
            // passes 1 the else branch writes exactly 0.2 and clears the flag, so the fade never
            // stops short of the target.
            if (t_music <= 1)
            {
                currentMusicVolume = Mathf.Lerp(musicInitialValue, musicVolume, t_music);

                ApplyMusicVolume();
                // Unscaled delta keeps fades moving while Time.timeScale is 0, and capping it at
                // Time.maximumDeltaTime keeps one long frame from skipping most of the fade.
                t_music += musicLerpSpeed * (Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime);
            }

            else
            {
                currentMusicVolume = musicVolume;
                ApplyMusicVolume();
                lerpingMusic = false;
            }
        }

        if (lerpingSFX)
        {
            if (t_lerpSFX <= 1)
            {
                currentSFXVolume = Mathf.Lerp(SFXLerpInitialValue, sfxVolume, t_lerpSFX);

                ApplySFXVolume();
                t_lerpSFX += SFXLerpSpeed * (Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime);
            }

            else
            {
                currentSFXVolume = sfxVolume;
                ApplySFXVolume();
                lerpingSFX = false;
            }
        }

        if (lerpingSFXGameplay)
        {
            // This fade ends once t reaches 1 rather than passes it, and always advances at
            // lerpSpeed.
            if (t_sfxGameplay < 1)
            {
                currentSFXGameplayVolume = Mathf.Lerp(initialSFXGameplayVolume, sfxGameplayVolume, t_sfxGameplay);

                ApplySFXGameplayVolume();
                t_sfxGameplay += lerpSpeed * (Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime);
            }

            else
            {
                currentSFXGameplayVolume = sfxGameplayVolume;
                ApplySFXGameplayVolume();
                lerpingSFXGameplay = false;
            }
        }

        if (lerpingVoice)
        {
            if (t_voice <= 1)
            {
                currentVoiceVolume = Mathf.Lerp(voiceInitialValue, voiceVolume, t_voice);

                ApplyVoiceVolume();
                t_voice += voiceLerpSpeed * (Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime);
            }

            else
            {
                currentVoiceVolume = voiceVolume;
                ApplyVoiceVolume();
                lerpingVoice = false;
            }
        }
    }

    void FirstLerpMasterStep()
    {
        if (masterLerpSpeed <= 0)
        {
            // A master rate of zero or less is replaced with lerpSpeed; once set, it is kept for
            // later fades.
            masterLerpSpeed = lerpSpeed;
        }

        initialVolume = currentMasterVolume;

        t = 0;

        // Moving to step 1 makes the following Update frames advance t.
        masterLerpStep += 1;
    }

    void SecondLerpMasterStep()
    {
        if (t <= 1)
        {
            currentMasterVolume = Mathf.Lerp(initialVolume, masterVolume, t);

            ApplyMasterVolume();
            t += masterLerpSpeed * (Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime);

        }
        else
        {
            currentMasterVolume = masterVolume;

            ApplyMasterVolume();

            lerpingMaster = false;

            masterLerpStep = 0;
        }
    }

    /// <summary>
    /// The speed argument is ignored; master uses masterLerpSpeed, which falls back to lerpSpeed
    /// once it is unset. A new target starts the fade again from the current volume.
    /// </summary>
    public void ChangeMasterVolume(float newVolume, float speed = 1)
    {
        masterVolume = newVolume;
        lerpingMaster = true;
        masterLerpStep = 0;
    }

    public void ChangeMusicVolume(float newVolume, float speed = 1)
    {
        musicVolume = newVolume;
        lerpingMusic = true;
        // LerpMusicVolume restarts t at 0 from the present level, so interrupting a running fade
        // continues from where it is without a jump.
        LerpMusicVolume(speed);
    }

    public void ChangeSFXVolume(float newVolume, float speed = 1)
    {
        sfxVolume = newVolume;

        if (sfxCoroutine != null)
        {
            StopCoroutine(sfxCoroutine);
            sfxCoroutine = null;
            lerpingSFX = false;
        }

        LerpSFXVolume(speed);
    }

    public void ChangeVoiceVolume(float newVolume, float speed = 1)
    {
        voiceVolume = newVolume;

        if (lerpingVoice == false)
            lerpingVoice = true;

        LerpVoiceVolume(speed);
    }

    public void ChangeGameplayVolume(float newVolume, float speed = 1, bool changeMusic = true)
    {
        float volumeToSet;

        if (changeMusic)
        {
            // The gameplay music target is a fraction of the saved music option: newVolume 0.2
            // with a saved 0.8 gives 0.16.
            volumeToSet = newVolume * man.optionsManager.GetSavedMusicVolume();
            
            // An unchanged target leaves any running fade alone instead of restarting it at t = 0.
            if(!musicVolume.Equals(volumeToSet))
            {
                musicVolume = volumeToSet;
                lerpingMusic = true;
                LerpMusicVolume(speed);
            }
        }

        // The SFX gameplay buses get the same scaling against the saved SFX option; their fade
        // then advances in Update at lerpSpeed.
        volumeToSet = newVolume * man.optionsManager.GetSavedSFXVolume();

        if (!sfxGameplayVolume.Equals(volumeToSet))
        {
            sfxGameplayVolume = volumeToSet;

            lerpingSFXGameplay = true;

            // Starting from the current level lets a new target take over a running fade without a
            // jump.
            initialSFXGameplayVolume = currentSFXGameplayVolume;
            t_sfxGameplay = 0;
        }      
    }

    public void ChangeCaveReverbValue(float newValue)
    {
        caveReverbValue = newValue;

        // Only one reverb coroutine runs at a time; stopping the old one keeps two from writing
        // the bus, and the new one starts from whatever level the old one reached.
        if(caveReverbCoroutine != null)
        {
            StopCoroutine(caveReverbCoroutine);
            caveReverbCoroutine = null;
            lerpingCaveReverb = false;
        }

        caveReverbCoroutine = StartCoroutine(LerpCaveReverbBusValue());
    }

    public void SetMasterVolume(float newVolume)
    {
        // During a fade only the current level changes and the target stays, so the fade goes on
        // toward its own target.
        if (lerpingMaster)
        {
            currentMasterVolume = newVolume;
        }
        else
        {
            // With no fade running both values are set, so a later fade starts from here.
            masterVolume = currentMasterVolume = newVolume;
        }

        ApplyMasterVolume();
    }

    public void SetMusicVolume(float newVolume)
    {
        if (lerpingMusic)
        {
            currentMusicVolume = newVolume;
        }
        else
        {
            musicVolume = currentMusicVolume = newVolume;
        }

        ApplyMusicVolume();
    }

    public void SetVoiceVolume(float newVolume)
    {
        if (lerpingVoice)
        {
            currentVoiceVolume = newVolume;
        }
        else
        {
            voiceVolume = currentVoiceVolume = newVolume;
        }

        ApplyVoiceVolume();
    }

    public void SetSFXVolume(float newVolume, bool setSFXGameplayVolume = false)
    {
        // With the flag set, the gameplay SFX buses get the same level, under the same fade rule
        // as the SFX bus below.
        if (setSFXGameplayVolume)
        {
            if (lerpingSFXGameplay)
            {
                currentSFXGameplayVolume = newVolume;
            }
            else
            {
                sfxGameplayVolume = currentSFXGameplayVolume = newVolume;
            }

            ApplySFXGameplayVolume();
        }

        if (lerpingSFX)
        {
            currentSFXVolume = newVolume;
        }
        else
        {
            sfxVolume = currentSFXVolume = newVolume;
        }

        ApplySFXVolume();
    }

    void SetCaveReverbValue(float newValue)
    {
        if (lerpingCaveReverb)
        {
            currentCaveReverbValue = newValue;
        }
        else
        {
            caveReverbValue =currentCaveReverbValue = newValue;
        }

        ApplyCaveReverbVolume();
    }

    public void SetVolumeToMenuVolume( bool enterMenu)
    {
        if (enterMenu)
        {
            // Entering a menu fades gameplay music and SFX to 20% of their saved option levels;
            // leaving fades them back to the full saved levels.
            ChangeGameplayVolume(0.2f, 4f);
        }
        else
        {
            ChangeGameplayVolume(1, 2f);
        }
    }

    void LerpVoiceVolume(float speed = 1f)
    {
        lerpingVoice = true;

        // voiceLerpSpeed takes lerpSpeed the first time it is zero or less, and keeps that value
        // afterwards.
        if (voiceLerpSpeed <= 0)
        {
            voiceLerpSpeed = lerpSpeed;
        }

        voiceInitialValue = currentVoiceVolume;
        t_voice = 0;
    }

    void LerpMusicVolume(float speed = 1)
    {
        lerpingMusic = true;

        // Same rule as voice: musicLerpSpeed takes lerpSpeed once and keeps it.
        if (musicLerpSpeed <= 0)
        {
            musicLerpSpeed = lerpSpeed;
        }

        musicInitialValue = currentMusicVolume;
        t_music = 0;
    }

    void LerpSFXVolume(float speed = 1)
    {
        // Here the passed speed sets the rate, and zero or less falls back to lerpSpeed; speed 2
        // makes t reach 1 in about half a second.
        if (speed <= 0)
        {
            speed = lerpSpeed;
        }

        SFXLerpSpeed = speed;
        SFXLerpInitialValue = currentSFXVolume;
        t_lerpSFX = 0;

        lerpingSFX = true;
    }


    /// <summary>
    /// Runs one step per frame via yield return null, with the same capped unscaled step and final
    /// snap as the Update fades; lerpingCaveReverb stays true for its whole run.
    /// </summary>
    IEnumerator LerpCaveReverbBusValue(float speed = 1)
    {
        lerpingCaveReverb = true;

        if(speed <= 0)
        {
            speed = lerpSpeed;
        }

        float initialVolume = currentCaveReverbValue;
        float t = 0;

        while(t <= 1)
        {
            currentCaveReverbValue = Mathf.Lerp(initialVolume, caveReverbValue, t);

            ApplyCaveReverbVolume();
            t += speed * (Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime);

            yield return null;
        }

        currentCaveReverbValue = caveReverbValue;
        ApplyCaveReverbVolume();

        lerpingCaveReverb = false;
    }

    public void ApplyMasterVolume()
    {
        masterBus.setVolume(currentMasterVolume);
    }

    public void ApplyVoiceVolume()
    {
        sfxVoiceBus.setVolume(currentVoiceVolume);
    }

    public void ApplyMusicVolume()
    {
        musicBus.setVolume(currentMusicVolume);
    }

    public void ApplySFXVolume()
    {
        sfxBus.setVolume(currentSFXVolume);
    }

    /// <summary>
    /// Gameplay volume covers the Character, Environment and Global SFX buses, while the parent
    /// SFX, voice and cave reverb buses keep their own levels. FMOD scales a child bus by its
    /// parent, so the SFX level still applies on top.
    /// </summary>
    public void ApplySFXGameplayVolume()
    {
        sfxCharacterBus.setVolume(currentSFXGameplayVolume);
        sfxEnvironmentBus.setVolume(currentSFXGameplayVolume);
        sfxGlobalBus.setVolume(currentSFXGameplayVolume);
    }

    void ApplyCaveReverbVolume()
    {
        caveReverbBus.setVolume(currentCaveReverbValue); 
    }

    /// <summary>
    /// Pausing holds voice playback in place, while muting only silences it.
    /// </summary>
    public void PauseVoiceAudio(bool p)
    {
        sfxVoiceBus.setPaused(p);
    }

    public void MuteVoiceAudio(bool p)
    {
        sfxVoiceBus.setMute(p);
    }

    /// <summary>
    /// Counts only the master, music and SFX fades; voice, gameplay SFX and cave reverb fades never
    /// make this true.
    /// </summary>
    public bool ManagerIsLerping()
    {
        return lerpingSFX || lerpingMusic || lerpingMaster;
    }


    /// <summary>
    /// Amplitude to decibels: 1 gives 0 dB and 0.5 gives about -6.02 dB; zero maps to -144 dB,
    /// since log10(0) is minus infinity.
    /// </summary>
    float LinearToDecibel(float linear)
    {
        float dB;

        if (linear != 0)
            dB = 20.0f * Mathf.Log10(linear);
        else
            dB = -144.0f;

        return dB;
    }

    /// <summary>
    /// Inverse of the above: -6.02 dB gives about 0.5, and -144 dB gives about 6.3e-8 rather than
    /// exactly zero.
    /// </summary>
    float DecibelToLinear(float dB)
    {
        return Mathf.Pow(10.0f, dB / 20.0f);
    }

    /// <summary>
    /// Returns the saved master option, not the level now on the master bus, which may be mid-fade.
    /// </summary>
    public float GetMasterVolumeFinal()
    {
        return man.optionsManager.GetSavedMasterVolume();
    }
}
