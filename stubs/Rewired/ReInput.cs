// Stand-in for the Rewired entry point (Rewired input library): no devices are read; a host or test drives input
// with ConnectJoystick, DisconnectJoystick, PressKey and UseController.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public class PlayerHelper
        {
            // Player 0 always exists; other players are made on first request. Negative ids give null.
            public Player GetPlayer(int playerId)
            {
                if (playerId < 0)
                {
                    return null;
                }
                Player player;
                if (!playersById.TryGetValue(playerId, out player))
                {
                    player = new Player();
                    playersById[playerId] = player;
                }
                return player;
            }
        }

        public class ControllerHelper
        {
            public Keyboard Keyboard
            {
                get { return keyboard; }
            }
        }

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent = null;

        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent = null;

        private static Dictionary<int, Player> playersById = new Dictionary<int, Player>();

        private static Keyboard keyboard = new Keyboard();

        private static List<Joystick> joysticks = new List<Joystick>();

        private static PlayerHelper playerHelper = new PlayerHelper();

        private static ControllerHelper controllerHelper = new ControllerHelper();

        public static PlayerHelper players
        {
            get { return playerHelper; }
        }

        public static ControllerHelper controllers
        {
            get { return controllerHelper; }
        }

        internal static List<Joystick> ConnectedJoysticks
        {
            get { return joysticks; }
        }

        // Stand-in only: plugs in a joystick, makes it player 0's last active controller and raises ControllerConnectedEvent.
        public static Joystick ConnectJoystick()
        {
            Joystick joystick = new Joystick();
            joysticks.Add(joystick);
            UseController(joystick);

            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs());
            return joystick;
        }

        // Stand-in only: unplugs a connected joystick and raises ControllerDisconnectedEvent; ignored for one not connected.
        public static void DisconnectJoystick(Joystick joystick)
        {
            if (joystick == null || !joysticks.Remove(joystick))
            {
                return;
            }
            foreach (Player player in playersById.Values)
            {
                if (player.controllers.lastActive == joystick)
                {
                    player.controllers.lastActive = null;
                }
            }

            ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs());
        }

        // Stand-in only: the keyboard becomes player 0's last active controller and the key waits for the next poll.
        public static void PressKey(string keyName)
        {
            keyboard.Press(keyName);
            UseController(keyboard);
        }

        // Stand-in only: input from this controller, which becomes player 0's last active controller.
        public static void UseController(Controller controller)
        {
            players.GetPlayer(0).controllers.lastActive = controller;
        }
    }
}
