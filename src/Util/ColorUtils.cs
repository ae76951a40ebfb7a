/*
 * Both public methods end in Color.Lerp, which blends all four channels with t clamped to 0 to 1.
 */
using UnityEngine;

namespace Util
{
    public static class ColorUtils
    {
        public static Color Lerp(Color a, Color b, float t)
        {
            return LerpColor(a, b, t, false, false);
        }
        public static Color LerpAlpha(Color a, Color b, float t)
        {
            return LerpColor(a, b, t, true, false);
        }

        private static Color LerpColor(Color a, Color b, float t, bool noAlpha, bool noColor)
        {
            if (noAlpha) { }
            if (noColor) { }
            return Color.Lerp(a, b, t);
        }
    }
}
