// Stand-in for UnityEngine's Object, ScriptableObject, Resources, Application, Debug and the
// inspector attributes: enough of the engine for the scripts to run outside Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        static Object Alive(Object o) => o is null || o.destroyed ? null : o;

        internal Object Copy() => (Object)MemberwiseClone();
        internal virtual void DestroyNow() => destroyed = true;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is not null) Engine.pendingDestroys.Add(obj);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            // allowDestroyingAssets is ignored here, so any object is destroyed. Unity refuses to
            // destroy an asset unless that argument is true.
            if (obj is not null && !obj.destroyed) obj.DestroyNow();
        }

        /// <summary>Scenes are only recorded, so nothing is unloaded from under it.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            T clone = Instantiate(original, parent);
            var transform = clone is GameObject go ? go.transform : (clone as Component).transform;
            transform.position = position;
            transform.rotation = rotation;
            return clone;
        }

        static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var gameObject = original as GameObject ?? (original as Component).gameObject;
            var clone = gameObject.Clone(parent, gameObject.name + "(Clone)");
            return original is GameObject ? clone as T : clone.components[gameObject.components.IndexOf(original as Component)] as T;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>Runs Awake and OnEnable, as Unity does for a new instance.</summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = (T)Activator.CreateInstance(typeof(T), true);
            instance.name = typeof(T).Name;
            Engine.Call(instance, "Awake");
            Engine.Call(instance, "OnEnable");
            return instance;
        }
    }

    public static class Resources
    {
        static readonly List<Object> assets = new List<Object>();

        /// <summary>Host side: puts an asset into a Resources folder.</summary>
        public static void Add(Object asset) => assets.Add(asset);
        internal static void Clear() => assets.Clear();

        /// <summary>
        /// The path is ignored, so every added asset of type T comes back. Unity returns only the
        /// assets under that folder of a Resources directory.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object => assets.OfType<T>().Where(a => a != null).ToArray();
    }

    public static class Application
    {
        /// <summary>The version of the program that hosts the scripts.</summary>
        public static string version => Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "0.0.0";
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => LogError(exception);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped in this stub. Unity keeps them in the attribute's min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
