using UnityEngine;

/// <summary>
/// A two-value option: any change toggles it, whatever the direction.
/// </summary>
public class BoolOption : GameOption
{
    public override void ChangeValue(bool next)
    {
        currentIndex = currentIndex == 0 ? 1 : 0;
        WriteValue();
    }
}
