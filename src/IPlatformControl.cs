using Rewired;

/// <summary>
/// A platform's view of the player's controllers.
/// </summary>
public interface IPlatformControl
{
    Controller GetController();
    bool IsLeftJoyCon();
    bool IsSingleJoyCon();
}
