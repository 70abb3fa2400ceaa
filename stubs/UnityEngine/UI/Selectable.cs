// Stand-in for the Unity engine's UI Selectable (UnityEngine.UI), the base of buttons and toggles:
// plain replacement, no pointer events. Its state is Normal or Disabled (from interactable), and
// its target graphic takes that state's colour.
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

        /// <summary>The states a subclass tints for; the stand-in itself uses Normal and Disabled.</summary>
        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Disabled
        }

        private bool _interactable = true;

        public ColorBlock colors { get; } = ColorBlock.defaultColorBlock;

        public Transition transition { get; } = Transition.ColorTint;

        public Graphic targetGraphic { get; set; }

        /// <summary>Setting it shows the new state at once.</summary>
        public bool interactable
        {
            get
            {
                return _interactable;
            }
            set
            {
                _interactable = value;
                DoStateTransition(State(), true);
            }
        }

        protected virtual void OnEnable()
        {
            DoStateTransition(State(), true);
        }

        private SelectionState State()
        {
            return _interactable ? SelectionState.Normal : SelectionState.Disabled;
        }

        /// <summary>Gives targetGraphic the state's colour while the object is live.</summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (gameObject.activeInHierarchy && targetGraphic != null)
            {
                targetGraphic.color = state == SelectionState.Disabled ? colors.disabledColor : colors.normalColor;
            }
        }
    }
}
