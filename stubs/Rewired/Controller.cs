// Stand-in for the Rewired controller (Rewired input library): only its type and name; no device behind it.
namespace Rewired
{
    public class Controller
    {
        public ControllerType type { get; private set; }

        public string name { get; private set; }

        internal Controller(ControllerType type, string name)
        {
            this.type = type;
            this.name = name;
        }
    }
}
