// Stand-in for the FMOD for Unity runtime manager (FMOD middleware): banks are only names, events only recorded.
using System.Collections.Generic;
using FMOD.Studio;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        private const string MasterBankName = "Master";

        private static HashSet<string> loadedBanks = new HashSet<string>();

        // Every event path given to PlayOneShot, in call order.
        public static List<string> PlayedEvents = new List<string>();

        public static void LoadBank(string bankName, bool loadSamples = false)
        {
            loadedBanks.Add(bankName);
        }

        public static void UnloadBank(string bankName)
        {
            loadedBanks.Remove(bankName);
        }

        public static bool HasBankLoaded(string bankName)
        {
            return loadedBanks.Contains(bankName);
        }

        public static Bus GetBus(string path)
        {
            if (!loadedBanks.Contains(MasterBankName))
            {
                throw new BusNotFoundException(path);
            }
            return new Bus(path);
        }

        public static void PlayOneShot(string eventPath)
        {
            PlayedEvents.Add(eventPath);
        }
    }
}
