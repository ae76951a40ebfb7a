using UnityEngine;

/// <summary>
/// Marks a scene that shows control hints.
/// </summary>
public class ControlsManager : MonoBehaviour
{
}
