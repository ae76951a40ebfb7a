using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An accept/decline choice; it runs one of its events and writes nothing to the dictionary.
/// </summary>
public class NoDictionaryOption : GameOption
{
    public UnityEvent onAccept = new UnityEvent();
    public UnityEvent onDecline = new UnityEvent();

    public override void ChangeValue(bool accept)
    {
        if (accept)
        {
            onAccept.Invoke();
        }
        else
        {
            onDecline.Invoke();
        }
    }
}
