/*
 * Checks the AudioManager's bus fades by stepping whole frames and reading FMOD bus volumes: when
 * a fade starts and ends, how it behaves when retargeted, set directly, repeated or outlived by a
 * destroyed manager, and how the pause menu ducks gameplay buses. Each test starts from Boot, so
 * none relies on another's state.
 */
using FMODUnity;
using UnityEngine;
using Xunit;

public class AudioTests
{
    static AudioManager Boot()
    {
        Game.Reset();
        Game.Boot();
        // Scaled time stands still from here, so every fade these tests see progress has to run on
        // unscaled time, as in a pause.
        Time.timeScale = 0;
        return man.audioManager;
    }

    static void Saved(string key, string value)
    {
        OptionsManager.optionsDictionary.serializableDictionary[key] = value;
    }

    [Fact]
    public void MasterFadesInAPauseAFrameLateAndTakesAboutASecond()
    {
        AudioManager audio = Boot();

        audio.ChangeMasterVolume(0f);
        Assert.True(audio.LerpingMaster);
        Assert.True(audio.ManagerIsLerping());
        // Two frames in, the bus is still at full volume, so the fade starts a frame late; 57
        // frames in it is partway, and 67 frames in it is exactly 0 with both lerp flags cleared.
        Game.Frames(2);
        Assert.Equal(1f, Game.BusVolume("bus:/"));
        Game.Frames(55);
        Assert.InRange(Game.BusVolume("bus:/"), 0.01f, 0.99f);
        Game.Frames(10);
        Assert.Equal(0f, Game.BusVolume("bus:/"));
        Assert.False(audio.LerpingMaster);
        Assert.False(audio.ManagerIsLerping());
    }

    [Fact]
    public void AManagerMadeAfterOneDestroyedMidFadeFinishesItsOwnFade()
    {
        AudioManager audio = Boot();
        audio.ChangeMasterVolume(0f);
        Game.Frames(10);
        // Destroyed ten frames into its fade, the old manager must leave nothing that keeps
        // pulling the master bus toward 0 once the new manager's fade ends at 0.5.
        Object.Destroy(audio);
        Game.Frames(1);

        AudioManager next = man.audioManager = audio.gameObject.AddComponent<AudioManager>();
        next.ChangeMasterVolume(0.5f);
        Game.Until(() => !next.LerpingMaster, 120);
        Assert.Equal(0.5f, Game.BusVolume("bus:/"));
    }

    [Fact]
    public void ThePauseMenuDucksGameplayToAFifthOfTheSavedVolumesAndBack()
    {
        AudioManager audio = Boot();
        Saved("MusicVolume", "0.5");
        Saved("SFXVolume", "0.8");

        // Ducked volumes are a fifth of the saved ones: music 0.5 × 0.2 = 0.1 and each SFX child
        // 0.8 × 0.2 = 0.16, checked to four decimal places.
        man.menuManager.PauseMenu(true);
        Game.Frames(70);
        Assert.Equal(0.1f, Game.BusVolume("bus:/Music"), 4);
        foreach (string bus in new[] { "bus:/SFX/Character", "bus:/SFX/Environment", "bus:/SFX/Global" })
            Assert.Equal(0.16f, Game.BusVolume(bus), 4);

        man.menuManager.PauseMenu(false);
        Game.Frames(70);
        Assert.Equal(0.5f, Game.BusVolume("bus:/Music"), 4);
        Assert.Equal(0.8f, Game.BusVolume("bus:/SFX/Global"), 4);
    }

    [Fact]
    public void AReverbFadeTakenOverMidwayGoesOnFromWhereItWas()
    {
        AudioManager audio = Boot();

        audio.ChangeCaveReverbValue(0f);
        Game.Frames(30);
        float mid = Game.BusVolume("bus:/SFX/Cave Reverb");
        Assert.InRange(mid, 0.3f, 0.7f);

        // Retargeting must not jump: the bus still reads mid straight after, climbs from there,
        // and reaches 1 about 65 frames later.
        audio.ChangeCaveReverbValue(1f);
        Assert.Equal(mid, Game.BusVolume("bus:/SFX/Cave Reverb"));
        Game.Frames(30);
        Assert.InRange(Game.BusVolume("bus:/SFX/Cave Reverb"), mid + 0.1f, 0.95f);
        Game.Frames(35);
        Assert.Equal(1f, Game.BusVolume("bus:/SFX/Cave Reverb"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FadeRules()
    {
        AudioManager audio = Boot();

        // Setting master in a fade moves the current value; the fade keeps its target
        audio.ChangeMasterVolume(0f);
        Game.Frames(30);
        // Worked through: at frame 30 the bus reads 0.9 right after the set, and 40 frames later
        // the fade that kept running has brought it to 0.
        audio.SetMasterVolume(0.9f);
        Assert.Equal(0.9f, Game.BusVolume("bus:/"));
        Game.Frames(40);
        Assert.Equal(0f, Game.BusVolume("bus:/"));

        audio.ChangeMusicVolume(0.3f);
        audio.ChangeSFXVolume(0.4f);
        audio.ChangeVoiceVolume(0.6f);
        Assert.True(audio.ManagerIsLerping());
        Game.Frames(30);
        Assert.InRange(Game.BusVolume("bus:/Voice"), 0.7f, 0.9f);
        Game.Frames(35);
        Assert.False(audio.ManagerIsLerping());
        Assert.Equal(0.3f, Game.BusVolume("bus:/Music"));
        Assert.Equal(0.4f, Game.BusVolume("bus:/SFX"));
        Assert.Equal(0.6f, Game.BusVolume("bus:/Voice"));

        audio.SetSFXVolume(0.7f, true);
        Assert.Equal(0.7f, Game.BusVolume("bus:/SFX"));
        Assert.Equal(0.7f, Game.BusVolume("bus:/SFX/Environment"));

        // The same gameplay target again does not restart the fade
        audio.ChangeGameplayVolume(0.5f);
        Game.Frames(30);
        // Had this repeat restarted the fade, 35 more frames would leave it short of 0.5; the
        // first fade is done 65 frames after it began.
        audio.ChangeGameplayVolume(0.5f);
        Game.Frames(35);
        Assert.Equal(0.5f, Game.BusVolume("bus:/Music"));
        Assert.Equal(0.5f, Game.BusVolume("bus:/SFX/Character"));

        audio.PauseVoiceAudio(true);
        audio.MuteVoiceAudio(true);
        RuntimeManager.GetBus("bus:/Voice").getPaused(out bool paused);
        RuntimeManager.GetBus("bus:/Voice").getMute(out bool muted);
        Assert.True(paused && muted);

        Saved("MasterVolume", "0.7");
        // The result follows the saved MasterVolume option, 0.7, not the master bus, which the
        // earlier fade left at 0.
        Assert.Equal(0.7f, audio.GetMasterVolumeFinal());
        Assert.Empty(Engine.Exceptions);
    }
}
