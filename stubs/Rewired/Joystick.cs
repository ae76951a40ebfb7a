// Stand-in for the Rewired joystick (Rewired input library): made by ReInput.ConnectJoystick.
namespace Rewired
{
    public class Joystick : Controller
    {
        internal Joystick()
            : base(ControllerType.Joystick)
        {
        }
    }
}
