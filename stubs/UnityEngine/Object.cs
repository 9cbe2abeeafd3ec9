// Stand-in for the engine's object model (UnityEngine): Object, GameObject, Component, Behaviour and
// MonoBehaviour, with the engine's life cycle (Awake, OnEnable, OnDisable; Start and Update run in
// Engine's frame). Written for this project from what its scripts call; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CS0660, CS0661 // equality stays by reference; only == and != see destroyed objects as null

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    public class Object
    {
        private string _name;
        internal bool Destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// As in the engine, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.Destroyed;
            bool bNull = ReferenceEquals(b, null) || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Only GameObjects can be destroyed here: a component or asset fails the cast and
            // throws, while the engine destroys those too.
            Engine.DestroyAtEndOfFrame((GameObject)obj);
        }

        /// <summary>
        /// Does nothing here; the engine keeps the object alive when a new scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            // Searches components only, so asking for GameObject gives an empty array, unlike the
            // engine.
            return Engine.FindComponents(type).ToArray<Object>();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.FindComponents(typeof(T)).Cast<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool _activeSelf = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            Engine.Objects.Add(this);
        }

        public Transform transform { get; private set; }

        /// <summary>
        /// The first active object of that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        internal bool activeInHierarchy
        {
            get { return _activeSelf && !Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy)
                Engine.ActivationChanged(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            if (Destroyed)
                throw new InvalidOperationException("The GameObject " + name + " has been destroyed but is still being accessed.");
            var component = new T();
            component.gameObject = this;
            Components.Add(component);
            Engine.Components.Add(component);
            var behaviour = component as Behaviour;
            if (behaviour != null && activeInHierarchy)
                Engine.Wake(behaviour);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return Engine.Subtree(this).Where(go => go.activeInHierarchy).SelectMany(go => go.Components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// Calls the method on every MonoBehaviour of this object, whatever its access.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
                return;
            // A method that no behaviour has is skipped in silence, while the engine's default
            // logs an error that the message had no receiver.
            foreach (var behaviour in Components.OfType<MonoBehaviour>().ToList())
                Engine.Invoke(behaviour, methodName, value);
        }
    }

    public class Component : Object
    {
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

        public string tag
        {
            get { return gameObject.tag; }
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Collider collider
        {
            get { return GetComponent<Collider>(); }
        }

        public Light light
        {
            get { return GetComponent<Light>(); }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObject.GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool Awoken;
        internal bool Live;
        internal bool Started;

        /// <summary>
        /// A change calls OnEnable or OnDisable once the behaviour is awake on an active object.
        /// </summary>
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                UpdateLive();
            }
        }

        internal void UpdateLive()
        {
            bool live = _enabled && Awoken && !Destroyed && gameObject.activeInHierarchy;
            if (live == Live)
                return;
            Live = live;
            Deliver(live ? "OnEnable" : "OnDisable");
        }

        internal virtual object Deliver(string message)
        {
            return null;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal override object Deliver(string message)
        {
            return Engine.Invoke(this, message, null);
        }

        /// <summary>
        /// Runs the routine at once up to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }
    }
}
