// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform) and its plain services (Time, Input, Application, Resources, Debug, Screen,
// PlayerPrefs, yield instructions, attributes). Only the members the game's scripts call; the frame loop
// that drives the messages is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        int id = nextId++;
        string m_name = "";
        internal bool destroyed;
        internal bool keepOnLoad;

        public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
        internal Object CopyObject() { Object o = (Object)MemberwiseClone(); o.id = nextId++; return o; }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return id; }

        public static void Destroy(Object o) { Destroy(o, 0f); }
        public static void Destroy(Object o, float t) { if (!IsNull(o)) Host.ScheduleDestroy(o, t); }
        public static void DestroyImmediate(Object o) { if (!IsNull(o)) Host.DestroyNow(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            if (IsNull(o)) return;
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true; else o.keepOnLoad = true;
        }

        public static Object Instantiate(Object original) { return Host.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original, null, null); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) list.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }
    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 4, HideAndDontSave = 13 }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        public string tag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            isAsset = Host.creatingAsset;
            components.Add(new Transform { gameObject = this });
            Host.Register(this);
            foreach (Type t in types) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>Unity 4's obsolete form: reads activeInHierarchy... as the scripts use it, like activeSelf.</summary>
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public void SetActiveRecursively(bool value)
        {
            SetActive(value);
            foreach (Transform t in transform.children.ToArray()) t.gameObject.SetActiveRecursively(value);
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (was != now) Host.ActivationChanged(this, now);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className)
        {
            Type t = Host.FindType(className);
            if (t == null) { Debug.LogError("AddComponent: no class named " + className); return null; }
            return AddComponent(t);
        }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            foreach (Type req in Host.RequiredComponents(type))
                if (GetComponent(req) == null) AddComponent(req);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Host.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform t in transform.children)
            {
                c = t.gameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            CollectInChildren(type, includeInactive, list);
            return list.ToArray();
        }
        void CollectInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents(type));
            foreach (Transform t in transform.children) t.gameObject.CollectInChildren(type, includeInactive, list);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Host.Send(this, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Broadcast(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Broadcast(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool received = Host.Send(this, methodName, value, true);
            foreach (Transform t in transform.children.ToArray()) received |= t.gameObject.Broadcast(methodName, value);
            return received;
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent) received |= Host.Send(t.gameObject, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in Host.SceneObjects())
                {
                    if (root.transform.parent != null || root.name != parts[0] || !root.activeInHierarchy) continue;
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Host.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return Host.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        internal bool awoken, started, enabledState;
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.tag == t; }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string m) { go.SendMessage(m); }
        public void SendMessage(string m, object v) { go.SendMessage(m, v); }
        public void SendMessage(string m, SendMessageOptions o) { go.SendMessage(m, o); }
        public void SendMessage(string m, object v, SendMessageOptions o) { go.SendMessage(m, v, o); }
        public void BroadcastMessage(string m) { go.BroadcastMessage(m); }
        public void BroadcastMessage(string m, object v) { go.BroadcastMessage(m, v); }
        public void BroadcastMessage(string m, object v, SendMessageOptions o) { go.BroadcastMessage(m, v, o); }
        public void SendMessageUpwards(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) { go.SendMessageUpwards(m, v, o); }

        /// <summary>Unity 4's obsolete form: the GameObject's active state.</summary>
        public bool active { get { return go.active; } set { go.active = value; } }

        public Rigidbody rigidbody { get { return go.rigidbody; } }
        public Collider collider { get { return go.collider; } }
        public AudioSource audio { get { return go.audio; } }
        public Renderer renderer { get { return go.renderer; } }
        public Animation animation { get { return go.animation; } }
        public Camera camera { get { return go.camera; } }
        public Light light { get { return go.light; } }
        public ParticleSystem particleSystem { get { return go.particleSystem; } }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (value == m_enabled) return;
                m_enabled = value;
                Host.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_enabled && !destroyed && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout = true;
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Host.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            Coroutine c = Host.StartCoroutine(this, r as IEnumerator);
            if (c != null) c.methodName = methodName;
            return c;
        }
        public void StopCoroutine(string methodName) { Host.StopCoroutines(this, methodName); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
        public void StopCoroutine(IEnumerator routine) { Host.StopCoroutine(this, routine); }
        public void StopAllCoroutines() { Host.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Host.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { Host.CancelInvokes(this, methodName); }
        public bool IsInvoking(string methodName) { return Host.IsInvoking(this, methodName); }
        public bool IsInvoking() { return Host.IsInvoking(this, null); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_parent;
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            Vector3 pos = position; Quaternion rot = rotation;
            bool was = go.activeInHierarchy;
            if (m_parent != null) m_parent.children.Remove(this);
            m_parent = p;
            if (p != null) p.children.Add(this);
            // With worldPositionStays, only the world position and rotation are kept. localScale
            // stays as it was, whereas Unity also changes the local scale so that the world scale
            // stays the same.
            if (worldPositionStays) { position = pos; rotation = rot; }
            bool now = go.activeInHierarchy;
            if (was != now) Host.ActivationChanged(go, now);
        }

        public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.parent = null; }
        /// <summary>
        /// A root object gives 0 here. In Unity, a root's sibling index is its place among the
        /// scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.children.IndexOf(this); }

        /// <summary>Finds a child by name, or by a "a/b" path, among active and inactive children.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x != 0 ? v.x / s.x : 0, s.y != 0 ? v.y / s.y : 0, s.z != 0 ? v.z / s.z : 0);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public void Translate(Vector3 d) { Translate(d, Space.Self); }
        public void Translate(Vector3 d, Space space) { position += space == Space.Self ? rotation * d : d; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(Vector3 euler, Space space)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (space == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { rotation = rotation * Quaternion.AngleAxis(angle, axis); }
        public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }
        public void LookAt(Transform target) { LookAt(target.position); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waitFor;
        internal float resumeAt;
        internal bool stopped, done;
        internal int yieldFrame;
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is only ever 0 or 1 here. In Unity it rises through fractions while the
        /// operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        /// <summary>
        /// The bytes are the text encoded again as UTF-8, and an empty array when text is null.
        /// Unity gives the file's raw bytes.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text ?? ""); } }
    }

    public static class Resources
    {
        /// <summary>
        /// A data file under Resources/ (any one extension, e.g. "ItemDatabase" → ItemDatabase.json) is a
        /// TextAsset. A prefab a test gave (Host.SetPrefab) is that object. Other assets are not shipped: a
        /// blank placeholder of the asked type (untyped: AudioClip under Audio/, else a GameObject).
        /// </summary>
        public static Object Load(string path) { return Load(path, null); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type) { return Host.LoadResource(path, type); }
        /// <summary>
        /// Nothing is freed here and the operation is already done. Unity unloads the assets that
        /// nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static string persistentDataPath { get { return Host.persistentDataPath; } }
        public static string dataPath { get { return Host.dataPath; } }
        public static string temporaryCachePath { get { return Path.Combine(Host.persistentDataPath, "cache"); } }
        /// <summary>
        /// These are fixed answers: the platform is always Android and isEditor is always false,
        /// whatever machine runs the code. Unity reports the real platform and whether the Editor
        /// is running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; }
        public static bool isLoadingLevel { get { return Host.pendingLevel != null; } }
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }
        /// <summary>
        /// The identifier and version are fixed here. Unity returns the values set in the player
        /// settings.
        /// </summary>
        public static string bundleIdentifier { get { return "com.example.virtualpet"; } }
        public static string version { get { return "1.0"; } }
        public static void LoadLevel(string name) { Host.RequestLevel(name); }
        public static void LoadLevel(int index) { Host.RequestLevel(Host.LevelName(index)); }
        public static AsyncOperation LoadLevelAsync(string name) { return Host.RequestLevel(name); }
        public static AsyncOperation LoadLevelAsync(int index) { return Host.RequestLevel(Host.LevelName(index)); }
        /// <summary>
        /// Quit only logs and sets Host.quitRequested. In a Unity player it closes the application.
        /// </summary>
        public static void Quit() { Host.Log("Application.Quit"); Host.quitRequested = true; }
        /// <summary>
        /// The URL is only logged. Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Host.Log("OpenURL " + url); }
        /// <summary>The renderer's work: the shot is a blank image of the screen's size, written under persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
            Host.Log("CaptureScreenshot " + path);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get { return Host.frameDelta * timeScale; } }
        public static float unscaledDeltaTime { get { return Host.frameDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup { get; internal set; }
        public static float unscaledTime { get { return realtimeSinceStartup; } }
        public static float timeSinceLevelLoad { get { return time - Host.levelLoadTime; } }
        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, LeftShift = 304, Mouse0 = 323 }

    /// <summary>Input as the host gives it: keys held and pressed this frame, touches, axes.</summary>
    public static class Input
    {
        public static int touchCount { get { return Host.touches.Count; } }
        public static Touch[] touches { get { return Host.touches.ToArray(); } }
        public static Touch GetTouch(int i) { return Host.touches[i]; }
        public static bool GetKeyDown(KeyCode k) { return Host.keysDown.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return Host.keysUp.Contains(k); }
        public static bool GetKey(KeyCode k) { return Host.keysHeld.Contains(k); }
        public static bool GetKeyDown(string k) { return GetKeyDown(Host.ParseKey(k)); }
        public static bool GetKeyUp(string k) { return GetKeyUp(Host.ParseKey(k)); }
        public static bool GetKey(string k) { return GetKey(Host.ParseKey(k)); }
        public static bool GetMouseButton(int b) { return Host.keysHeld.Contains(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonDown(int b) { return Host.keysDown.Contains(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return Host.keysUp.Contains(KeyCode.Mouse0 + b); }
        public static Vector3 mousePosition { get { return Host.mousePosition; } }
        public static bool anyKeyDown { get { return Host.keysDown.Count > 0; } }
        public static float GetAxis(string axis) { float v; return Host.axes.TryGetValue(axis, out v) ? v : 0f; }
        /// <summary>
        /// The raw axis is the same as GetAxis here: the value the host set. In Unity, GetAxis
        /// smooths keyboard and joystick input and GetAxisRaw does not.
        /// </summary>
        public static float GetAxisRaw(string axis) { return GetAxis(axis); }
        public static bool multiTouchEnabled { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here and start at 1024 by 768. In Unity they are read-only
        /// and report the actual screen or window.
        /// </summary>
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        /// <summary>
        /// Always 160 here. Unity reports the device's dpi, or 0 when it cannot tell.
        /// </summary>
        public static float dpi { get { return 160f; } }
        public static int sleepTimeout { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString()); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Host.Log("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        /// <summary>
        /// Besides logging, each error is added to Host.errors, and LogException adds each
        /// exception to Host.exceptions. Unity's Debug keeps no such lists.
        /// </summary>
        public static void LogError(object message) { Host.Log("Error: " + message); Host.errors.Add(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Host.Log("Exception: " + e); Host.exceptions.Add(e); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color color) { }
        public static void Break() { }
        /// <summary>
        /// Always true here. In Unity it is true only in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
    }

    /// <summary>Preferences kept in memory for the run (the host resets them between tests).</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static T Get<T>(string key, T def) { object v; return values.TryGetValue(key, out v) && v is T ? (T)v : def; }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float def) { return Get(key, def); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int def) { return Get(key, def); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string def) { return Get(key, def); }
        public static void SetFloat(string key, float v) { values[key] = v; }
        public static void SetInt(string key, int v) { values[key] = v; }
        public static void SetString(string key, string v) { values[key] = v; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type is kept. Unity's attribute can also take two or three types.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type type) { m_Type0 = type; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// These Inspector attributes drop their arguments here. Unity keeps them, such as Range's min
    /// and max, for the Inspector to use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
}
