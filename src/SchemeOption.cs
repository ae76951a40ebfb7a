using UnityEngine;

/// <summary>
/// The control scheme option; only the Switch single Joy-Con flag is used.
/// </summary>
public class SchemeOption : GameOption
{
    // Never set on PC, so it stays false there.
    public static bool isSwitchSingleJoy;
}
