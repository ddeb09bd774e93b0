// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour with the lifecycle the
// engine drives (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy).
using System;

namespace UnityEngine
{
    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        internal bool Awoken;
        internal bool Started;
        internal bool EnableSent;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        /// <summary>
        /// If the object has no method of that name, nothing happens in this stub. Unity's default,
        /// SendMessageOptions.RequireReceiver, logs an error in that case.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }

        internal virtual bool IsEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Awake once, then OnEnable when enabled, after the object became active.
        /// </summary>
        internal void Wake()
        {
            if (IsDestroyed)
            {
                return;
            }
            if (!Awoken)
            {
                Awoken = true;
                Engine.Call(this, "Awake", null);
            }
            if (IsEnabled && !EnableSent && !IsDestroyed && gameObject.activeInHierarchy)
            {
                EnableSent = true;
                Engine.Call(this, "OnEnable", null);
            }
        }

        internal void Sleep()
        {
            if (EnableSent)
            {
                EnableSent = false;
                Engine.Call(this, "OnDisable", null);
            }
        }

        internal override void DestroyNow()
        {
            Sleep();
            if (Awoken)
            {
                Engine.Call(this, "OnDestroy", null);
            }
            gameObject.Components.Remove(this);
            IsDestroyed = true;
            Engine.Unregister(this);
        }
    }

    /// <summary>
    /// A component that can be switched on and off.
    /// </summary>
    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (!Awoken || !gameObject.activeInHierarchy)
                {
                    return;
                }
                if (value)
                {
                    Wake();
                }
                else
                {
                    Sleep();
                }
            }
        }

        internal override bool IsEnabled
        {
            get { return _enabled; }
        }
    }

    /// <summary>
    /// Base of the game's scripts; the engine finds their messages by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
    }
}
