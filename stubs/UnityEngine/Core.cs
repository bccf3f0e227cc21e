// Stand-in for the Unity engine: objects, components, transforms, behaviours and their coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// A component is removed at the end of the frame and gets no more calls.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is Component component) component.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;

        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Hiding an object stops the coroutines of its behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (!value)
                foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>()) behaviour.StopAllCoroutines();
        }

        /// <summary>
        /// Adds a component and runs its Awake.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour behaviour in Behaviours()) behaviour.Call(methodName);
        }

        internal IEnumerable<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool destroyed;

        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// The first T on this object or, depth first, on its children.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null) found = child.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        Vector3 angles;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// The parent's position plus the local position; rotations are not inherited.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// Each angle is read back within [0, 360), as Unity reads it.
        /// </summary>
        public Vector3 eulerAngles
        {
            get => angles;
            set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        /// <summary>
        /// Turns the object so that it faces the point.
        /// </summary>
        public void LookAt(Vector3 point)
        {
            Vector3 d = point - position;
            double rad = 180 / Math.PI;
            eulerAngles = new Vector3((float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * rad), (float)(Math.Atan2(d.x, d.z) * rad), 0);
        }

        static float Wrap(float angle)
        {
            float wrapped = angle % 360;
            if (wrapped < 0) wrapped += 360;
            return wrapped >= 360 ? 0 : wrapped;
        }
    }

    public class Camera : Component
    {
        /// <summary>
        /// The camera on the active object tagged "MainCamera".
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float until;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// Runs the coroutine at once up to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) { Engine.coroutines.Remove(coroutine); }

        public void StopAllCoroutines() { Engine.coroutines.RemoveAll(c => c.owner == this); }

        internal void Call(string methodName, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }
    }
}
