// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): the objects live in the stand-in's scene, Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        private static int lastId;
        private readonly int id = ++lastId;
        private string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public int GetInstanceID() => id;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => id;

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null);

        /// <summary>
        /// The rotation is ignored here. Unity also applies it to the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, position);

        public static void Destroy(Object obj) => Engine.Destroy(obj);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isAsset;
        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform))
                    AddComponent(type);
            }
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Engine.Awaken(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (!component.destroyed && component is T found)
                    return found;
            }
            return default;
        }

        public void SetActive(bool value) => Engine.SetActive(this, value);

        /// <summary>
        /// Nothing is reported when no behaviour has the method. Unity's SendMessage by default
        /// logs an error then.
        /// </summary>
        public void SendMessage(string methodName) => SendMessage(methodName, new object[0]);

        /// <summary>Calls the named method, private ones too, on every MonoBehaviour of this object.</summary>
        internal void SendMessage(string methodName, params object[] args)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                    Engine.Send(behaviour, methodName, args);
            }
        }

        public static GameObject Find(string name) => Engine.Find(name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so changing it sends no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int startFrame;
    }

    /// <summary>Position and scale, local to the parent; nothing here ever rotates.</summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = parent.lossyScale, offset = value - parent.position;
                localPosition = new Vector3(divide(offset.x, scale.x), divide(offset.y, scale.y), divide(offset.z, scale.z));
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void Translate(Vector3 translation) => position += translation;

        public Vector3 TransformDirection(Vector3 direction) => direction;

        /// <summary>Keeps the world position, as Unity's SetParent does.</summary>
        public void SetParent(Transform newParent)
        {
            // Only the position is kept here; localScale is left as it was. Unity also adjusts the
            // local scale so that the world scale stays the same.
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        /// <summary>A direct child by name, or a path of names such as "a/b".</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.Find(child => child.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        private static float divide(float value, float scale) => scale == 0 ? 0 : value / scale;
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// This field is separate and moves nothing. In Unity, anchoredPosition is tied to the
        /// transform's local position.
        /// </summary>
        public Vector2 anchoredPosition;
    }
}
