// Stand-in for the engine's Gradient and its keys (UnityEngine); no engine here.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public class Gradient
    {
        private GradientColorKey[] colorKeyList = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] alphaKeyList = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])colorKeyList.Clone(); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])alphaKeyList.Clone(); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            colorKeyList = colorKeys.OrderBy(k => k.time).ToArray();
            alphaKeyList = alphaKeys.OrderBy(k => k.time).ToArray();
        }

        /// <summary>
        /// The colour from the colour keys and the alpha from the alpha keys, each clamped at the ends.
        /// </summary>
        public Color Evaluate(float time)
        {
            return new Color(
                Blend(colorKeyList, k => k.time, k => k.color.r, time),
                Blend(colorKeyList, k => k.time, k => k.color.g, time),
                Blend(colorKeyList, k => k.time, k => k.color.b, time),
                Blend(alphaKeyList, k => k.time, k => k.alpha, time));
        }

        private static float Blend<T>(T[] keys, Func<T, float> keyTime, Func<T, float> value, float time)
        {
            int i = 0;
            while (i < keys.Length && keyTime(keys[i]) < time)
            {
                i++;
            }
            if (i == 0 || i == keys.Length)
            {
                return value(keys[i == 0 ? 0 : i - 1]);
            }
            float t0 = keyTime(keys[i - 1]);
            return Mathf.Lerp(value(keys[i - 1]), value(keys[i]), (time - t0) / (keyTime(keys[i]) - t0));
        }
    }
}
