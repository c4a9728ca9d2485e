using UnityEngine;
using UnityAtoms;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// None generic Logo Event of type `Logo`. Inherits from `AtomEvent&lt;Logo&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-cherry")]
    [CreateAssetMenu(menuName = "Unity Atoms/Events/Logo", fileName = "LogoEvent")]
    public sealed class LogoEvent : AtomEvent<Logo>
    {
    }
}
