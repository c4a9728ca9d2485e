using UnityEngine.Events;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// None generic Event Unity Event of type `ShowSettings`. Inherits from `UnityEvent&lt;ShowSettings&gt;`.
    /// </summary>
    [System.Serializable]
    public sealed class ShowSettingsUnityEvent : UnityEvent<ShowSettings> { }
}
