using UnityEngine;
using UnityAtoms;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// Two parameter Event of type LogoLogoEvent. Inherits from `AtomEvent&lt;Logo,Logo&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-cherry")]
    [CreateAssetMenu(menuName = "Unity Atoms/Events/Logo x 2", fileName = "LogoLogoEvent")]
    public sealed class LogoLogoEvent : AtomEvent<Logo, Logo>
    {
    }
}
