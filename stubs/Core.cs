// Stand-in for the Unity engine's object model and frame loop (the engine does not run here):
// objects, components, their lifecycle, coroutines, messages and level loads. Nothing is rendered.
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

        public static void DontDestroyOnLoad(Object target)
        {
            // Only a GameObject may be passed here; a component throws an invalid cast, while
            // Unity keeps the component's object.
            Engine.kept.Add((GameObject)target);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object
    {
        public Transform transform;
        public bool activeSelf = true;
        readonly List<Component> components = new List<Component>();

        // Passing typeof(RectTransform) makes a UI object, as in the engine.
        public GameObject(string name, params Type[] parts)
        {
            this.name = name;
            transform = parts.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// This stub only sets the flag, while Unity also calls OnEnable or OnDisable on the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            // Awake runs here even on an inactive object, and no OnEnable follows. Unity instead
            // waits for the object to be active.
            Engine.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        /// <summary>
        /// Inactive children are searched too, unlike Unity, which skips them by default.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            GetComponents<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            var receivers = components.Where(c => Engine.Method(c, methodName) != null).ToList();
            // This stub throws here, where Unity logs an error.
            if (receivers.Count == 0 && options == SendMessageOptions.RequireReceiver)
                throw new MissingMethodException(name, methodName);
            receivers.ForEach(c => Engine.Call(c, methodName));
        }
    }

    public class Transform : Component
    {
        Transform up;
        Vector3 local;
        public Quaternion rotation;
        public readonly List<Transform> children = new List<Transform>();

        public virtual Vector3 localPosition { get => local; set => local = value; }

        public Vector3 position
        {
            // Parent rotation is ignored here: world position is the parent's plus the local one,
            // while Unity also rotates and scales by the parents.
            get => up == null ? localPosition : up.position + localPosition;
            set => localPosition = up == null ? value : value - up.position;
        }

        public Transform parent
        {
            get => up;
            set { up?.children.Remove(this); up = value; up?.children.Add(this); }
        }
    }

    // A root RectTransform is the canvas and covers the screen, its world units being pixels. A child
    // with split anchors takes their share of its parent and sits at their middle; one with a single
    // anchor point sits where its localPosition puts it, with no size of its own.
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        RectTransform Up => parent as RectTransform;
        bool Stretched => anchorMin.x != anchorMax.x || anchorMin.y != anchorMax.y;

        Vector2 Size => Up == null ? new Vector2(Screen.width, Screen.height)
            : new Vector2(Up.Size.x * (anchorMax.x - anchorMin.x), Up.Size.y * (anchorMax.y - anchorMin.y));

        public Rect rect => new Rect { xMin = -Size.x / 2, xMax = Size.x / 2, yMin = -Size.y / 2, yMax = Size.y / 2 };

        public override Vector3 localPosition
        {
            get
            {
                if (Up == null)
                    return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                if (!Stretched)
                    return base.localPosition;
                return new Vector3(Up.Size.x * ((anchorMin.x + anchorMax.x) / 2 - 0.5f), Up.Size.y * ((anchorMin.y + anchorMax.y) / 2 - 0.5f), 0);
            }
            set => base.localPosition = value;
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera camera, out Vector2 localPoint)
        {
            // The camera is ignored and the result is always true, while Unity projects the point
            // through the camera onto the rect's plane.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.pressed.Contains(key);
        public static bool GetMouseButtonDown(int button) => Engine.pressed.Contains(button);
    }

    // What the player drives: the live objects, one frame at a time, and the keys and mouse buttons
    // pressed in the coming frame. loadScene builds a level when Application.LoadLevel takes effect.
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly HashSet<object> pressed = new HashSet<object>();
        public static Action<int> loadScene;
        public static bool quit;
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static int level = -1;
        static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        public static void Reset()
        {
            objects.Clear();
            pressed.Clear();
            kept.Clear();
            routines.Clear();
            level = -1;
            quit = false;
            Time.time = 0;
        }

        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var behaviours = objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
            foreach (var b in behaviours.Where(b => !b.started && Live(b)))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours.Where(b => b.started && Live(b)))
                Call(b, "Update");
            // Here a coroutine resumes on the next frame whatever it yields, while Unity would
            // wait, for example, until a WaitForSeconds has elapsed.
            foreach (var r in routines.Where(r => r.frame < frame).ToList())
                if (!r.owner.gameObject.activeInHierarchy || !r.routine.MoveNext())
                    routines.Remove(r);
            pressed.Clear();
            if (level >= 0)
                Load();
        }

        static void Load()
        {
            int next = level;
            level = -1;
            // Unloaded objects are dropped without OnDestroy, which Unity calls.
            objects.RemoveAll(o => !kept.Contains(Root(o)));
            routines.RemoveAll(r => !objects.Contains(r.owner.gameObject));
            Console.WriteLine("load level " + next);
            loadScene(next);
        }

        static GameObject Root(GameObject o) => o.transform.parent == null ? o : Root(o.transform.parent.gameObject);
        static bool Live(Behaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, frame));
        }

        internal static MethodInfo Method(object target, string name)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            return method;
        }

        internal static object Call(object target, string name) =>
            Method(target, name)?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
}
