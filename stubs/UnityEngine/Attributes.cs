// Stand-in for the Unity engine's inspector attributes: plain markers, no engine. The host's
// scene builder and Object.Instantiate read SerializeField to know which private fields the scene
// sets and clones copy.
using System;

namespace UnityEngine
{
    /// <summary>Marks a private field as part of the scene's saved state.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>Keeps a public field out of the inspector; no effect here.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
