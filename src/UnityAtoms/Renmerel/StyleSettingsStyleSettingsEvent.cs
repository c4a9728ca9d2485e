using UnityEngine;
using UnityAtoms;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// Two parameter Event of type StyleSettingsStyleSettingsEvent. Inherits from `AtomEvent&lt;StyleSettings,StyleSettings&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-cherry")]
    [CreateAssetMenu(menuName = "Unity Atoms/Events/StyleSettings x 2", fileName = "StyleSettingsStyleSettingsEvent")]
    public sealed class StyleSettingsStyleSettingsEvent : AtomEvent<StyleSettings, StyleSettings>
    {
    }
}
