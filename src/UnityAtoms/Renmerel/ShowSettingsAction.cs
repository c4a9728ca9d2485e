using UnityEngine;
using UnityAtoms;
using System;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// Action of type `ShowSettings`. Inherits from `AtomAction&lt;ShowSettings&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-purple")]
    public abstract class ShowSettingsAction : AtomAction<ShowSettings>
    {
    }
}
