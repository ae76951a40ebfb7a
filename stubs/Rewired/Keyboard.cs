// Stand-in for the Rewired keyboard (Rewired input library): keys come from ReInput.PressKey.
namespace Rewired
{
    public class Keyboard : Controller
    {
        // First key pressed since the last poll; null when none.
        private string pendingKey;

        internal Keyboard()
            : base(ControllerType.Keyboard)
        {
        }

        public ControllerPollingInfo PollForFirstKeyDown()
        {
            if (pendingKey == null)
            {
                return new ControllerPollingInfo(false, null);
            }
            string key = pendingKey;
            pendingKey = null;
            return new ControllerPollingInfo(true, key);
        }

        internal void Press(string keyName)
        {
            if (pendingKey == null)
            {
                pendingKey = keyName;
            }
        }
    }
}
