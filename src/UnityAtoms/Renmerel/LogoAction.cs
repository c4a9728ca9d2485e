using UnityEngine;
using UnityAtoms;
using System;

namespace UnityAtoms.Renmerel
{
    /// <summary>
    /// Action of type `Logo`. Inherits from `AtomAction&lt;Logo&gt;`.
    /// </summary>
    [EditorIcon("atom-icon-purple")]
    public abstract class LogoAction : AtomAction<Logo>
    {
    }
}
