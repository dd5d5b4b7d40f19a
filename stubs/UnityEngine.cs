// Stand-in for the Unity engine (UnityEngine), which cannot be had here: only the members this
// project's scripts call, plus EngineLoop, which plays the engine's part for the host programs and
// the tests. Written from the scripts' use of it; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        /// <summary>The first component of type T on an active object, in creation order.</summary>
        public static T FindObjectOfType<T>() where T : Object {
            return GameObject.ActiveComponents<T>().FirstOrDefault();
        }

        /// <summary>Runs OnDestroy and removes the component, or the object with its children.</summary>
        public static void Destroy(Object obj) {
            if (obj is GameObject gameObject) {
                gameObject.DestroyAll();
            }
            else if (obj is Component component && component.gameObject.components.Remove(component)) {
                EngineLoop.Removed(component);
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, destroyed;
    }

    public class GameObject : Object {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject() {
            transform = new Transform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            activeSelf = value;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>The components of type T on active objects, in creation order.</summary>
        internal static IEnumerable<T> ActiveComponents<T>() => all.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();

        /// <summary>Awake runs at once, or after the scene's builder has finished.</summary>
        public T AddComponent<T>() where T : Component, new() {
            T component = new T { gameObject = this };
            components.Add(component);
            EngineLoop.Added(component);
            return component;
        }

        internal void DestroyAll() {
            foreach (Transform child in transform.children.ToArray()) {
                child.gameObject.DestroyAll();
            }
            transform.SetParent(null);
            foreach (Component component in components.ToArray()) {
                Destroy(component);
            }
            all.Remove(this);
        }
    }

    /// <summary>Position only: no rotation or scale, so a child's world position is its parent's plus its own.</summary>
    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _forward = new Vector3(0, 0, 1);

        public Transform parent { get; private set; }

        public Vector3 localPosition { get; set; }

        public Vector3 position {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Vector3 forward {
            get { return _forward; }
            set { _forward = value.normalized; }
        }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent) {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public Transform GetChild(int index) => children[index];
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Time {
        public static float deltaTime { get; internal set; }

        public static float fixedDeltaTime => 0.02f;

        public static float timeScale { get; set; } = 1;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public class Collider : Component {
        public bool enabled { get; set; } = true;
    }

    public class SphereCollider : Collider {
        public float radius = 0.5f;
    }

    /// <summary>Visible unless the host hides it; nothing is drawn.</summary>
    public class Renderer : Component {
        public bool isVisible { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute {
    }

    /// <summary>The pointer, as the host sets it.</summary>
    public static class Input {
        public static bool buttonHeld { get; set; }

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button) => button == 0 && buttonHeld;
    }

    /// <summary>
    /// The engine's part, for the host and the tests: scene loading and the frame loop. Messages
    /// reach enabled behaviours of active objects, by reflection on their methods.
    /// </summary>
    public static class EngineLoop {
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
        private static float unsteppedTime;
        private static bool building;

        internal static void Added(Component component) {
            if (component is MonoBehaviour behaviour) {
                behaviours.Add(behaviour);
                if (!building) {
                    Awake(behaviour);
                }
            }
        }

        internal static void Removed(Component component) {
            if (component is MonoBehaviour behaviour) {
                behaviours.Remove(behaviour);
                behaviour.destroyed = true;
                if (behaviour.awoken) {
                    Send(behaviour, "OnDestroy");
                }
            }
        }

        /// <summary>Destroys every object, then builds the scene; Awakes wait until the builder is done.</summary>
        internal static void Load(Action build) {
            foreach (GameObject root in GameObject.all.Where(o => o.transform.parent == null).ToArray()) {
                root.DestroyAll();
            }
            LeanTween.Clear();
            building = true;
            build();
            building = false;
            foreach (MonoBehaviour behaviour in behaviours.ToArray()) {
                Awake(behaviour);
            }
        }

        /// <summary>
        /// One frame of dt seconds: FixedUpdate once per 0.02 s of scaled time, each step followed by
        /// trigger contacts, then Update, LateUpdate and the tweens.
        /// </summary>
        public static void Frame(float dt) {
            Time.deltaTime = dt * Time.timeScale;
            unsteppedTime += Time.deltaTime;
            while (unsteppedTime >= Time.fixedDeltaTime - 1e-5f) {
                unsteppedTime -= Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Triggers();
            }
            Broadcast("Update");
            Broadcast("LateUpdate");
            LeanTween.Update();
        }

        private static void Awake(MonoBehaviour behaviour) {
            if (!behaviour.awoken) {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
        }

        private static bool Receives(MonoBehaviour behaviour) {
            return behaviour.awoken && !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>Pending Starts run first, so a behaviour's Start always comes before its other messages.</summary>
        private static void Broadcast(string message) {
            foreach (MonoBehaviour behaviour in behaviours.ToArray()) {
                if (!behaviour.started && Receives(behaviour)) {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray()) {
                if (behaviour.started && Receives(behaviour)) {
                    Send(behaviour, message);
                }
            }
        }

        /// <summary>Calls OnTriggerEnter on both objects when two enabled sphere colliders begin to overlap.</summary>
        private static void Triggers() {
            SphereCollider[] colliders = GameObject.ActiveComponents<SphereCollider>().Where(c => c.enabled).ToArray();
            HashSet<(SphereCollider, SphereCollider)> overlapping = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < colliders.Length; i++) {
                for (int j = i + 1; j < colliders.Length; j++) {
                    SphereCollider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || (a.transform.position - b.transform.position).magnitude >= a.radius + b.radius) {
                        continue;
                    }
                    overlapping.Add((a, b));
                    if (!touching.Contains((a, b))) {
                        Enter(a.gameObject, b);
                        Enter(b.gameObject, a);
                    }
                }
            }
            touching = overlapping;
        }

        private static void Enter(GameObject gameObject, Collider other) {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray()) {
                if (behaviour.started && Receives(behaviour)) {
                    Send(behaviour, "OnTriggerEnter", other);
                }
            }
        }

        private static void Send(MonoBehaviour behaviour, string message, params object[] args) {
            (Type, string) key = (behaviour.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo method)) {
                method = methods[key] = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
