/*
 * Keeps this slider option in OptionsManager's shared dictionary as an invariant-culture float
 * string. OnEnable loads a saved value that parses, and each step moves the slider by step, stores
 * the new value under key and calls ApplyOptions.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// An option whose value is its slider's value rather than an entry of values.
/// </summary>
public class SliderOption : GameOption
{
    public float step = 0.1f;

    Slider MySlider
    {
        // The cast throws InvalidCastException when myselectable is some other kind of Selectable.
        get { return (Slider)myselectable; }
    }

    protected override void OnEnable()
    {
        string value;
        float savedValue;
        if (OptionsManager.optionsDictionary.serializableDictionary.TryGetValue(key, out value) &&
            float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out savedValue))
        {
            MySlider.value = savedValue;
        }
    }

    public override bool CanChangeValue(MoveDirection dir)
    {
        switch (dir)
        {
            case MoveDirection.Left:
                // A step is refused once the slider sits at its limit; Up, Down and None give
                // false.
                return MySlider.value > MySlider.minValue;
            case MoveDirection.Right:
                return MySlider.value < MySlider.maxValue;
        }
        return false;
    }

    public override void ChangeValue(bool next)
    {
        ForceStep(next);
    }

    public void ForceStep(bool next)
    {
        // Unity's Slider clamps the value it is given, so with value 0.95, maxValue 1 and step 0.1
        // the result is 1.
        MySlider.value += next ? step : -step;
        RecalculateValue();
    }

    public void RecalculateValue()
    {
        OptionsManager.optionsDictionary.serializableDictionary[key] = MySlider.value.ToString(CultureInfo.InvariantCulture);
        man.optionsManager.ApplyOptions();
    }
}
