using UnityEngine;
using UnityAtoms;
using System;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// Action of type `StyleSettings`. Inherits from `AtomAction&lt;StyleSettings&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-purple")]
    public abstract class StyleSettingsAction : AtomAction<StyleSettings>
    {
    }
}
