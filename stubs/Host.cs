// Stand-in for the Unity engine's player loop, coroutine scheduling and object cloning, driven by
// the host surface `Host` (not Unity API: for the example, the tests and anyone driving the game).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int? load;
        static double fixedTime;

        // The build settings: scene names by build index.
        public static string[] Scenes = new string[0];

        public static void Reset()
        {
            foreach (var g in objects.ToList())
            {
                Kill(g);
            }
            doomed.Clear();
            load = null;
            fixedTime = 0;
            Physics.contacts.Clear();
            PlayerPrefs.DeleteAll();
            CnControls.CnInputManager.Clear();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Application.Reset();
        }

        public static void Run(float seconds, float dt = 0.02f)
        {
            for (int i = 0, n = (int)Math.Ceiling(seconds / dt - 1e-4); i < n; i++)
            {
                Step(dt);
            }
        }

        // One frame of the player loop.
        public static void Step(float dt = 0.02f)
        {
            Time.Begin(dt);
            RunStarts();
            fixedTime += Time.deltaTime;
            // No cap like Unity's Time.maximumDeltaTime limits the fixed steps of one frame, so
            // Step(0.1f) runs FixedUpdate and Physics.Step five times at the default 0.02.
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step();
                Time.deltaTime = dt * Time.timeScale;
            }
            RunStarts();
            Broadcast("Update");
            foreach (var b in Live().OfType<Behaviour>().Where(b => b.enabled).ToList())
            {
                b.Tick();
            }
            foreach (var b in Live().OfType<MonoBehaviour>().ToList())
            {
                foreach (var c in b.routines.ToList())
                {
                    if (b.routines.Contains(c) && c.frame < Time.frameCount && c.Ready() && !c.MoveNext())
                    {
                        b.routines.Remove(c);
                    }
                }
            }
            Broadcast("LateUpdate");
            foreach (var d in doomed.Where(d => d.due <= Time.now + 1e-6).ToList())
            {
                doomed.Remove(d);
                Kill(d.obj);
            }
            if (load is int index)
            {
                load = null;
                foreach (var g in objects.Where(g => !Root(g).keep).ToList())
                {
                    Kill(g);
                }
                SceneManagement.SceneManager.Loaded(index);
            }
        }

        // Sets a serialized field, private or not, as a scene file does.
        public static void Set(Object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Fields);
                if (f == null)
                {
                    continue;
                }
                if (value is Array a && f.FieldType.IsGenericType)
                {
                    value = Activator.CreateInstance(f.FieldType, a);
                }
                else if (value is IConvertible && f.FieldType.IsPrimitive)
                {
                    value = Convert.ChangeType(value, f.FieldType);
                }
                f.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        // Takes go out of the scene as a prefab asset; Instantiate clones it into the scene.
        public static GameObject Prefab(GameObject go)
        {
            foreach (var g in go.Tree())
            {
                objects.Remove(g);
                g.prefab = true;
            }
            return go;
        }

        static GameObject Root(GameObject g)
        {
            var t = g.transform;
            while (!(t.parent is null))
            {
                t = t.parent;
            }
            return t.gameObject;
        }

        static IEnumerable<Component> Live()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components);
        }

        static void RunStarts()
        {
            List<MonoBehaviour> pending;
            while ((pending = Live().OfType<MonoBehaviour>().Where(b => b.enabled && !b.started).ToList()).Count > 0)
            {
                foreach (var b in pending.Where(b => !b.started))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        static void Broadcast(string method)
        {
            foreach (var b in Live().OfType<MonoBehaviour>().ToList())
            {
                if (b.enabled && b.started && b.gameObject.activeInHierarchy)
                {
                    Send(b, method);
                }
            }
        }

        internal static void Awake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        internal static void AwakeTree(GameObject g)
        {
            foreach (var b in g.Tree().SelectMany(x => x.components).OfType<MonoBehaviour>().ToList())
            {
                if (b.gameObject.activeInHierarchy)
                {
                    Awake(b);
                }
            }
        }

        // Calls a message method by name, whatever its access, on every script of the object.
        internal static void SendAll(GameObject g, string method, object arg)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                Send(b, method, arg);
            }
        }

        internal static void Send(MonoBehaviour b, string method, params object[] args)
        {
            var key = (b.GetType(), method);
            if (!messages.TryGetValue(key, out var m))
            {
                for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(Fields).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                }
                messages[key] = m;
            }
            try
            {
                m?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            doomed.Add((obj, Time.now + t));
        }

        static void Kill(Object obj)
        {
            if (obj is GameObject g)
            {
                g.transform.Attach(null);
                foreach (var x in g.Tree().ToList())
                {
                    x.components.ToList().ForEach(Kill);
                    x.destroyed = true;
                    objects.Remove(x);
                }
                return;
            }
            obj.destroyed = true;
            if (obj is MonoBehaviour b)
            {
                b.routines.Clear();
            }
            if (obj is Component c && !(c is Transform))
            {
                c.go.components.Remove(c);
            }
        }

        // Clones a whole hierarchy with its serialized field values; references inside it point at the clones.
        internal static T Clone<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                for (var t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(Fields).Where(Serialized))
                    {
                        f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
                    }
                }
            }
            objects.AddRange(copy.Tree());
            AwakeTree(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var types = source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes;
            var g = new GameObject(source.name, false, types) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, map).transform.Attach(g.transform);
            }
            return g;
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var clone) ? clone : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        array.SetValue(CopyValue(a.GetValue(i), map), i);
                    }
                    return array;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l)
                    {
                        list.Add(CopyValue(item, map));
                    }
                    return list;
            }
            var type = value?.GetType();
            if (type == null || !type.IsClass || !type.IsDefined(typeof(SerializableAttribute)) || type.Assembly == typeof(object).Assembly)
            {
                return value;
            }
            var copy = Activator.CreateInstance(type, true);
            foreach (var f in type.GetFields(Fields).Where(Serialized))
            {
                f.SetValue(copy, CopyValue(f.GetValue(value), map));
            }
            return copy;
        }
    }

    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        object wait;
        double due;
        internal int frame;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        // Runs to the next yield; false when the routine has ended.
        internal bool MoveNext()
        {
            frame = Time.frameCount;
            if (!routine.MoveNext())
            {
                return false;
            }
            wait = routine.Current;
            due = Time.now + (wait is WaitForSeconds w ? w.seconds : 0);
            return true;
        }

        internal bool Ready()
        {
            return wait is WaitUntil u ? u.predicate() : Time.now >= due - 1e-6;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public static class Time
    {
        internal static double now;

        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Begin(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            now += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the process and Host.Reset clears them, whereas Unity
        /// keeps them on disk across runs.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        // No renderer: nothing is drawn.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            // This only raises quitting and the program goes on running, whereas Unity's Quit ends
            // the player.
            quitting?.Invoke();
        }

        internal static void Reset()
        {
            quitting = null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode
    {
        /// <summary>
        /// Only Single exists here; Unity also has Additive.
        /// </summary>
        Single
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "", buildIndex = -1 };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            int index = Array.IndexOf(Host.Scenes, sceneName);
            if (index < 0)
            {
                throw new ArgumentException("Scene '" + sceneName + "' is not in the build settings (Host.Scenes)");
            }
            Host.load = index;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            // Any index is accepted here, and one past the end of Host.Scenes loads with an empty
            // name, whereas Unity refuses an index that is not in the build settings.
            Host.load = sceneBuildIndex;
        }

        internal static void Loaded(int index)
        {
            active = new Scene { name = index < Host.Scenes.Length ? Host.Scenes[index] : "", buildIndex = index };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = new Scene { name = "", buildIndex = -1 };
            sceneLoaded = null;
        }
    }
}
