// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour), which can't be had here. The frame loop that drives it is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class Object
    {
        private static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        public virtual string name { get; set; }

        /// <summary>
        /// A destroyed object equals null and tests false, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name, unlike Unity, which adds the type in parentheses after it.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : class
        {
            return Engine.Find<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : class
        {
            return Engine.Find<T>().ToArray();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Clone(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Engine.Clone(original, position, rotation, parent);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool template;
        internal bool keptOnLoad;

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string can be set as a tag here, unlike Unity, which throws for a tag not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// A RectTransform among the types replaces the plain Transform, as for UI objects.
        /// </summary>
        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.Register(this);
            foreach (Type type in types.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool IsTemplate => template || (transform.parent != null && transform.parent.gameObject.IsTemplate);

        public void SetActive(bool value)
        {
            Engine.SetActive(this, value);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object first, then its active children depth first.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class
        {
            if (!activeInHierarchy && !IsTemplate)
            {
                return null;
            }
            T found = GetComponent<T>();
            foreach (Transform child in transform)
            {
                if (found != null)
                {
                    break;
                }
                found = child.gameObject.activeSelf ? child.gameObject.GetComponentInChildren<T>() : null;
            }
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        /// <summary>
        /// As in the engine, a null handle throws.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("StopCoroutine was given a null routine");
            }
            routine.done = true;
        }

        /// <summary>
        /// Calls the named method of this behaviour after the delay.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Engine.Schedule(this, time, methodName, () => Engine.Call(this, methodName));
        }

        public void CancelInvoke(string methodName)
        {
            Engine.Cancel(this, methodName);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// A plain stored value that isn't combined with the parent's, unlike Unity, where rotation
        /// is the world rotation built from localRotation and the parents' rotations.
        /// </summary>
        public Quaternion rotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// World position: the parents' positions added up; their rotation and scale are ignored.
        /// </summary>
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void Rotate(Vector3 eulers)
        {
            // Adds the angles to the Euler angles, unlike Unity, whose Rotate turns about the
            // object's own axes by default.
            rotation = Quaternion.Euler(rotation.eulerAngles + eulers);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// The local x and y, as if every anchor sat on the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time)
        {
        }
    }

    public class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }
}
