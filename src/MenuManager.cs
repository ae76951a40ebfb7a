using FMODUnity;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public GameObject pausePanel;
    public GameObject pauseBackground;
    public GameObject optionsPanel;

    public bool IsInPause { get; private set; }

    /// <summary>
    /// Pausing stops time, shows the pause views, ducks the gameplay audio and leaves only the
    /// menu controls.
    /// </summary>
    public void PauseMenu(bool pause)
    {
        IsInPause = pause;
        Time.timeScale = pause ? 0 : 1;

        pausePanel.SetActive(pause);
        pauseBackground.SetActive(pause);

        man.audioManager.SetVolumeToMenuVolume(pause);

        if (pause)
            man.inputManager.SetMenuControlsOnly();
        else
            man.inputManager.SetGameplayControlsOnly();
    }

    public void HidePausePanel()
    {
        pausePanel.SetActive(false);
    }

    public void HidePauseBackground()
    {
        pauseBackground.SetActive(false);
    }

    /// <summary>
    /// Leaving the options saves and applies them.
    /// </summary>
    public void ShowOptions(bool show)
    {
        optionsPanel.SetActive(show);

        if (!show)
        {
            man.platformManager.SaveOptions();
            man.optionsManager.ApplyOptions();
        }
    }

    public void PlayCancelSound()
    {
        RuntimeManager.PlayOneShot("event:/UI/Cancel");
    }

    public void PlayHighlightSound()
    {
        RuntimeManager.PlayOneShot("event:/UI/Highlight");
    }
}
