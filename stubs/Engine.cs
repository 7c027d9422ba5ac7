// Stand-in for the core of the Unity engine: objects, components, the transform tree, messages,
// coroutines, time, input, scenes and the frame loop. No rendering. EngineHost is the stand-in's
// own class through which the example host builds scenes, runs frames and holds input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object o, float t = 0f)
        {
            if (!IsNull(o)) EngineHost.pendingDestroy.Add((o, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static GameObject Instantiate(GameObject original) { return EngineHost.Clone(original); }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = EngineHost.Clone(original, position, rotation);
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return EngineHost.Clone(go) as T;
            // Only GameObjects and components can be cloned here; any other Object, such as a
            // ScriptableObject, fails at c.gameObject, whereas Unity's Instantiate copies it.
            Component c = original as Component;
            GameObject cloned = EngineHost.Clone(c.gameObject);
            int index = c.gameObject.components.IndexOf(c);
            return cloned.components[index] as T;
        }

        public static T FindObjectOfType<T>() where T : Object { return EngineHost.All<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return EngineHost.All<T>().ToArray(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keptOnLoad;
        internal bool prefab;
        Transform transformValue;

        public string tag { get; set; } = "Untagged";

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            transformValue = new Transform();
            transformValue.gameObjectValue = this;
            components.Add(transformValue);
            EngineHost.objects.Add(this);
            if (EngineHost.building) EngineHost.built.Add(this);
            foreach (Type t in componentTypes) AddComponent(t);
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue) return false;
                Transform p = transformValue.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            List<GameObject> tree = EngineHost.Tree(this);
            List<bool> before = tree.Select(g => g.activeInHierarchy).ToList();
            activeSelfValue = value;
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject g = tree[i];
                if (before[i] == g.activeInHierarchy || g.prefab || EngineHost.building) continue;
                if (g.activeInHierarchy)
                {
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToList()) EngineHost.Wake(b);
                }
                else
                {
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                    {
                        if (b.awakened && b.enabledValue) EngineHost.Call(b, "OnDisable");
                        EngineHost.StopCoroutines(b as MonoBehaviour);
                    }
                }
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectValue = this;
            EngineHost.InitSerializedFields(c);
            components.Add(c);
            // While the host builds a scene, Awake and OnEnable wait until the build ends, whereas
            // Unity's AddComponent on an active object runs Awake at once.
            if (c is Behaviour b && !EngineHost.building && !prefab && activeInHierarchy) EngineHost.Wake(b);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children.ToList())
            {
                if (includeInactive || child.gameObject.activeSelf) Collect(child.gameObject, found, includeInactive);
            }
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (destroyed) return;
            // A message that no behaviour answers is dropped silently here; by default Unity logs
            // an error for a missing receiver.
            foreach (Behaviour b in components.OfType<Behaviour>().ToList())
            {
                if (!b.destroyed) EngineHost.Call(b, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            // Matches the bare name only; Unity's GameObject.Find also accepts a slash-separated
            // path.
            return EngineHost.objects.FirstOrDefault(g => g.name == name && !g.prefab && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag just gives an empty array here, where Unity throws.
            return EngineHost.objects.Where(g => g.tag == tag && !g.prefab && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue.transform; } }
        public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }

        public bool CompareTag(string t) { return gameObjectValue.tag == t; }
        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObjectValue.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool awakened;
        internal bool started;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (!awakened || gameObject.prefab || !gameObject.activeInHierarchy) return;
                EngineHost.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts and takes its first step even on an inactive object, and is
            // only dropped on the next coroutine pass; Unity refuses to start it there and logs an
            // error.
            Coroutine c = new Coroutine(this, routine);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            EngineHost.InitSerializedFields(instance);
            return instance;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;

        public Vector3 localPosition { get; set; } = Vector3.zero;
        Quaternion localRotationValue = Quaternion.identity;
        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value.normalized; } }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Transform root { get { return parentValue == null ? this : parentValue.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            localScale = newParent == null ? scale : Divide(scale, newParent.lossyScale);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public Transform FindChild(string path) { return Find(path); }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Translate(Vector3 translation)
        {
            position += TransformDirection(translation);
        }

        public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.World) position += new Vector3(x, y, z);
            else Translate(new Vector3(x, y, z));
        }

        public void Rotate(Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            rotation = rotation * q;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }

        public void LookAt(Vector3 target, Vector3 worldUp)
        {
            Vector3 direction = target - position;
            if (direction.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public void SetPositionAndRotation(Vector3 p, Quaternion r)
        {
            position = p;
            rotation = r;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal bool atEndOfFrame;
        int resumeFrame;
        float resumeTime;
        bool realtime;
        Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done || endOfFrame != atEndOfFrame || Time.frameCount < resumeFrame) return false;
            if (waitingFor != null) return waitingFor.done;
            return (realtime ? Time.unscaledTime : Time.time) >= resumeTime - 1e-5f;
        }

        internal void Step()
        {
            while (!done)
            {
                bool moved;
                try { moved = stack.Peek().MoveNext(); }
                catch (Exception e) { EngineHost.Report(e); done = true; return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object current = stack.Peek().Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                waitingFor = current as Coroutine;
                atEndOfFrame = current is WaitForEndOfFrame;
                realtime = current is WaitForSecondsRealtime;
                resumeFrame = atEndOfFrame && EngineHost.inEndOfFrame || !atEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                resumeTime = current is WaitForSeconds w ? Time.time + w.seconds
                    : current is WaitForSecondsRealtime r ? Time.unscaledTime + r.seconds : 0f;
                return;
            }
        }
    }

    public static class Time
    {
        static float scale = 1f;
        public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }
        public static float fixedDeltaTime { get { return EngineHost.FrameStep; } }
        /// <summary>
        /// Every frame lasts exactly FrameStep unscaled, and deltaTime reads the same in
        /// FixedUpdate as in Update; in Unity, frame lengths vary and deltaTime inside FixedUpdate
        /// returns fixedDeltaTime.
        /// </summary>
        public static float deltaTime { get { return EngineHost.FrameStep * scale; } }
        public static float unscaledDeltaTime { get { return EngineHost.FrameStep; } }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None, A, D, E, S, Z
    }

    /// <summary>
    /// There is no input setup: any name is accepted and reads zero unless the host holds it,
    /// whereas Unity throws for a button or axis that is not set up. GetAxis returns the held value
    /// at once, with no smoothing, so it always equals GetAxisRaw.
    /// </summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> held = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        internal static readonly HashSet<string> previous = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal static void EndFrame()
        {
            previous.Clear();
            foreach (var pair in held) if (pair.Value != 0) previous.Add(pair.Key);
        }

        internal static void Clear() { held.Clear(); previous.Clear(); }

        static string KeyName(KeyCode key) { return key.ToString().ToLowerInvariant(); }

        static bool Held(string name) { return held.TryGetValue(name, out float v) && v != 0; }

        public static bool GetKey(string name) { return Held(name); }
        public static bool GetKeyDown(string name) { return Held(name) && !previous.Contains(name); }
        public static bool GetKeyUp(string name) { return !Held(name) && previous.Contains(name); }
        public static bool GetKey(KeyCode key) { return GetKey(KeyName(key)); }
        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(KeyName(key)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown("mouse " + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp("mouse " + button); }
        public static bool GetButton(string name) { return GetKey(name); }
        public static bool GetButtonDown(string name) { return GetKeyDown(name); }
        public static float GetAxis(string name) { return held.TryGetValue(name, out float v) ? v : 0f; }
        public static float GetAxisRaw(string name) { return GetAxis(name); }
    }

    public enum RuntimePlatform { WindowsPlayer, WindowsEditor, LinuxPlayer }

    public enum Space { World, Self }

    public static class Application
    {
        /// <summary>
        /// Fixed to LinuxPlayer whatever the host runs on, where Unity reports the real platform;
        /// as a result, ControlsManager uses its Mac controller names here.
        /// </summary>
        public static RuntimePlatform platform { get; } = RuntimePlatform.LinuxPlayer;
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static class Debug
    {
        static void Write(string level, object message)
        {
            if (EngineHost.LogToConsole) Console.Error.WriteLine(level + message);
        }

        public static void Log(object message) { Write("", message); }
        /// <summary>
        /// The context object is ignored, and the Draw calls here and in Gizmos draw nothing,
        /// whereas Unity shows them in the scene view.
        /// </summary>
        public static void LogWarning(object message, Object context = null) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Takes only one required type per attribute; Unity's RequireComponent also accepts two or
        /// three.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    // The stand-in's own class: the host builds scenes, runs frames and holds input through it.
    public static class EngineHost
    {
        public const float FrameStep = 0.02f;
        public static bool QuitRequested;
        public static bool LogToConsole = true;
        public static readonly List<string> Errors = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object target, float time)> pendingDestroy = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> built = new List<GameObject>();
        internal static bool building;
        internal static bool inEndOfFrame;
        internal static int activeScene;
        static int pendingScene = -1;
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IReadOnlyList<GameObject> Objects { get { return objects.Where(g => !g.prefab).ToList(); } }

        public static void RegisterScene(int index, Action build) { builders[index] = build; }
        // An input held anew reads as pressed down in the next frame, even if it was held just before.
        public static void Hold(string input, float value = 1f)
        {
            if (!Input.held.ContainsKey(input)) Input.previous.Remove(input);
            Input.held[input] = value;
        }
        public static void ReleaseAll() { Input.held.Clear(); }

        public static void MakePrefab(GameObject go)
        {
            foreach (GameObject g in Tree(go)) g.prefab = true;
        }

        public static List<T> All<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject g in objects.ToList())
            {
                if (g.prefab || !g.activeInHierarchy) continue;
                found.AddRange(g.components.OfType<T>());
            }
            return found;
        }

        public static void Boot(int index)
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            Errors.Clear();
            SceneManager.ClearHandlers();
            Input.Clear();
            Time.time = 0f;
            Time.unscaledTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            QuitRequested = false;
            pendingScene = -1;
            Random.InitState(1);
            LoadSceneNow(index);
        }

        internal static void RequestScene(int index) { pendingScene = index; }

        static void LoadSceneNow(int index)
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToList()) DestroyNow(g);
            activeScene = index;
            built.Clear();
            building = true;
            try { builders[index](); }
            finally { building = false; }
            foreach (GameObject g in built.ToList())
            {
                if (g.destroyed || g.prefab || !g.activeInHierarchy) continue;
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList()) Wake(b);
            }
            built.Clear();
            SceneManager.RaiseLoaded(SceneManager.GetActiveScene());
            foreach (Behaviour b in All<Behaviour>()) Call(b, "OnLevelWasLoaded", index);
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledTime += FrameStep;
            Time.time += Time.deltaTime;
            foreach (Behaviour b in Live())
            {
                if (b.started || !Alive(b)) continue;
                b.started = true;
                object result = Call(b, "Start");
                if (result is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            // FixedUpdate and the physics step run exactly once per frame whenever time runs, at
            // any timeScale; Unity runs them as many times as fixed intervals fit into the frame,
            // which can be zero or several.
            if (Time.timeScale > 0f)
            {
                foreach (Behaviour b in Live()) if (b.started && Alive(b)) Call(b, "FixedUpdate");
                PhysicsWorld.Step();
            }
            foreach (Behaviour b in Live()) if (b.started && Alive(b)) Call(b, "Update");
            foreach (Behaviour b in Live()) if (b.started && Alive(b)) Call(b, "LateUpdate");
            // Waiting coroutines resume after LateUpdate here; Unity resumes yield null and
            // WaitForSeconds after Update and before LateUpdate.
            RunCoroutines(false);
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            foreach (var entry in pendingDestroy.ToList())
            {
                if (entry.time > Time.time + 1e-5f) continue;
                pendingDestroy.Remove(entry);
                if (entry.target is GameObject g) DestroyNow(g);
                else if (entry.target is Component c && !c.destroyed) DestroyComponent(c);
            }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadSceneNow(index);
            }
            Input.EndFrame();
        }

        static bool Alive(Behaviour b) { return !b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy; }

        static List<Behaviour> Live() { return All<Behaviour>().Where(b => b.enabledValue).ToList(); }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                if (c.Ready(endOfFrame)) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            if (owner == null) return;
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awakened)
            {
                b.awakened = true;
                Call(b, "Awake");
            }
            if (b.enabledValue && !b.destroyed) Call(b, "OnEnable");
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            List<GameObject> tree = new List<GameObject> { root };
            foreach (Transform child in root.transform.children.ToList()) tree.AddRange(Tree(child.gameObject));
            return tree;
        }

        static void DestroyNow(GameObject root)
        {
            if (root.destroyed) return;
            List<GameObject> tree = Tree(root);
            foreach (GameObject g in tree)
            {
                bool wasActive = g.activeInHierarchy && !g.prefab;
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                {
                    if (wasActive && b.awakened && b.enabledValue) Call(b, "OnDisable");
                    if (b.awakened) Call(b, "OnDestroy");
                    StopCoroutines(b as MonoBehaviour);
                }
            }
            root.transform.parent?.children.Remove(root.transform);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.awakened && b.enabledValue && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
                if (b.awakened) Call(b, "OnDestroy");
                StopCoroutines(b as MonoBehaviour);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            methods[(type, name)] = found;
            return found;
        }

        // Calls a message on a behaviour by name, private ones included; exceptions are logged, as the engine does.
        internal static object Call(Behaviour b, string name, object arg = null)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible) arg = Convert.ChangeType(arg, pt);
                args = new[] { arg };
            }
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e.GetType().Name + ": " + e.Message);
            Debug.LogError(e);
        }

        internal static void InitSerializedFields(object target)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized;
                    if (!serialized || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && ft.IsSerializable
                        && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(target, Activator.CreateInstance(ft));
                }
            }
        }

        internal static GameObject Clone(GameObject original, Vector3? position = null, Quaternion? rotation = null)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, null, map);
            copy.name = original.name + "(Clone)";
            if (position.HasValue) copy.transform.SetPositionAndRotation(position.Value, rotation.Value);
            foreach (Object o in map.Values.ToList())
            {
                if (o is Component c && !(o is Transform)) RemapFields(c, map);
            }
            if (!building)
            {
                foreach (GameObject g in Tree(copy))
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToList()) Wake(b);
                }
            }
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent, false);
            copy.transform.localPosition = parent != null ? source.transform.localPosition : source.transform.position;
            copy.transform.localRotation = parent != null ? source.transform.localRotation : source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field, private runtime state included, and
                // collections other than generic lists stay shared with the original; Unity's
                // Instantiate copies only serialized data.
                Component cc = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
                cc.gameObjectValue = copy;
                if (cc is Behaviour b) { b.awakened = false; b.started = false; }
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children.ToList()) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (value is IList list && !(value is Array) && value.GetType().IsGenericType)
                    {
                        IList copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list) copy.Add(item is Object io && map.TryGetValue(io, out Object m) ? m : item);
                        f.SetValue(c, copy);
                    }
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(int sceneBuildIndex) { EngineHost.RequestScene(sceneBuildIndex); }
        public static Scene GetActiveScene() { return new Scene { buildIndex = EngineHost.activeScene }; }

        internal static void ClearHandlers() { sceneLoaded = null; }

        internal static void RaiseLoaded(Scene scene)
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(scene, LoadSceneMode.Single); }
                catch (Exception e) { EngineHost.Report(e); }
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        /// <summary>
        /// Listeners run in the order they were added, and none can be removed; Unity's UnityEvent
        /// also has RemoveListener.
        /// </summary>
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToList()) a(arg0); }
    }
}
