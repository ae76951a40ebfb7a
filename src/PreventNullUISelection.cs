using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a selection back while the screen fades, so that nothing is selected behind the fader.
/// </summary>
public class PreventNullUISelection : MonoBehaviour
{
    Selectable waitingSelection;

    public void SelectWhenAllowed(Selectable selectable)
    {
        waitingSelection = selectable;
    }

    void Update()
    {
        if (waitingSelection != null && !man.levelsManager.IsFading())
        {
            Selectable selectable = waitingSelection;
            waitingSelection = null;
            selectable.Select();
        }
    }
}
