/*
 * Adds to LevelsManager the stages of a scene load and a property over its loading panel.
 */
using UnityEngine;

public partial class LevelsManager
{
    enum LoadSceneSteps
    {
        Start,
        FirstStep,
        SecondStep,
        ThirdStep
    }

    public GameObject LoadingPanel {
        get { return loadingPanel; }
        set { loadingPanel = value; }
    }
}
