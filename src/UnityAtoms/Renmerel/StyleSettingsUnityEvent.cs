using UnityEngine.Events;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// None generic Event Unity Event of type `StyleSettings`. Inherits from `UnityEvent&lt;StyleSettings&gt;`.
    /// </summary>
    [System.Serializable]
    public sealed class StyleSettingsUnityEvent : UnityEvent<StyleSettings> { }
}
