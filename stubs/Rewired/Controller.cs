// Stand-in for the Rewired controller (Rewired input library): only its type, name and id; no device behind it.
namespace Rewired
{
    public class Controller
    {
        public ControllerType type { get; private set; }

        public string name { get; private set; }

        public int id { get; private set; }

        public Controller(ControllerType type, string name, int id)
        {
            this.type = type;
            this.name = name;
            this.id = id;
        }
    }
}
