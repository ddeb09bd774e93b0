// Stand-in for the Unity engine: the player loop. This whole class is stand-in-only API: the host
// and the tests use it to advance game time and to put a finger on the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene in fixed steps of game time: Start, FixedUpdate, Update, then the end of the
    /// frame (touch phases advance, destroyed objects go). It never sleeps.
    /// </summary>
    public static class Engine
    {
        public const float FixedStep = 0.02f;

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Component> _components = new List<Component>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static long _frame;

        /// <summary>
        /// Exceptions thrown by scripts; each is logged and the loop goes on, as in the engine.
        /// </summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static IEnumerable<GameObject> Objects
        {
            get { return _objects.Where(o => !o.IsDestroyed); }
        }

        /// <summary>
        /// Drops every object and starts game time again at zero.
        /// </summary>
        public static void Reset()
        {
            _objects.Clear();
            _components.Clear();
            _destroyQueue.Clear();
            Exceptions.Clear();
            _frame = 0;
            Time.time = 0f;
            Time.deltaTime = FixedStep;
            Input.Clear();
            Resources.ClearCache();
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static void Register(Component component)
        {
            _components.Add(component);
        }

        internal static void Unregister(GameObject go)
        {
            _objects.Remove(go);
        }

        internal static void Unregister(Component component)
        {
            _components.Remove(component);
        }

        internal static void QueueDestroy(Object obj)
        {
            _destroyQueue.Add(obj);
        }

        /// <summary>
        /// Runs the game for the given game time, in fixed steps.
        /// </summary>
        public static void Run(float seconds)
        {
            int steps = Mathf.RoundToInt(seconds / FixedStep);
            for (int i = 0; i < steps; i++)
            {
                Step();
            }
        }

        /// <summary>
        /// One frame of the player loop.
        /// </summary>
        public static void Step()
        {
            _frame++;
            Time.time = (float)(_frame * (double)FixedStep);
            Time.deltaTime = FixedStep;
            Component[] snapshot = _components.ToArray();
            foreach (var component in snapshot)
            {
                if (IsRunning(component) && !component.Started)
                {
                    component.Started = true;
                    Call(component, "Start", null);
                }
            }
            foreach (var component in snapshot)
            {
                if (IsRunning(component) && component.Started)
                {
                    Call(component, "FixedUpdate", null);
                }
            }
            foreach (var component in snapshot)
            {
                if (IsRunning(component) && component.Started)
                {
                    Call(component, "Update", null);
                }
            }
            Input.EndFrame();
            Object[] destroyed = _destroyQueue.ToArray();
            _destroyQueue.Clear();
            foreach (var obj in destroyed)
            {
                if (!obj.IsDestroyed)
                {
                    obj.DestroyNow();
                }
            }
        }

        private static bool IsRunning(Component component)
        {
            return !component.IsDestroyed && component.Awoken && component.IsEnabled && component.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Sends a message to every component of an active object.
        /// </summary>
        internal static void Send(GameObject go, string message, object value)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (var component in go.Components.ToArray())
            {
                if (!component.IsDestroyed)
                {
                    Call(component, message, value);
                }
            }
        }

        /// <summary>
        /// Calls the method of that name, public or private, declared by the component's class or
        /// a base class, with the value when it takes one.
        /// </summary>
        internal static void Call(Component component, string message, object value)
        {
            MethodInfo method = FindMethod(component.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Exceptions.Add(e.InnerException);
                Debug.LogError(e.InnerException.ToString());
            }
        }

        private static MethodInfo FindMethod(Type type, string message)
        {
            string key = type.FullName + ":" + message;
            MethodInfo method;
            if (_methods.TryGetValue(key, out method))
            {
                return method;
            }
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1 && !m.IsAbstract);
                if (method != null)
                {
                    break;
                }
            }
            _methods[key] = method;
            return method;
        }
    }
}
