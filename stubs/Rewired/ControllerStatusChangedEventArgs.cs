// Stand-in for the Rewired connection event arguments (Rewired input library): the scripts read none of them.
namespace Rewired
{
    public class ControllerStatusChangedEventArgs
    {
    }
}
