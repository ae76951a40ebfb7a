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

        private readonly string path;

        internal Bus(string path)
        {
            this.path = path;
        }

        public RESULT setVolume(float volume)
        {
            State state = GetState();
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.volume = volume;
            return RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            State state = GetState();
            volume = state == null ? 0f : state.volume;
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            State state = GetState();
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.paused = paused;
            return RESULT.OK;
        }

        public RESULT getPaused(out bool paused)
        {
            State state = GetState();
            paused = state != null && state.paused;
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setMute(bool mute)
        {
            State state = GetState();
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.muted = mute;
            return RESULT.OK;
        }

        public RESULT getMute(out bool mute)
        {
            State state = GetState();
            mute = state != null && state.muted;
            return state == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        // A default Bus (never returned by GetBus) has no path and so no state.
        private State GetState()
        {
            if (path == null)
            {
                return null;
            }
            State state;
            if (!states.TryGetValue(path, out state))
            {
                state = new State();
                states[path] = state;
            }
            return state;
        }
    }
}
