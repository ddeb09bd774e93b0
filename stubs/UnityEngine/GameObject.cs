// Stand-in for the Unity engine (UnityEngine.GameObject): the object tree, its components and the
// active flags that decide which components wake and update.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A node of the scene: a Transform, the other components and the active flag.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool _activeSelf = true;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.Register(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// The old shortcut to the object's collider.
        /// </summary>
        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                PropagateActive(activeInHierarchy);
            }
        }

        internal void SetActiveSilently(bool value)
        {
            _activeSelf = value;
        }

        /// <summary>
        /// Wakes (Awake, OnEnable) or disables the components of this object and of its active
        /// children after their hierarchy became active or inactive.
        /// </summary>
        internal void PropagateActive(bool active)
        {
            foreach (var component in Components.ToArray())
            {
                if (active)
                {
                    component.Wake();
                }
                else
                {
                    component.Sleep();
                }
            }
            foreach (var child in transform.Children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.PropagateActive(active);
                }
            }
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
            Engine.Register(component);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (activeInHierarchy)
            {
                component.Wake();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return Components.FirstOrDefault(c => !c.IsDestroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return Components.Where(c => !c.IsDestroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.Children)
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }

        /// <summary>
        /// A message with no receiving method passes silently in this stub. Unity, by default, logs
        /// an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            Engine.Send(this, methodName, value);
        }

        internal override void DestroyNow()
        {
            foreach (var child in transform.Children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (var component in Components.ToArray())
            {
                if (!(component is Transform))
                {
                    component.DestroyNow();
                }
            }
            if (transform.parent != null)
            {
                transform.parent.Children.Remove(transform);
            }
            transform.IsDestroyed = true;
            IsDestroyed = true;
            Engine.Unregister(this);
        }
    }
}
