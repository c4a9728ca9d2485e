using UnityEngine;
using UnityAtoms;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// Two parameter Event of type ShowSettingsShowSettingsEvent. Inherits from `AtomEvent&lt;ShowSettings,ShowSettings&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-cherry")]
    [CreateAssetMenu(menuName = "Unity Atoms/Events/ShowSettings x 2", fileName = "ShowSettingsShowSettingsEvent")]
    public sealed class ShowSettingsShowSettingsEvent : AtomEvent<ShowSettings, ShowSettings>
    {
    }
}
