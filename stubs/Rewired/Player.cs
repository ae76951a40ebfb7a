// Stand-in for the Rewired player (Rewired input library): every player sees the one keyboard and every connected joystick.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public class Player
    {
        public class ControllerHelper
        {
            internal Controller lastActive;

            public MapHelper maps { get; } = new MapHelper();

            public bool hasKeyboard
            {
                get { return true; }
            }

            public Keyboard Keyboard
            {
                get { return ReInput.controllers.Keyboard; }
            }

            public int joystickCount
            {
                get { return ReInput.ConnectedJoysticks.Count; }
            }

            // Null until some input.
            public Controller GetLastActiveController()
            {
                return lastActive;
            }

            // The index-th connected controller of type T (keyboard first, then joysticks by connection), or null.
            public T GetController<T>(int index) where T : Controller
            {
                List<Controller> all = new List<Controller> { ReInput.controllers.Keyboard };
                all.AddRange(ReInput.ConnectedJoysticks);
                return all.OfType<T>().ElementAtOrDefault(index);
            }
        }

        public class MapHelper
        {
            private HashSet<string> enabledCategories = new HashSet<string>();

            public void SetMapsEnabled(bool state, string categoryName)
            {
                if (state)
                {
                    enabledCategories.Add(categoryName);
                }
                else
                {
                    enabledCategories.Remove(categoryName);
                }
            }

            // Stand-in only: false until SetMapsEnabled(true, categoryName).
            public bool IsEnabled(string categoryName)
            {
                return enabledCategories.Contains(categoryName);
            }
        }

        public ControllerHelper controllers { get; private set; }

        public bool isPlaying { get; set; }

        internal Player()
        {
            controllers = new ControllerHelper();
            isPlaying = true;
        }

        public void StopVibration()
        {
        }
    }
}
