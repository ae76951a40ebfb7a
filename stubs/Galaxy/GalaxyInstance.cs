// Stand-in for the GOG Galaxy SDK entry point (GOG Galaxy SDK): no service is reached; the signed-in user comes
// from the GALAXY_USER_ID environment variable, read at Init; User and Stats throw before Init.
using System;
using System.Collections.Generic;

namespace Galaxy.Api
{
    public static class GalaxyInstance
    {
        public class Error : Exception
        {
            public Error(string message)
                : base(message)
            {
            }
        }

        internal static bool initialized = false;

        internal static bool signedIn = false;

        // Null when GALAXY_USER_ID was unset, empty or not a number at Init.
        internal static ulong? userId = null;

        // Unlock times (Unix seconds) by achievement name, by user id; kept across sessions.
        internal static Dictionary<ulong, Dictionary<string, uint>> achievements = new Dictionary<ulong, Dictionary<string, uint>>();

        private static List<System.Action> pending = new List<System.Action>();

        // Bumped by Shutdown so a delivery in progress stops handing out answers of the ended session.
        private static int session = 0;

        // Stand-in only: true between Init and Shutdown.
        public static bool IsInitialized
        {
            get { return initialized; }
        }

        public static void Init(InitParams initParams)
        {
            if (initialized)
            {
                throw new Error("Galaxy SDK is already initialized");
            }
            initialized = true;
            signedIn = false;

            ulong id;
            string setting = Environment.GetEnvironmentVariable("GALAXY_USER_ID");
            userId = ulong.TryParse(setting, out id) ? id : (ulong?)null;
        }

        public static void Shutdown(bool unloadModule)
        {
            initialized = false;
            signedIn = false;
            userId = null;
            pending.Clear();
            session++;
        }

        public static IUser User()
        {
            ThrowIfNotInitialized();
            return new IUser();
        }

        public static IStats Stats()
        {
            ThrowIfNotInitialized();
            return new IStats();
        }

        // The interfaces are there only between Init and Shutdown.
        private static void ThrowIfNotInitialized()
        {
            if (!initialized)
            {
                throw new Error("Galaxy SDK is not initialized");
            }
        }

        // Delivers, in order, only the answers queued before this call; answers queued meanwhile wait for the next one.
        public static void ProcessData()
        {
            int startSession = session;
            List<System.Action> batch = pending;
            pending = new List<System.Action>();

            foreach (System.Action answer in batch)
            {
                if (session != startSession)
                {
                    return;
                }
                answer();
            }
        }

        internal static void Queue(System.Action answer)
        {
            pending.Add(answer);
        }
    }
}
