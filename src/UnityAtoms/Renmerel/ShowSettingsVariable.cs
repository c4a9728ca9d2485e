/*
 * Defines a ScriptableObject variable that holds ShowSettings, with its own equality test.
 */
using UnityEngine;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// Variable of type `ShowSettings`. Inherits from `AtomVariable&lt;ShowSettings, ShowSettingsEvent, ShowSettingsShowSettingsEvent&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-lush")]
    [CreateAssetMenu(menuName = "Unity Atoms/Variables/ShowSettings", fileName = "ShowSettingsVariable")]
    public sealed class ShowSettingsVariable : AtomVariable<
        ShowSettings,
        ShowSettingsEvent,
        ShowSettingsShowSettingsEvent>
    {
        protected override bool AreEqual(ShowSettings first, ShowSettings second)
        {
            // Two nulls are equal and a single null is unequal; otherwise the result is whatever
            // the == operator of ShowSettings returns.
            return
                (first == null && second == null) ||
                (first != null && second != null && first == second);
        }
    }
}
