// Stand-in for Unity Atoms: events, variables that raise Changed only on a real change, and
// listeners that register while enabled.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityAtoms
{
    [AttributeUsage(AttributeTargets.Class)]
    public class EditorIcon : Attribute
    {
        /// <summary>
        /// The icon argument is dropped here, whereas Unity Atoms keeps it for the editor.
        /// </summary>
        public EditorIcon(string icon) { }
    }

    public abstract class AtomAction<T> : ScriptableObject { }

    public class AtomEvent<T> : ScriptableObject
    {
        readonly List<Action<T>> handlers = new List<Action<T>>();

        public void Raise(T item) { foreach (var handler in handlers.ToArray()) handler(item); }
        public void Register(Action<T> handler) => handlers.Add(handler);
        public void Unregister(Action<T> handler) => handlers.Remove(handler);
    }

    /// <summary>
    /// This type has no members here, so pair events cannot be raised or registered on, unlike in
    /// Unity Atoms.
    /// </summary>
    public class AtomEvent<T1, T2> : ScriptableObject { }

    public struct Void { }

    public sealed class VoidEvent : AtomEvent<Void>
    {
        public void Raise() => Raise(new Void());
    }

    public abstract class AtomVariable<T, E1, E2> : ScriptableObject where E1 : AtomEvent<T> where E2 : AtomEvent<T, T>
    {
        T value;

        /// <summary>Raised with the new value.</summary>
        public E1 Changed;

        public T Value
        {
            get => value;
            set
            {
                if (AreEqual(this.value, value)) return;
                this.value = value;
                // The stub raises without checking Changed, whereas Unity Atoms raises only when a
                // Changed event is assigned.
                Changed.Raise(value);
            }
        }

        void OnEnable() => Changed ??= CreateInstance<E1>();

        protected abstract bool AreEqual(T first, T second);
    }

    public abstract class EquatableAtomVariable<T, E1, E2> : AtomVariable<T, E1, E2>
        where T : IEquatable<T> where E1 : AtomEvent<T> where E2 : AtomEvent<T, T>
    {
        protected override bool AreEqual(T first, T second) => first == null ? second == null : first.Equals(second);
    }

    public sealed class BoolEvent : AtomEvent<bool> { }
    public sealed class BoolBoolEvent : AtomEvent<bool, bool> { }
    public sealed class BoolVariable : EquatableAtomVariable<bool, BoolEvent, BoolBoolEvent> { }
    public sealed class IntEvent : AtomEvent<int> { }
    public sealed class IntIntEvent : AtomEvent<int, int> { }
    public sealed class IntVariable : EquatableAtomVariable<int, IntEvent, IntIntEvent> { }
    public sealed class Vector2Event : AtomEvent<Vector2> { }
    public sealed class Vector2Vector2Event : AtomEvent<Vector2, Vector2> { }
    public sealed class Vector2Variable : EquatableAtomVariable<Vector2, Vector2Event, Vector2Vector2Event> { }

    /// <summary>Registers on its event while enabled; a raise runs the UnityEvent response.</summary>
    public abstract class AtomListener<T, A, E, UER> : MonoBehaviour
        where A : AtomAction<T> where E : AtomEvent<T> where UER : UnityEvent<T>, new()
    {
        public E Event;
        public UER Response = new UER();

        void OnEnable() => Event?.Register(OnEventRaised);
        void OnDisable() => Event?.Unregister(OnEventRaised);

        public void OnEventRaised(T item) => Response.Invoke(item);
    }
}
