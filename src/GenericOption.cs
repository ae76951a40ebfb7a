using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An option that runs an action instead of stepping through values.
/// </summary>
public class GenericOption : GameOption
{
    public UnityEvent onChangeValue = new UnityEvent();

    public virtual void ChangeValue()
    {
        onChangeValue.Invoke();
    }
}
