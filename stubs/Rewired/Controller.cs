// Stand-in for the Rewired controller (Rewired input library): only its type; no device behind it.
namespace Rewired
{
    public class Controller
    {
        public ControllerType type { get; private set; }

        internal Controller(ControllerType type)
        {
            this.type = type;
        }
    }
}
