// Stand-in for Unity's player loop: Engine.Frame is the stand-in-only call with which the host runs
// one frame. Also Time, Input, coroutines and their yield instructions, and the main thread's
// SynchronizationContext.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double next;
            public float rate;
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            internal readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static double clock;
        internal static int frameCount;
        static readonly MainThreadContext context = new MainThreadContext();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>
        /// One frame of the given seconds: Start for new behaviours, FixedUpdate, Update, coroutine
        /// steps, InvokeRepeating timers, LateUpdate, callbacks posted from other threads, then the
        /// deferred destroys.
        /// </summary>
        public static void Frame(float seconds = 1f / 60)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            clock += Time.deltaTime;
            foreach (var behaviour in Behaviours().Where(b => !b.started && !b.destroyed && b.isActiveAndEnabled))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // FixedUpdate runs exactly once per frame with that frame's delta, whereas Unity runs
            // it zero or more times per frame at a fixed timestep.
            Run("FixedUpdate");
            Run("Update");
            foreach (var coroutine in coroutines.ToArray())
                if (coroutine.Ready()) coroutine.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var timer in timers.ToArray())
            {
                if (timer.owner.destroyed) timers.Remove(timer);
                else if (clock + 1e-6 >= timer.next && timers.Contains(timer) && timer.owner.gameObject.activeInHierarchy)
                {
                    timer.next += timer.rate;
                    Call(timer.owner, timer.method);
                }
            }
            Run("LateUpdate");
            while (context.posted.TryDequeue(out var callback)) Guard(() => callback.Item1(callback.Item2));
            foreach (var obj in pendingDestroys.ToArray()) Object.DestroyImmediate(obj);
            pendingDestroys.Clear();
            Input.pressed.Clear();
        }

        /// <summary>Quitting: OnApplicationQuit on every behaviour.</summary>
        public static void Quit()
        {
            foreach (var behaviour in objects.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>()))
                Call(behaviour, "OnApplicationQuit");
        }

        /// <summary>Host side, between tests: destroys every object and clears the engine's state.</summary>
        public static void Reset()
        {
            foreach (var obj in objects.Where(o => o.transform.parent is null).ToArray()) Object.DestroyImmediate(obj);
            coroutines.Clear();
            timers.Clear();
            pendingDestroys.Clear();
            Resources.Clear();
            context.posted.Clear();
            Input.pressed.Clear();
            Time.timeScale = 1;
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();

        static void Run(string message)
        {
            foreach (var behaviour in Behaviours())
                if (behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled) Call(behaviour, message);
        }

        /// <summary>Prints what a viewer would see.</summary>
        internal static void Show(string what) => Console.WriteLine("[screen] " + what);

        /// <summary>Sets a text and prints it when it changed.</summary>
        internal static void ShowText(Component text, ref string content, string value)
        {
            if (content == value) return;
            content = value ?? "";
            Show($"{text.name}: \"{content}\"");
        }

        /// <summary>Runs an action; an exception is printed as an error, as Unity does.</summary>
        internal static bool Guard(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
                return false;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name, parameters), out var found)) return found;
                for (var t = type; t != null && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                return methods[(type, name, parameters)] = found;
            }
        }

        /// <summary>Calls a message by name if the object has it; false when it has none.</summary>
        internal static bool Call(Object target, string name, params object[] args)
        {
            var method = FindMethod(target.GetType(), name, args.Length);
            if (method == null) return false;
            Guard(() => method.Invoke(target, args));
            return true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is scaled here but has no cap, whereas Unity also clamps it to
        /// Time.maximumDeltaTime.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        internal static readonly HashSet<string> pressed = new HashSet<string>();

        /// <summary>Host side: the key is down in the next frame.</summary>
        public static void Press(string name) => pressed.Add(name);
        /// <summary>
        /// Only key names given to Press count, and only for the next frame, whereas Unity reads
        /// the real keyboard.
        /// </summary>
        public static bool GetKeyDown(string name) => pressed.Contains(name);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool done;
        public bool isDone { get => done; internal set => done = value; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        object waitingFor;
        double waitUntil;
        int steppedIn;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        internal bool Ready()
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) done = true;
            if (done || steppedIn == Engine.frameCount) return false;
            switch (waitingFor)
            {
                case WaitForSeconds _: return Engine.clock + 1e-6 >= waitUntil;
                case Coroutine other: return other.done;
                case AsyncOperation operation: return operation.isDone;
                default: return true;
            }
        }

        /// <summary>Runs until the next yield; a nested IEnumerator runs at once, inside this one.</summary>
        internal void Step()
        {
            steppedIn = Engine.frameCount;
            while (routines.Count > 0)
            {
                var routine = routines.Peek();
                bool more = false;
                if (!Engine.Guard(() => more = routine.MoveNext()))
                {
                    routines.Clear();
                    break;
                }
                if (!more)
                {
                    routines.Pop();
                    continue;
                }
                waitingFor = routine.Current;
                if (waitingFor is IEnumerator nested)
                {
                    routines.Push(nested);
                    continue;
                }
                if (waitingFor is WaitForSeconds wait) waitUntil = Engine.clock + wait.seconds;
                return;
            }
            done = true;
        }
    }
}
