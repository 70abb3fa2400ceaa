// Stand-in for the Unity engine's UI Selectable (UnityEngine.UI), the base of buttons and toggles:
// plain replacement, no pointer events. Its state is Normal or Disabled (from interactable), and
// with a ColorTint transition its target graphic takes that state's colour.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public enum Transition
        {
            None,
            ColorTint
        }

        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Selected,
            Disabled
        }

        private bool m_Interactable = true;

        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        public Transition transition { get; set; } = Transition.ColorTint;

        public Graphic targetGraphic { get; set; }

        /// <summary>Setting it shows the new state at once.</summary>
        public bool interactable
        {
            get
            {
                return m_Interactable;
            }
            set
            {
                m_Interactable = value;
                DoStateTransition(CurrentState(), false);
            }
        }

        protected virtual void OnEnable()
        {
            DoStateTransition(CurrentState(), true);
        }

        private SelectionState CurrentState()
        {
            return m_Interactable ? SelectionState.Normal : SelectionState.Disabled;
        }

        /// <summary>Tints targetGraphic with the state's colour; nothing while the object is inactive.</summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (!gameObject.activeInHierarchy || transition != Transition.ColorTint || targetGraphic == null)
            {
                return;
            }

            Color tint;
            switch (state)
            {
                case SelectionState.Highlighted:
                    tint = colors.highlightedColor;
                    break;
                case SelectionState.Pressed:
                    tint = colors.pressedColor;
                    break;
                case SelectionState.Disabled:
                    tint = colors.disabledColor;
                    break;
                default:
                    tint = colors.normalColor;
                    break;
            }
            targetGraphic.CrossFadeColor(tint * colors.colorMultiplier, instant ? 0f : colors.fadeDuration, true, true);
        }
    }
}
