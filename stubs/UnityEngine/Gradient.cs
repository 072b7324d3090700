// Stand-in for UnityEngine.Gradient and its keys (Unity engine): colour ramp blended linearly between keys.
namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        /// <summary>
        /// Always blends linearly between neighbouring keys; Unity's Gradient also has a fixed mode
        /// that holds each key's colour, which this stub cannot select.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color c = colorKeys[0].color;
            for (int i = 1; i < colorKeys.Length && time > colorKeys[i - 1].time; i++)
                c = Color.Lerp(colorKeys[i - 1].color, colorKeys[i].color, (time - colorKeys[i - 1].time) / (colorKeys[i].time - colorKeys[i - 1].time));
            float a = alphaKeys[0].alpha;
            for (int i = 1; i < alphaKeys.Length && time > alphaKeys[i - 1].time; i++)
                a = Mathf.Lerp(alphaKeys[i - 1].alpha, alphaKeys[i].alpha, (time - alphaKeys[i - 1].time) / (alphaKeys[i].time - alphaKeys[i - 1].time));
            c.a = a;
            return c;
        }
    }
}
