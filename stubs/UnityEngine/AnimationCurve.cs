// Stand-in for the engine's AnimationCurve, Keyframe and WrapMode (UnityEngine); no engine here.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only Default and Loop exist here, with Unity's numbers; Unity also has Once, PingPong and
    /// ClampForever.
    /// </summary>
    public enum WrapMode
    {
        Loop = 2,
        Default = 0
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = value == null
                    ? new List<Keyframe>()
                    : value.OrderBy(k => k.time).ToList();
            }
        }

        public WrapMode preWrapMode { get; set; } = WrapMode.Default;

        public WrapMode postWrapMode { get; set; } = WrapMode.Default;

        public int AddKey(float time, float value)
        {
            for (int i = 0; i < m_Keys.Count; i++)
            {
                if (m_Keys[i].time == time)
                {
                    return -1;
                }
            }
            return Insert(new Keyframe(time, value));
        }

        /// <summary>
        /// When another key already has key.time, Unity keeps the old key's time instead, but this
        /// stub inserts the key at its own time, so two keys can share a time.
        /// </summary>
        public int MoveKey(int index, Keyframe key)
        {
            m_Keys.RemoveAt(index);
            return Insert(key);
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, slope, slope),
                new Keyframe(timeEnd, valueEnd, slope, slope));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, 0f),
                new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        // Inserts after any keys with a time not later than the key's; returns the index.
        private int Insert(Keyframe key)
        {
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].time <= key.time)
            {
                index++;
            }
            m_Keys.Insert(index, key);
            return index;
        }
    }
}
