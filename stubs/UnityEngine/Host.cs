// The host's side of the Unity stand-in: what the Unity player does around the scripts. It keeps the
// scene's objects, runs their messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI,
// OnDisable, OnDestroy...), coroutines and invokes, steps frames with a fixed delta, loads levels, loads
// resources, and takes input. Not part of Unity's API: the player program and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Seconds a frame lasts (before Time.timeScale).</summary>
        public static float frameDelta = 0.05f;
        /// <summary>
        /// Unity picks a per-application folder for persistentDataPath, while this stub uses one
        /// fixed folder under the system temp path, which Reset replaces when it is given a data
        /// folder.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "pet-data");
        /// <summary>The folder holding Resources/ (the program's own folder).</summary>
        public static string dataPath = AppContext.BaseDirectory;
        /// <summary>Sets the folder the native SaveMediaToAlbum stand-in writes into (null: $ALBUM_DIR, else ./album).</summary>
        public static void SetAlbumDir(string folder) { Host_SetAlbumDir(folder); }
        [System.Runtime.InteropServices.DllImport("__Internal")] static extern void Host_SetAlbumDir(string folder);
        /// <summary>Raised once per frame after Update and the coroutines, with Time.deltaTime.</summary>
        public static event Action<float> onFrame;
        /// <summary>Raised by Reset, for stand-ins to clear their static state.</summary>
        public static event Action onReset;
        /// <summary>Raised when a level has loaded: the host places the objects that level's scene holds.</summary>
        public static event Action<string> onLevelLoaded;
        /// <summary>Level names in build order, for Application.LoadLevel(int) and loadedLevel.</summary>
        public static readonly List<string> levels = new List<string>();

        public static readonly List<string> log = new List<string>();
        public static readonly List<string> errors = new List<string>();
        public static readonly List<Exception> exceptions = new List<Exception>();
        /// <summary>Whether log lines are also written to the console (the player sets it).</summary>
        public static bool echo;
        public static bool quitRequested;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool creatingAsset;
        static bool placing;
        static readonly List<Component> placed = new List<Component>();

        public static void Log(string line)
        {
            log.Add(line);
            if (echo) Console.WriteLine(line);
        }

        /// <summary>Clears everything between tests: objects, time, input, prefs, logs, levels, and the stand-ins' state.</summary>
        public static void Reset(string dataFolder = null)
        {
            foreach (GameObject go in objects.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); prefabs.Clear(); loaded.Clear(); placed.Clear();
            log.Clear(); errors.Clear(); exceptions.Clear();
            keysDown.Clear(); keysUp.Clear(); keysHeld.Clear(); pendingKeys.Clear(); touches.Clear(); pendingTouches.Clear(); axes.Clear();
            PlayerPrefs.values.Clear();
            pendingLevel = null; pendingLoad = null; quitRequested = false; placing = false;
            levels.Clear(); onLevelLoaded = null;
            Time.timeScale = 1f; Time.time = 0; Time.realtimeSinceStartup = 0; Time.frameCount = 0; levelLoadTime = 0;
            Application.loadedLevelName = ""; Application.loadedLevel = 0;
            if (dataFolder != null) { persistentDataPath = dataFolder; Directory.CreateDirectory(dataFolder); }
            if (onReset != null) onReset();
        }

        // ---- objects ----

        internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed).ToList(); }

        /// <summary>
        /// Places objects the way a scene load does: all are created first, then each component gets Awake
        /// and OnEnable, so one object's Awake finds the others.
        /// </summary>
        public static void Place(Action build)
        {
            bool outer = !placing;
            placing = true;
            try { build(); }
            finally
            {
                if (outer)
                {
                    placing = false;
                    foreach (Component c in placed.ToArray()) if (!c.destroyed && c.go.activeInHierarchy) Wake(c);
                    placed.Clear();
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.go.isAsset) return;
            if (placing) { placed.Add(c); return; }
            if (c.go.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.destroyed && c is Behaviour && ((Behaviour)c).enabled && c.go.activeInHierarchy && !c.enabledState)
            {
                c.enabledState = true;
                Call(c, "OnEnable");
            }
        }

        static void Sleep(Component c)
        {
            if (!c.enabledState) return;
            c.enabledState = false;
            Call(c, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool now)
        {
            if (go.isAsset) return;
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject g in all)
            {
                if (g.activeInHierarchy != now) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (now) { if (placing) placed.Add(c); else Wake(c); }
                    else { Sleep(c); StopCoroutines(c as MonoBehaviour, null); }
                }
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform t in go.transform.children) Collect(t.gameObject, all);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || b.go.isAsset || !b.go.activeInHierarchy || placing) return;
            if (b.enabled) Wake(b); else Sleep(b);
        }

        // ---- destroying ----

        struct PendingDestroy { public Object target; public float at; }
        static readonly List<PendingDestroy> destroyQueue = new List<PendingDestroy>();

        internal static void ScheduleDestroy(Object o, float t) { destroyQueue.Add(new PendingDestroy { target = o, at = Time.time + t }); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            Component comp = o as Component;
            if (go != null)
            {
                foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
                foreach (Component c in go.components.ToArray()) { Sleep(c); }
                foreach (Component c in go.components.ToArray()) { if (c.awoken) Call(c, "OnDestroy"); c.destroyed = true; }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (comp != null)
            {
                // Unity also refuses to destroy a Transform, but it logs an error when asked to;
                // this stub returns silently and leaves the component in place.
                if (comp is Transform) return;
                Sleep(comp);
                if (comp.awoken) Call(comp, "OnDestroy");
                comp.destroyed = true;
                comp.go.components.Remove(comp);
            }
            else o.destroyed = true;
        }

        // ---- instantiating ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return original.CopyObject();
            var map = new Dictionary<Object, Object>();
            bool wasPlacing = placing;
            placing = true;
            GameObject copy;
            try
            {
                copy = CopyTree(srcGo, null, map);
                copy.name = srcGo.name + "(Clone)";
                foreach (var pair in map) if (pair.Value is Component) Remap((Component)pair.Value, map);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { placing = wasPlacing; }
            if (!placing)
            {
                foreach (Component c in placed.ToArray()) if (!c.destroyed && c.go.activeInHierarchy) Wake(c);
                placed.Clear();
            }
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            map[src] = go;
            go.tag = src.tag; go.layer = src.layer; go.activeSelfValue = src.activeSelfValue;
            Transform t = go.transform, st = src.transform;
            map[st] = t;
            if (parent != null) { parent.children.Add(t); SetParentField(t, parent); }
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                CopyFields(c, n);
                go.components.Add(n);
                map[c] = n;
                ComponentAdded(n);
            }
            foreach (Transform child in st.children.ToArray()) if (!child.destroyed) CopyTree(child.gameObject, t, map);
            return go;
        }

        static readonly FieldInfo parentField = typeof(Transform).GetField("m_parent", BindingFlags.Instance | BindingFlags.NonPublic);
        static void SetParentField(Transform t, Transform parent) { parentField.SetValue(t, parent); }

        static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly) yield return f;
        }

        static void CopyFields(Component from, Component to)
        {
            // Unity's Instantiate copies only serialized fields (public ones or those marked
            // SerializeField), while this stub copies every instance field, private and
            // non-serialized ones too, skipping only delegates and readonly fields; arrays and
            // generic collections are copied only one level deep, where Unity's serializer also
            // copies nested serializable data.
            foreach (FieldInfo f in CopiedFields(from.GetType()))
            {
                object v = f.GetValue(from);
                if (v is Array) v = ((Array)v).Clone();
                else if (v != null && v.GetType().IsGenericType && v is ICollection && !(v is Object))
                {
                    try { v = Activator.CreateInstance(v.GetType(), v); } catch (MissingMethodException) { }
                }
                f.SetValue(to, v);
            }
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in CopiedFields(c.GetType()))
            {
                Object v = f.GetValue(c) as Object;
                Object n;
                if (!ReferenceEquals(v, null) && map.TryGetValue(v, out n)) f.SetValue(c, n);
            }
        }

        // ---- messages ----

        static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

        /// <summary>The methods of that name on the most derived class that has one, private ones too.</summary>
        internal static MethodInfo[] FindMethods(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo[] found;
            if (methodCache.TryGetValue(key, out found)) return found;
            found = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToArray();
                if (ms.Length > 0) { found = ms; break; }
            }
            methodCache[key] = found;
            return found;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            return FindMethods(type, name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
        }

        /// <summary>Calls a message; an exception is logged and the caller goes on, as Unity does.</summary>
        static object Invoke(Component c, MethodInfo m, object value, bool withValue)
        {
            try
            {
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    object a = withValue ? value : null;
                    if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
                    args = new[] { a };
                }
                object r = m.Invoke(c, args);
                if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
                return r;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        static void Call(Component c, string name)
        {
            MethodInfo m = FindMethods(c.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m != null) Invoke(c, m, null, false);
        }

        /// <summary>SendMessage: every script on the object with that method gets it. True if one did.</summary>
        internal static bool Send(GameObject go, string name, object value, bool requireActive)
        {
            if (go.destroyed || (requireActive && !go.activeInHierarchy)) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo[] ms = FindMethods(c.GetType(), name);
                if (ms.Length == 0) continue;
                MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (value != null ? 1 : 0)) ?? ms[0];
                if (value != null && m.GetParameters().Length == 1 && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) continue;
                received = true;
                Invoke(c, m, value, true);
            }
            return received;
        }

        /// <summary>Sends a message to every active object (OnApplicationPause, OnLevelWasLoaded...).</summary>
        public static void SendToAll(string name, object value = null)
        {
            foreach (GameObject go in SceneObjects()) if (go.activeInHierarchy) Send(go, name, value, true);
        }

        /// <summary>The app goes to the background (true) or comes back (false).</summary>
        public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused); }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            Type t;
            if (typeCache.TryGetValue(name, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                t = types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) break;
            }
            return typeCache[name] = t;
        }

        internal static IEnumerable<Type> RequiredComponents(Type type)
        {
            return type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>().Select(r => r.m_Type0).Where(x => x != null);
        }

        // ---- coroutines and invokes ----

        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        class PendingInvoke { public MonoBehaviour owner; public string name; public float at, rate; }
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            Advance(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
                object w = c.routine.Current;
                if (w is IEnumerator) w = StartCoroutine(c.owner, (IEnumerator)w);
                c.waitFor = w;
                c.resumeAt = w is WaitForSeconds ? Time.time + ((WaitForSeconds)w).seconds : 0f;
                c.yieldFrame = Time.frameCount;
            }
            catch (Exception e) { c.done = true; Debug.LogException(e); }
        }

        static void ResumeCoroutines(int phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.stopped) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.stopped = true; continue; }
                object w = c.waitFor;
                int wantPhase = w is WaitForFixedUpdate ? 0 : w is WaitForEndOfFrame ? 2 : 1;
                if (wantPhase != phase || (c.yieldFrame == Time.frameCount && phase != 2)) continue;
                if (w is WaitForSeconds && Time.time < c.resumeAt) continue;
                if (w is Coroutine && !((Coroutine)w).done && !((Coroutine)w).stopped) continue;
                if (w != null && !(w is YieldInstruction && !(w is AsyncOperation)))
                {
                    PropertyInfo isDone = w.GetType().GetProperty("isDone");
                    if (isDone != null && !(bool)isDone.GetValue(w)) continue;
                }
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done || c.stopped);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            if (owner == null) return;
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && (methodName == null || c.methodName == methodName)) c.stopped = true;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines) if (c.owner == owner && c.routine == routine) c.stopped = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            invokes.Add(new PendingInvoke { owner = owner, name = name, at = Time.time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(i => i.owner == owner && (name == null || i.name == name));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return invokes.Any(i => i.owner == owner && (name == null || i.name == name));
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.at > Time.time + 1e-4f) continue;
                if (i.rate < 0) invokes.Remove(i); else i.at += Math.Max(i.rate, frameDelta * Time.timeScale);
                MethodInfo m = FindMethod(i.owner.GetType(), i.name);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                else Invoke(i.owner, m, null, false);
            }
        }

        // ---- the frame loop ----

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            // Unity's realtimeSinceStartup follows the wall clock, while here it grows by exactly
            // frameDelta each frame, whatever the real time taken or the time scale.
            Time.realtimeSinceStartup += frameDelta;
            Time.time += Time.deltaTime;
            BeginInput();

            foreach (Component c in Behaviours())
            {
                if (c.started || !((Behaviour)c).isActiveAndEnabled || !c.awoken) continue;
                c.started = true;
                Call(c, "Start");
            }
            // Unity may run FixedUpdate zero, one or several times a frame on its own fixed
            // timestep, while this stub runs it exactly once per frame, before Update.
            foreach (Component c in Behaviours()) if (((Behaviour)c).isActiveAndEnabled) Call(c, "FixedUpdate");
            ResumeCoroutines(0);
            foreach (Component c in Behaviours()) if (c.started && ((Behaviour)c).isActiveAndEnabled) Call(c, "Update");
            RunInvokes();
            ResumeCoroutines(1);
            if (onFrame != null) onFrame(Time.deltaTime);
            foreach (Component c in Behaviours()) if (c.started && ((Behaviour)c).isActiveAndEnabled) Call(c, "LateUpdate");
            // Unity calls OnGUI several times a frame, once for each GUI event such as layout,
            // repaint and input, while this stub calls it once per frame.
            foreach (Component c in Behaviours()) if (c.started && ((Behaviour)c).isActiveAndEnabled) Call(c, "OnGUI");
            ResumeCoroutines(2);

            foreach (PendingDestroy d in destroyQueue.ToArray())
                if (d.at <= Time.time + 1e-4f) { destroyQueue.Remove(d); DestroyNow(d.target); }
            if (pendingLevel != null) LoadPendingLevel();
            EndInput();
        }

        /// <summary>Runs frames for that many seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / frameDelta - 1e-4);
            for (int i = 0; i < n && !quitRequested; i++) Step();
        }
        public static void Step(int frames) { for (int i = 0; i < frames && !quitRequested; i++) Step(); }

        static List<Component> Behaviours()
        {
            var list = new List<Component>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed)
                    foreach (Component c in go.components) if (c is MonoBehaviour && !c.destroyed) list.Add(c);
            return list;
        }

        // ---- levels ----

        internal static string pendingLevel;
        static AsyncOperation pendingLoad;
        internal static float levelLoadTime;

        internal static AsyncOperation RequestLevel(string name)
        {
            Log("LoadLevel " + name);
            pendingLevel = name;
            pendingLoad = new AsyncOperation();
            return pendingLoad;
        }

        internal static string LevelName(int index)
        {
            return index >= 0 && index < levels.Count ? levels[index] : index.ToString();
        }

        static void LoadPendingLevel()
        {
            string name = pendingLevel;
            AsyncOperation op = pendingLoad;
            pendingLevel = null; pendingLoad = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            // Unity refuses, with an error, a level that is not in the build settings, while this
            // stub accepts any name and appends it to levels, so it gets the next index.
            if (!levels.Contains(name)) levels.Add(name);
            Application.loadedLevelName = name;
            Application.loadedLevel = levels.IndexOf(name);
            levelLoadTime = Time.time;
            if (onLevelLoaded != null) Place(() => onLevelLoaded(name));
            op.isDone = true;
            SendToAll("OnLevelWasLoaded", Application.loadedLevel);
        }

        // ---- resources ----

        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Gives a prefab path the object that prefab would hold. The builder's objects are assets: they
        /// are not in the scene and get no messages; Instantiate copies them into the scene.
        /// </summary>
        public static GameObject SetPrefab(string path, Func<GameObject> build)
        {
            bool was = creatingAsset;
            creatingAsset = true;
            try { return prefabs[path] = build(); }
            finally { creatingAsset = was; }
        }

        internal static Object LoadResource(string path, Type type)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab))
                return type == null || type == typeof(GameObject) || type == typeof(Object) ? prefab
                    : typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
            string key = path + "|" + (type == null ? "" : type.Name);
            Object o;
            if (loaded.TryGetValue(key, out o)) return o;
            string dir = Path.Combine(dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileName(f) == Path.GetFileName(path) || Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file != null)
            {
                // A file found on disk under Resources only ever becomes a TextAsset here, and
                // asking for any other type gives null, while Unity can load many asset types from
                // Resources.
                if (type != null && type != typeof(TextAsset) && type != typeof(Object)) return null;
                o = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            else if (type == typeof(TextAsset)) return null;
            else
            {
                // Unity's Resources.Load returns null for a path with no asset, while this stub
                // makes up an empty asset of the requested or guessed type for any unknown path,
                // unless a TextAsset was asked for, and caches it under the path and type.
                if (type == null || type == typeof(Object)) type = UntypedAssetType(path);
                bool was = creatingAsset;
                creatingAsset = true;
                try
                {
                    if (type == typeof(GameObject)) o = new GameObject(Path.GetFileName(path));
                    else if (typeof(Component).IsAssignableFrom(type)) o = new GameObject(Path.GetFileName(path), type).GetComponent(type);
                    else { o = (Object)Activator.CreateInstance(type, true); o.name = Path.GetFileName(path); }
                }
                finally { creatingAsset = was; }
            }
            loaded[key] = o;
            return o;
        }

        /// <summary>The type of an asset loaded without one: sounds live under Audio/, and the pet's
        /// animator controller is BrainlingController; everything else is a prefab.</summary>
        static Type UntypedAssetType(string path)
        {
            if (path.StartsWith("Audio/")) return typeof(AudioClip);
            if (path.EndsWith("Controller")) return typeof(RuntimeAnimatorController);
            return typeof(GameObject);
        }

        // ---- input ----

        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>(), keysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();
        static readonly List<Touch> pendingTouches = new List<Touch>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        /// <summary>Presses a key: down during the next frame, up during the one after.</summary>
        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }
        public static void PressKey(string key) { PressKey(ParseKey(key)); }

        /// <summary>A touch seen during the next frame (screen position in pixels).</summary>
        public static void Touch(Vector2 position, TouchPhase phase, int fingerId = 0)
        {
            // Unity's tapCount counts quick successive taps, while this stub always reports 1 and
            // gives every touch frameDelta as its deltaTime.
            pendingTouches.Add(new Touch { position = position, phase = phase, fingerId = fingerId, tapCount = 1, deltaTime = frameDelta });
        }

        internal static KeyCode ParseKey(string key)
        {
            KeyCode k;
            if (Enum.TryParse(key, true, out k)) return k;
            switch (key.ToLowerInvariant())
            {
                case "escape": case "esc": case "back": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            return KeyCode.None;
        }

        static void BeginInput()
        {
            foreach (KeyCode k in keysHeld.ToArray()) if (!pendingKeys.Contains(k)) { keysHeld.Remove(k); keysUp.Add(k); }
            foreach (KeyCode k in pendingKeys) { keysDown.Add(k); keysHeld.Add(k); }
            pendingKeys.Clear();
            touches.Clear(); touches.AddRange(pendingTouches); pendingTouches.Clear();
        }

        static void EndInput() { keysDown.Clear(); keysUp.Clear(); }
    }
}
