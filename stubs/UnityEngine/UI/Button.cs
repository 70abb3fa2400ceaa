// Stand-in for the Unity engine's UI Button (UnityEngine.UI): plain replacement, no pointer
// events; the host invokes onClick for a tap.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}
