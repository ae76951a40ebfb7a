// Stand-in for the FMOD for Unity bus lookup error (FMOD middleware): thrown by GetBus before the master bank is loaded.
using System;

namespace FMODUnity
{
    public class BusNotFoundException : Exception
    {
        public BusNotFoundException(string path)
            : base("FMOD bus not found: " + path)
        {
        }
    }
}
