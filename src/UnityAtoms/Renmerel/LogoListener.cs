using UnityEngine;
using UnityEngine.Events;
using UnityAtoms;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// Logo Listener of type `Logo`. Inherits from `AtomListener&lt;Logo, LogoEvent&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-orange")]
    [AddComponentMenu("Unity Atoms/Listeners/Logo")]
    public sealed class LogoListener : AtomListener<
        Logo,
        LogoAction,
        LogoEvent,
        LogoUnityEvent>
    {
    }
}
