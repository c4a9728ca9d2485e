using UnityEngine.Events;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// None generic Event Unity Event of type `Logo`. Inherits from `UnityEvent&lt;Logo&gt;`.
    /// </summary>
    [System.Serializable]
    public sealed class LogoUnityEvent : UnityEvent<Logo> { }
}
