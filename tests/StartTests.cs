/*
 * Checks a cold start. Loading the first scenes initializes the Galaxy API and the Master bank at
 * once, then the splash loads as a second, active scene behind an opaque white fader. The fader
 * then fades to clear and hides, with the loading panel off and the master bus at full volume.
 */
using FMOD.Studio;
using FMODUnity;
using Galaxy.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGlobalSceneLoadsTheSplashBehindTheWhiteFaderThenShowsIt()
    {
        Game.Reset();
        Engine.LoadFirstScenes();

        Assert.Equal(1, SceneManager.sceneCount);
        Assert.True(GalaxyInstance.IsInitialized);
        Assert.True(RuntimeManager.HasBankLoaded("Master"));

        Game.Until(() => SceneManager.sceneCount == 2);
        Assert.Equal("SplashScreen", SceneManager.GetActiveScene().name);
        Assert.True(RuntimeManager.HasBankLoaded("SplashScreen"));
        Assert.True(man.levelsManager.fader.gameObject.activeSelf);
        Assert.Equal(Color.white, man.levelsManager.fader.color);

        Game.Until(() => !man.levelsManager.fader.gameObject.activeSelf);
        Assert.Equal(0f, man.levelsManager.fader.color.a);
        Assert.False(man.levelsManager.LoadingPanel.activeSelf);
        Assert.Equal(1f, Game.BusVolume("bus:/"));
    }
}
