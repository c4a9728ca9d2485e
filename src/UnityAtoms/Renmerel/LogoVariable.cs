using UnityEngine;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// Equatable Variable of type `Logo`. Inherits from `EquatableAtomVariable&lt;Logo, LogoEvent, LogoLogoEvent&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-lush")]
    [CreateAssetMenu(menuName = "Unity Atoms/Variables/Logo", fileName = "LogoVariable")]
    public sealed class LogoVariable : EquatableAtomVariable<
        Logo,
        LogoEvent,
        LogoLogoEvent>
    {
    }
}
