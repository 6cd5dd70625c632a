// A plain stand-in for the Unity engine, not the engine: objects, components, the frame and the
// host's API (Engine) that the game's scripts and the example call, as ../../README.md describes.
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
        internal bool destroyed;
        static bool Gone(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : !Gone(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Copy(original, position, rotation);
        /// <summary>
        /// Only GameObjects can be destroyed here: a component throws an invalid cast, unlike
        /// Unity, which removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
        public static Object FindObjectOfType(Type type) => Engine.Parts().FirstOrDefault(type.IsInstanceOfType);
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when a tag is not defined in the
        /// project; a lookup by an unknown tag gives null or an empty array here.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        internal List<Component> parts = new();

        public GameObject(string name)
        {
            this.name = name;
            Engine.all.Add(this);
            Engine.Add(this, transform = new Transform());
        }

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only Awake is sent, and only to parts not yet awake; OnEnable and OnDisable are never
        /// sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; Engine.Wake(); }
        public T GetComponent<T>() => parts.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new() => Engine.Add(this, new T());
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awake;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual void OnWake() { }
        internal virtual void Tick() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal override void OnWake() => Engine.Call(this, "Awake");
        /// <summary>
        /// Returns nothing, unlike Unity, which returns a Coroutine that StopCoroutine can take.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public int childCount => children.Count;

        public void SetParent(Transform p)
        {
            var (pos, rot) = (position, rotation);
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            (position, rotation) = (pos, rot);
        }

        public void LookAt(Vector3 point)
        {
            var d = point - position;
            rotation = Quaternion.Euler(MathF.Atan2(-d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * 180 / MathF.PI, MathF.Atan2(d.x, d.z) * 180 / MathF.PI, 0);
        }

        public void Translate(Vector3 v) => position += rotation * v;
        public void Rotate(float x, float y, float z) => localRotation *= Quaternion.Euler(x, y, z);
        public Vector3 TransformDirection(Vector3 v) => rotation * v;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>The host's side of the engine: scenes, frames and input.</summary>
    public static class Engine
    {
        internal static List<GameObject> all = new(), doomed = new();
        internal static string scene, toLoad;
        static Dictionary<string, Action> builders = new();
        static bool building;
        static float physicsTime;
        static HashSet<(Collider, Collider)> touching = new();
        static List<Routine> routines = new();
        static Dictionary<(Type, string), MethodInfo> methods = new();

        public static Vector3 MousePosition = new(400, 300, 0);
        public static bool PointerOverUI;

        public static void AddScene(string name, Action builder) => builders[name] = builder;
        public static void SetKeys(IEnumerable<KeyCode> keys) => Input.held = new(keys);

        public static void LoadScene(string name)
        {
            if (!builders.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded: it has no builder.");
                return;
            }
            foreach (var g in all.ToList()) Gone(g);
            routines.Clear();
            touching.Clear();
            AI.NavMeshSurface.baked = false;
            scene = name;
            building = true;
            build();
            building = false;
            Wake();
        }

        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Input.Advance();
            foreach (var b in Parts().OfType<MonoBehaviour>()) Begin(b);
            physicsTime += Time.deltaTime;
            // At most four physics steps run per frame, unlike Unity, which caps them by
            // Time.maximumDeltaTime.
            for (int steps = 0; steps < 4 && Time.fixedDeltaTime > 0 && physicsTime > Time.fixedDeltaTime - 1e-5f; steps++)
            {
                physicsTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
                Contacts();
            }
            Time.deltaTime = seconds * Time.timeScale;
            Send("Update");
            foreach (var r in routines.ToList())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if ((r.wait -= Time.deltaTime) <= 0) Step(r);
            }
            foreach (var part in Parts()) part.Tick();
            Send("LateUpdate");
            foreach (var g in doomed.ToList()) Gone(g);
            doomed.Clear();
            if (toLoad != null)
            {
                var name = toLoad;
                toLoad = null;
                LoadScene(name);
            }
        }

        internal static List<GameObject> Live() => all.Where(g => g.activeInHierarchy).ToList();
        internal static List<Component> Parts() => Live().SelectMany(g => g.parts).ToList();
        static bool Alive(Behaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        internal static void Wake()
        {
            // While a scene builder or Instantiate runs, Awake is held back until it ends, so
            // fields set after AddComponent are already in place; Unity calls Awake during
            // AddComponent on an active object.
            if (building) return;
            foreach (var part in Parts().Where(p => !p.awake))
            {
                part.awake = true;
                part.OnWake();
            }
        }

        internal static T Add<T>(GameObject g, T part) where T : Component
        {
            part.gameObject = g;
            g.parts.Add(part);
            foreach (var f in part.GetType().GetFields())
                if (f.GetValue(part) == null && Serialized(f.FieldType)) f.SetValue(part, Activator.CreateInstance(f.FieldType));
            Wake();
            return part;
        }

        static void Gone(GameObject g)
        {
            g.transform.parent?.children.Remove(g.transform);
            foreach (var child in g.transform.children.ToList()) Gone(child.gameObject);
            g.destroyed = true;
            g.parts.ForEach(p => p.destroyed = true);
            all.Remove(g);
        }

        static bool Serialized(Type t) => t.IsClass && !t.IsArray && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;

        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
        {
            var was = building;
            building = true;
            var map = new Dictionary<object, object>();
            var root = Clone(original, null, map);
            root.name += "(Clone)";
            foreach (var (from, to) in map)
                if (from is Component)
                    foreach (var f in from.GetType().GetFields().Where(f => f.DeclaringType != typeof(Object)))
                        f.SetValue(to, Map(f.GetValue(from), map));
            root.transform.position = position;
            root.transform.rotation = rotation;
            building = was;
            Wake();
            return root;
        }

        static GameObject Clone(GameObject g, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
            copy.transform.parent = parent;
            parent?.children.Add(copy.transform);
            map[g] = copy;
            map[g.transform] = copy.transform;
            foreach (var part in g.parts.Skip(1))
                map[part] = Add(copy, (Component)Activator.CreateInstance(part.GetType()));
            foreach (var child in g.transform.children) Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string) return value;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(array.GetValue(i), map), i);
                return copy;
            }
            if (!Serialized(value.GetType())) return value;
            var fresh = Activator.CreateInstance(value.GetType());
            foreach (var f in value.GetType().GetFields()) f.SetValue(fresh, Map(f.GetValue(value), map));
            return fresh;
        }

        static void Begin(MonoBehaviour b)
        {
            if (b.started || !Alive(b)) return;
            b.started = true;
            Call(b, "Start");
        }

        static void Send(string message)
        {
            foreach (var b in Parts().OfType<MonoBehaviour>())
            {
                Begin(b);
                if (Alive(b)) Call(b, message);
            }
        }

        static void Send(GameObject g, string message, object arg)
        {
            foreach (var b in g.parts.OfType<MonoBehaviour>().Where(Alive)) Call(b, message, arg);
        }

        internal static void Call(MonoBehaviour b, string name, object arg = null)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"{b.GetType().Name}.{name}: {e.InnerException}");
            }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner, routine = routine };
            routines.Add(r);
            Step(r);
        }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float wait;
        }

        static void Step(Routine r)
        {
            try
            {
                if (r.routine.MoveNext()) r.wait = (r.routine.Current as WaitForSeconds)?.seconds ?? 0;
                else routines.Remove(r);
            }
            catch (Exception e)
            {
                routines.Remove(r);
                Console.Error.WriteLine(e);
            }
        }

        internal static List<Collider> Colliders() => Parts().OfType<Collider>().Where(c => c.enabled).ToList();

        /// <summary>
        /// Every overlapping pair counts, without the Rigidbody Unity needs, and only Enter
        /// messages are sent, with no Stay or Exit messages as in Unity.
        /// </summary>
        static void Contacts()
        {
            var colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            var begun = new List<(Collider a, Collider b)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if (!colliders[i].Overlaps(colliders[j])) continue;
                    now.Add(pair);
                    if (!touching.Contains(pair)) begun.Add(pair);
                }
            touching = now;
            foreach (var (a, b) in begun)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.gameObject, "OnTriggerEnter", b);
                    Send(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
        }
    }
}
