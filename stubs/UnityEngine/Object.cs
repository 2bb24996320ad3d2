// Stand-in for the Unity engine, so that the game's scripts run outside it: the objects of a scene
// and their components. Only the members that the scripts call are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; } = "";

        internal bool m_destroyed;
        internal bool m_kept;

        /// <summary>
        /// As in the engine, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bIsNull = ReferenceEquals(b, null) || b.m_destroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        // The base's equality, declared because == is.
        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object target)
        {
            if (target == null)
                return;
            target.m_destroyed = true;

            if (target is GameObject gameObject)
            {
                Engine.s_objects.Remove(gameObject);
                foreach (Component component in gameObject.m_components)
                    component.m_destroyed = true;
                foreach (GameObject child in Engine.s_objects.Where(o => ReferenceEquals(o.transform.parent, gameObject.transform)).ToList())
                    Destroy(child);
            }

            if (target is Component destroyedComponent)
                destroyedComponent.gameObject.m_components.Remove(destroyedComponent);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target is Component component ? component.gameObject : target).m_kept = true;
        }

        /// <summary>
        /// The live objects of type T on active objects, in the order they were made.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.s_objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => new Object[] { o }.Concat(o.m_components)).OfType<T>().ToArray();
        }
    }

    /// <summary>
    /// Every object here is a UI object, so its transform is a RectTransform.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();

        public GameObject(string objectName)
        {
            name = objectName;
            transform = AddComponent<RectTransform>();
            Engine.s_objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            component.name = name;
            m_components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            // Awake runs at once on an active object, else when the object first takes part in
            // a frame.
            if (behaviour != null && activeInHierarchy)
                Engine.Awaken(behaviour);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return m_components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Transform parent { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.Euler(0, 0, 0);
        public Vector3 localPosition { get; set; }
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        /// <summary>
        /// Runs the routine at once up to its first yield; the engine resumes it once a frame
        /// until it ends or this component is destroyed.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            if (Engine.Step(coroutine))
                Engine.s_coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            Engine.s_coroutines.RemoveAll(coroutine => ReferenceEquals(coroutine.m_owner, this));
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
