// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform and the script attributes): a plain re-implementation, not Unity.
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

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is discarded in this stub; Unity's HeaderAttribute keeps it in a public
        /// header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;

        [field: NonSerialized]
        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            return a is null || b is null ? (bool)a == (bool)b : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            // Reference equality only, so a destroyed object's Equals(null) is false here, while
            // Unity's Equals follows the same destroyed-equals-null rule as ==.
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            // Returns just the name; Unity's Object.ToString gives the name followed by the type
            // in parentheses, such as "Player (UnityEngine.GameObject)".
            return name;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Host.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Host.Destroy(obj, t);
        }

        public static void DestroyObject(Object obj, float t = 0f)
        {
            Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, prefab, active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components) : this(name, true, components)
        {
        }

        internal GameObject(string name, bool inScene, Type[] types)
        {
            this.name = name;
            var t = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.go = this;
            components.Add(t);
            if (inScene)
            {
                Host.objects.Add(this);
            }
            foreach (var type in types.Where(x => !typeof(Transform).IsAssignableFrom(x)))
            {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        // This object and all below it.
        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Tree()));
        }

        public void SetActive(bool value)
        {
            if (!value)
            {
                foreach (var b in Tree().SelectMany(g => g.components).OfType<MonoBehaviour>())
                {
                    b.routines.Clear();
                }
            }
            active = value;
            if (value && !prefab)
            {
                Host.AwakeTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.type) == null)
                {
                    AddComponent(r.type);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (!prefab && activeInHierarchy && c is MonoBehaviour b)
            {
                Host.Awake(b);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; !(t is null); t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            return Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only; Unity's GameObject.Find also accepts a path with '/'
            // separators, which here would match no object unless its name contains the slash.
            return Host.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Host.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public bool CompareTag(string tag)
        {
            return go.CompareTag(tag);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            // Only stores the flag; in Unity, toggling enabled on a MonoBehaviour also calls its
            // OnEnable or OnDisable.
            set => m_enabled = value;
        }

        // The engine's own per-frame work for a component (agents, audio), after the scripts' Update.
        internal virtual void Tick()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(routine);
            if (c.MoveNext())
            {
                routines.Add(c);
            }
            return c;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        private Vector3 lp;
        private Quaternion lr = Quaternion.identity;
        private Vector3 ls = Vector3.one;
        private Transform p;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get => lp;
            set => lp = value;
        }

        public Quaternion localRotation
        {
            get => lr;
            set => lr = value;
        }

        public Vector3 localScale
        {
            get => ls;
            set => ls = value;
        }

        public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);

        public Vector3 position
        {
            get => p is null ? lp : p.rotation * Vector3.Scale(p.lossyScale, lp) + p.position;
            set
            {
                if (p is null)
                {
                    lp = value;
                    return;
                }
                Vector3 v = Quaternion.Inverse(p.rotation) * (value - p.position), s = p.lossyScale;
                lp = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => p is null ? lr : p.rotation * lr;
            set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value;
        }

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get => p;
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                // Only position and rotation are restored; localScale is left as it was, so the
                // world scale can change, whereas Unity's parent setter also adjusts local scale
                // to keep the world scale.
                Attach(value);
                position = pos;
                rotation = rot;
            }
        }

        internal void Attach(Transform value)
        {
            p?.children.Remove(this);
            p = value;
            p?.children.Add(this);
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t?.children.FirstOrDefault(c => c.name == part);
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        public void Rotate(Vector3 eulers)
        {
            lr = lr * Quaternion.Euler(eulers);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.World)
            {
                rotation = Quaternion.Euler(eulers) * rotation;
            }
            else
            {
                Rotate(eulers);
            }
        }

        public void Rotate(float x, float y, float z)
        {
            Rotate(new Vector3(x, y, z));
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(dir);
            }
        }

        public void Translate(Vector3 translation)
        {
            position += TransformDirection(translation);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }
    }

    /// <summary>
    /// Adds nothing to Transform, so none of Unity's RectTransform members such as
    /// anchoredPosition, sizeDelta or rect exist here.
    /// </summary>
    public class RectTransform : Transform
    {
    }
}
