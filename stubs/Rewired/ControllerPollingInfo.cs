// Stand-in for the Rewired polling result (Rewired input library).
namespace Rewired
{
    public struct ControllerPollingInfo
    {
        public bool success { get; private set; }

        public string elementIdentifierName { get; private set; }

        internal ControllerPollingInfo(bool success, string elementIdentifierName)
        {
            this.success = success;
            this.elementIdentifierName = elementIdentifierName;
        }
    }
}
