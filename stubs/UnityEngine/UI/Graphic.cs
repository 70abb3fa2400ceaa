// Stand-in for the Unity engine's UI Graphic, Text and Image (UnityEngine.UI): plain replacement,
// no rendering; a graphic keeps its colour, a text its string.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        /// <summary>
        /// Sets the colour at once (nothing is drawn, so there is no fade to see); without useAlpha
        /// the current alpha stays.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, color.a);
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
    }
}
