using UnityEngine;
using UnityEngine.Events;
using UnityAtoms;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// ShowSettings Listener of type `ShowSettings`. Inherits from `AtomListener&lt;ShowSettings, ShowSettingsEvent&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-orange")]
    [AddComponentMenu("Unity Atoms/Listeners/ShowSettings")]
    public sealed class ShowSettingsListener : AtomListener<
        ShowSettings,
        ShowSettingsAction,
        ShowSettingsEvent,
        ShowSettingsUnityEvent>
    {
    }
}
