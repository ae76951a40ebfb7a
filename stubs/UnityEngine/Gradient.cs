// Stand-in for the engine's Gradient and its keys (UnityEngine); no engine here.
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
        private GradientColorKey[] m_ColorKeys;
        private GradientAlphaKey[] m_AlphaKeys;

        public Gradient()
        {
            m_ColorKeys = new GradientColorKey[]
            {
                new GradientColorKey(Color.white, 0f),
                new GradientColorKey(Color.white, 1f)
            };
            m_AlphaKeys = new GradientAlphaKey[]
            {
                new GradientAlphaKey(1f, 0f),
                new GradientAlphaKey(1f, 1f)
            };
        }

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set { m_ColorKeys = SortedColorKeys(value); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set { m_AlphaKeys = SortedAlphaKeys(value); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            m_ColorKeys = SortedColorKeys(colorKeys);
            m_AlphaKeys = SortedAlphaKeys(alphaKeys);
        }

        public Color Evaluate(float time)
        {
            Color rgb = Color.white;
            int count = m_ColorKeys.Length;
            if (count > 0)
            {
                int i = 0;
                while (i < count && m_ColorKeys[i].time < time)
                {
                    i++;
                }
                if (i == 0)
                {
                    rgb = m_ColorKeys[0].color;
                }
                else if (i == count)
                {
                    rgb = m_ColorKeys[count - 1].color;
                }
                else
                {
                    GradientColorKey k0 = m_ColorKeys[i - 1];
                    GradientColorKey k1 = m_ColorKeys[i];
                    rgb = Color.Lerp(k0.color, k1.color, Fraction(k0.time, k1.time, time));
                }
            }

            float alpha = 1f;
            count = m_AlphaKeys.Length;
            if (count > 0)
            {
                int i = 0;
                while (i < count && m_AlphaKeys[i].time < time)
                {
                    i++;
                }
                if (i == 0)
                {
                    alpha = m_AlphaKeys[0].alpha;
                }
                else if (i == count)
                {
                    alpha = m_AlphaKeys[count - 1].alpha;
                }
                else
                {
                    GradientAlphaKey k0 = m_AlphaKeys[i - 1];
                    GradientAlphaKey k1 = m_AlphaKeys[i];
                    alpha = Mathf.Lerp(k0.alpha, k1.alpha, Fraction(k0.time, k1.time, time));
                }
            }

            return new Color(rgb.r, rgb.g, rgb.b, alpha);
        }

        private static float Fraction(float t0, float t1, float time)
        {
            if (t1 <= t0)
            {
                return 1f;
            }
            return (time - t0) / (t1 - t0);
        }

        private static GradientColorKey[] SortedColorKeys(GradientColorKey[] keys)
        {
            if (keys == null)
            {
                return new GradientColorKey[0];
            }
            return keys.OrderBy(k => k.time).ToArray();
        }

        private static GradientAlphaKey[] SortedAlphaKeys(GradientAlphaKey[] keys)
        {
            if (keys == null)
            {
                return new GradientAlphaKey[0];
            }
            return keys.OrderBy(k => k.time).ToArray();
        }
    }
}
