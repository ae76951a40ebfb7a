/*
 * Blends two gradients by t into a new one, placing keys at the union of both gradients' key times
 * and sampling each gradient there. The public wrappers choose which key times are gathered: color
 * and alpha, color only, or alpha only.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Util
{
    public static class ColorGradientUtils
    {
        public static Gradient Lerp(Gradient a, Gradient b, float t)
        {
            return Lerp(a, b, t, false, false);
        }
        public static Gradient LerpNoAlpha(Gradient a, Gradient b, float t)
        {
            return Lerp(a, b, t, true, false);
        }
        public static Gradient LerpNoColor(Gradient a, Gradient b, float t)
        {
            return Lerp(a, b, t, false, true);
        }

        private static Gradient Lerp(Gradient a, Gradient b, float t, bool noAlpha, bool noColor)
        {
            // Times are compared exactly, so nearly equal times become separate keys, and they
            // stay in the order found. Example: a with keys at 0 and 1 and b with keys at 0, 0.5
            // and 1 yields 0, 1, 0.5.
            List<float> keysFound = new List<float>();

            if (!noColor)
            {
                for (int i = 0; i < a.colorKeys.Length; i++)
                {
                    float keyTime = a.colorKeys[i].time;
                    if (!keysFound.Contains(keyTime))
                        keysFound.Add(keyTime);
                }
                for (int i = 0; i < b.colorKeys.Length; i++)
                {
                    float keyTime = b.colorKeys[i].time;
                    if (!keysFound.Contains(keyTime))
                        keysFound.Add(keyTime);
                }
            }

            if (!noAlpha)
            {
                for (int i = 0; i < a.alphaKeys.Length; i++)
                {
                    float keyTime = a.alphaKeys[i].time;
                    if (!keysFound.Contains(keyTime))
                        keysFound.Add(keyTime);
                }
                for (int i = 0; i < b.alphaKeys.Length; i++)
                {
                    float keyTime = b.alphaKeys[i].time;
                    if (!keysFound.Contains(keyTime))
                        keysFound.Add(keyTime);
                }
            }

            GradientColorKey[] colorKeys = new GradientColorKey[keysFound.Count];
            GradientAlphaKey[] alphaKeys = new GradientAlphaKey[keysFound.Count];

            for (int i = 0; i < keysFound.Count; i++)
            {
                float key = keysFound[i];
                // Color and alpha are both blended at every gathered time, so the flags only
                // decide where keys go, not which channels are mixed. At t = 0.5, each key sits
                // midway between the two gradients' values at that time.
                Color col = Color.Lerp(a.Evaluate(key), b.Evaluate(key), t);
                colorKeys[i] = new GradientColorKey(col, key);
                alphaKeys[i] = new GradientAlphaKey(col.a, key);
            }

            Gradient g = new Gradient();
            g.SetKeys(colorKeys, alphaKeys);
            return g;
        }
    }
}
