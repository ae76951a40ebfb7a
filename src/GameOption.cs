using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// An option that steps through values and keeps the chosen one under key in the options
/// dictionary.
/// </summary>
public class GameOption : MonoBehaviour
{
    public string key;
    public string[] values;
    public Selectable myselectable;

    protected int currentIndex;

    // The one option shown highlighted, shared by every option.
    static GameOption highlightedOption;

    public bool Highlighted { get; private set; }

    /// <summary>
    /// A key not in the dictionary, or a value not in values, leaves the index as it was.
    /// </summary>
    protected virtual void OnEnable()
    {
        string value;
        if (string.IsNullOrEmpty(key) || values == null ||
            !OptionsManager.optionsDictionary.serializableDictionary.TryGetValue(key, out value))
        {
            return;
        }

        int index = Array.IndexOf(values, value);
        if (index >= 0)
        {
            currentIndex = index;
        }
    }

    public virtual bool CanChangeValue(MoveDirection dir)
    {
        switch (dir)
        {
            case MoveDirection.Left:
                return currentIndex > 0;
            case MoveDirection.Right:
                return currentIndex < values.Length - 1;
        }
        return false;
    }

    /// <summary>
    /// Stays on the first or last value instead of wrapping.
    /// </summary>
    public virtual void ChangeValue(bool next)
    {
        if (next && currentIndex < values.Length - 1)
        {
            currentIndex++;
        }
        else if (!next && currentIndex > 0)
        {
            currentIndex--;
        }

        WriteValue();
    }

    protected void WriteValue()
    {
        OptionsManager.optionsDictionary.serializableDictionary[key] = values[currentIndex];
    }

    public void ChangeValueAndApply(bool next)
    {
        ChangeValue(next);
        man.optionsManager.ApplyOptions();
    }

    public void SetHighlighted(bool highlighted, bool playSound)
    {
        Highlighted = highlighted;

        if (playSound)
        {
            man.menuManager.PlayHighlightSound();
        }
    }

    public void SelectedThis()
    {
        if (highlightedOption != null && highlightedOption != this)
        {
            highlightedOption.SetHighlighted(false, false);
        }

        SetHighlighted(true, false);
        highlightedOption = this;
    }
}
