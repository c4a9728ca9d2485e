// Stand-in for UnityEngine's GameObject, Component, Behaviour, MonoBehaviour and Transform: the object
// lifecycle (Awake, OnEnable, OnDisable, OnDestroy), activation, hierarchy and SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            // Unity prints nothing when an object is shown or hidden, but this stub reports each
            // change of activeSelf through Engine.Show.
            Engine.Show(name + (value ? " shown" : " hidden"));
            if (was != activeInHierarchy) Activation(value);
        }

        /// <summary>Runs the messages of this object and its active children on a change of activeInHierarchy.</summary>
        void Activation(bool on)
        {
            foreach (var component in components.ToArray())
            {
                if (component.destroyed || activeInHierarchy != on) return;
                if (on) component.Wake();
                else if (component is Behaviour b && b.enabled && b.awake) Engine.Call(b, "OnDisable");
            }
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.active) child.gameObject.Activation(on);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) component.Wake();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy) return new T[0];
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>Calls the method on every MonoBehaviour of this object, private ones too.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
                received |= value == null ? Engine.Call(behaviour, methodName) : Engine.Call(behaviour, methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal GameObject Clone(Transform parent, string cloneName)
        {
            var clone = new GameObject(cloneName);
            clone.active = false;
            clone.transform.parent = parent;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            foreach (var component in components.Skip(1))
            {
                // Each copy here is a shallow copy of all fields, so references keep pointing at
                // the original's objects and collections. Unity instead remaps references to
                // objects inside the copied hierarchy onto their clones and gives the copy its own
                // serialized lists.
                var copy = (Component)component.Copy();
                copy.gameObject = clone;
                copy.awake = copy.started = false;
                clone.components.Add(copy);
            }
            foreach (var child in transform.children.ToArray())
                child.gameObject.Clone(clone.transform, child.gameObject.name);
            clone.active = active;
            if (clone.activeInHierarchy) clone.Activation(true);
            return clone;
        }

        internal override void DestroyNow()
        {
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var component in components.ToArray()) component.DestroyNow();
            transform.parent = null;
            Engine.objects.Remove(this);
            base.DestroyNow();
        }
    }

    public class Component : Object
    {
        internal bool awake, started;
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        /// <summary>Awake once, then OnEnable when enabled.</summary>
        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Engine.Call(this, "Awake");
            }
            if (this is Behaviour b && b.enabled && !destroyed && gameObject.activeInHierarchy) Engine.Call(this, "OnEnable");
        }

        internal override void DestroyNow()
        {
            if (this is Behaviour b && b.enabled && awake && gameObject.activeInHierarchy) Engine.Call(this, "OnDisable");
            if (awake) Engine.Call(this, "OnDestroy");
            gameObject.components.Remove(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awake && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>The first step runs at once; later steps run in the frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName, 0).Invoke(this, null));

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, next = Engine.clock + time, rate = repeatRate });

        public void CancelInvoke() => Engine.timers.RemoveAll(t => ReferenceEquals(t.owner, this));
    }

    public sealed class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Matrix4x4 localToWorldMatrix => (parent is null ? Matrix4x4.identity : parent.localToWorldMatrix) * Matrix4x4.TRS(localPosition, localRotation, localScale);
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get => TransformPoint(Vector3.zero);
            set => localPosition = parent is null ? value : parent.worldToLocalMatrix.MultiplyPoint(value);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public Vector3 TransformPoint(Vector3 point) => localToWorldMatrix.MultiplyPoint(point);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
