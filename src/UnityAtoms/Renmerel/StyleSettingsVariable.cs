/*
 * Defines a ScriptableObject variable that holds StyleSettings, with its own equality test for
 * values.
 */
using UnityEngine;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// Variable of type `StyleSettings`. Inherits from `AtomVariable&lt;StyleSettings, StyleSettingsEvent, StyleSettingsStyleSettingsEvent&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-lush")]
    [CreateAssetMenu(menuName = "Unity Atoms/Variables/StyleSettings", fileName = "StyleSettingsVariable")]
    public sealed class StyleSettingsVariable : AtomVariable<
        StyleSettings,
        StyleSettingsEvent,
        StyleSettingsStyleSettingsEvent>
    {
        protected override bool AreEqual(StyleSettings first, StyleSettings second)
        {
            // Two nulls count as equal and exactly one null as unequal; otherwise the == operator
            // of StyleSettings decides.
            return
                (first == null && second == null) ||
                (first != null && second != null && first == second);
        }
    }
}
