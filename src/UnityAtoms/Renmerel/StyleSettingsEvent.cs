using UnityEngine;
using UnityAtoms;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// None generic StyleSettings Event of type `StyleSettings`. Inherits from `AtomEvent&lt;StyleSettings&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-cherry")]
    [CreateAssetMenu(menuName = "Unity Atoms/Events/StyleSettings", fileName = "StyleSettingsEvent")]
    public sealed class StyleSettingsEvent : AtomEvent<StyleSettings>
    {
    }
}
