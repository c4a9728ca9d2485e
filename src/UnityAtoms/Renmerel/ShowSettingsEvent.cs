using UnityEngine;
using UnityAtoms;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// None generic ShowSettings Event of type `ShowSettings`. Inherits from `AtomEvent&lt;ShowSettings&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-cherry")]
    [CreateAssetMenu(menuName = "Unity Atoms/Events/ShowSettings", fileName = "ShowSettingsEvent")]
    public sealed class ShowSettingsEvent : AtomEvent<ShowSettings>
    {
    }
}
