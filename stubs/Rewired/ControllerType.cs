// Stand-in for the Rewired controller type (Rewired input library).
namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Joystick
    }
}
