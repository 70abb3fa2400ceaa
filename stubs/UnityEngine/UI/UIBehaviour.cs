// Stand-in for the Unity engine's UIBehaviour (UnityEngine.EventSystems), the base of the UI
// components: plain replacement, no engine.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
