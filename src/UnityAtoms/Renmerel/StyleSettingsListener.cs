using UnityEngine;
using UnityEngine.Events;
using UnityAtoms;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// StyleSettings Listener of type `StyleSettings`. Inherits from `AtomListener&lt;StyleSettings, StyleSettingsEvent&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-orange")]
    [AddComponentMenu("Unity Atoms/Listeners/StyleSettings")]
    public sealed class StyleSettingsListener : AtomListener<
        StyleSettings,
        StyleSettingsAction,
        StyleSettingsEvent,
        StyleSettingsUnityEvent>
    {
    }
}
