// Stand-in for the Unity engine's UI ColorBlock (UnityEngine.UI), the tints of a Selectable's
// states: plain replacement, no engine.
namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor { get; private set; }
        public Color highlightedColor { get; private set; }
        public Color pressedColor { get; private set; }
        public Color disabledColor { get; private set; }
        public float colorMultiplier { get; private set; }
        public float fadeDuration { get; private set; }

        /// <summary>The stand-in's own choice: white, but a half-transparent grey when disabled; no fade.</summary>
        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white,
                    highlightedColor = Color.white,
                    pressedColor = Color.white,
                    disabledColor = new Color(0.5f, 0.5f, 0.5f, 0.5f),
                    colorMultiplier = 1f,
                    fadeDuration = 0f
                };
            }
        }
    }
}
