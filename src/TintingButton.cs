/*
 * A Button that tints every Graphic beneath it, inactive ones included, using the button's colour
 * block for each selection state. The graphics are gathered once on first use, so children added
 * later are only tinted after ReGraphic is called. Only the colour-tint transition is handled. Any
 * other transition throws when the state changes while the object is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TintingButton : Button
{
    private Graphic[] m_graphics;
    protected Graphic[] Graphics
    {
        get
        {
            if (m_graphics == null)
                m_graphics = GetComponentsInChildren<Graphic>(true);
            return m_graphics;
        }
    }
    public void ReGraphic()
    {
        m_graphics = GetComponentsInChildren<Graphic>(true);
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        Color targetColor;
        switch (state)
        {
            case SelectionState.Normal:
                targetColor = colors.normalColor;
                break;
            case SelectionState.Highlighted:
                targetColor = colors.highlightedColor;
                break;
            case SelectionState.Pressed:
                targetColor = colors.pressedColor;
                break;
            case SelectionState.Disabled:
                targetColor = colors.disabledColor;
                break;
            default:
                // Selection states other than these four fall back to black.
                targetColor = Color.black;
                break;
        }

        if (gameObject.activeInHierarchy)
        {
            switch (transition)
            {
                case Transition.ColorTint:
                    ColorTween(targetColor * colors.colorMultiplier, instant);
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }
    }

    private void ColorTween(Color targetColor, bool instant)
    {
        // With no target graphic assigned, nothing is tinted, not even the children.
        if (targetGraphic == null)
            return;

        foreach (var graphic in Graphics)
        {
            graphic.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
        }
    }
}
