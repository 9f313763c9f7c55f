// Stand-in of the game engine (UnityEngine): Color, Color32 and Gradient.
namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color red => new Color(1, 0, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color white => new Color(1, 1, 1);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color Lerp(Color x, Color y, float t)
        {
            t = t < 0 ? 0 : t > 1 ? 1 : t;
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
        public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
        /// <summary>
        /// Colors are compared exactly here, while Unity's == also counts colors as equal when they
        /// differ by a tiny amount.
        /// </summary>
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object o) => o is Color c && c == this;
        public override int GetHashCode() => (r, g, b, a).GetHashCode();
        public override string ToString() => string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        static byte B(float f) => (byte)System.Math.Round((f < 0 ? 0 : f > 1 ? 1 : f) * 255f);
        public static implicit operator Color32(Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public override string ToString() => string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a);
    }

    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha; public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        /// <summary>
        /// These keys are plain shared arrays here, so changing an element changes the gradient,
        /// while Unity's key getters return copies.
        /// </summary>
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public Color Evaluate(float t)
        {
            Color c = Color.white; float al = 1;
            for (int i = 0; i < colorKeys.Length; i++)
            {
                var k = colorKeys[i];
                if (i == 0 || t >= k.time) c = k.color;
                if (t >= k.time && i + 1 < colorKeys.Length && t < colorKeys[i + 1].time)
                { var n = colorKeys[i + 1]; c = Color.Lerp(k.color, n.color, (t - k.time) / (n.time - k.time)); break; }
            }
            for (int i = 0; i < alphaKeys.Length; i++)
            {
                var k = alphaKeys[i];
                if (i == 0 || t >= k.time) al = k.alpha;
                if (t >= k.time && i + 1 < alphaKeys.Length && t < alphaKeys[i + 1].time)
                { var n = alphaKeys[i + 1]; al = k.alpha + (n.alpha - k.alpha) * (t - k.time) / (n.time - k.time); break; }
            }
            c.a = al;
            return c;
        }
    }
}
