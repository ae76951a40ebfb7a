// Stand-in for the Rewired connection event arguments (Rewired input library).
namespace Rewired
{
    public class ControllerStatusChangedEventArgs
    {
        public ControllerType controllerType { get; private set; }

        public int controllerId { get; private set; }

        public string name { get; private set; }

        public ControllerStatusChangedEventArgs(ControllerType controllerType, int controllerId, string name)
        {
            this.controllerType = controllerType;
            this.controllerId = controllerId;
            this.name = name;
        }
    }
}
