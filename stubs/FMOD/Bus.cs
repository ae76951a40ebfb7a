// Stand-in for the FMOD Studio bus (FMOD middleware): no sound is made; each bus only keeps its state.
using System.Collections.Generic;

namespace FMOD.Studio
{
    public struct Bus
    {
        private class State
        {
            public float volume = 1f;
            public bool paused;
            public bool muted;
        }

        // One state per path, so every Bus value for a path shares it.
        private static Dictionary<string, State> states = new Dictionary<string, State>();

        private readonly State state;

        internal Bus(string path)
        {
            if (!states.TryGetValue(path, out state))
            {
                state = new State();
                states[path] = state;
            }
        }

        public RESULT setVolume(float volume)
        {
            state.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = state.volume;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            state.paused = paused;
            return RESULT.OK;
        }

        public RESULT getPaused(out bool paused)
        {
            paused = state.paused;
            return RESULT.OK;
        }

        public RESULT setMute(bool mute)
        {
            state.muted = mute;
            return RESULT.OK;
        }

        public RESULT getMute(out bool mute)
        {
            mute = state.muted;
            return RESULT.OK;
        }
    }
}
