// Stand-in for the Unity engine: the frame loop (Engine), the scene's bookkeeping, Time and Application.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The engine's own part: what Unity's player loop does, driven by the start program.</summary>
    public static class Engine
    {
        /// <summary>What GUI.Label and Graphics.DrawTexture drew during the last finished frame.</summary>
        public static List<string> Drawn { get; private set; } = new List<string>();

        /// <summary>Exceptions thrown by the game's callbacks (logged and skipped, as Unity does).</summary>
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        internal static List<string> drawing = new List<string>();

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Frame(float deltaTime)
        {
            Scene.inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                Input.BeginFrame();
                drawing = new List<string>();

                // Only Start, Update, LateUpdate and OnPostRender are sent in a frame. No
                // FixedUpdate, coroutines or physics run, as they would in Unity's player loop.
                List<MonoBehaviour> bs = Scene.LiveBehaviours();
                foreach (MonoBehaviour b in bs)
                {
                    if (b.started || !Scene.IsLive(b)) continue;
                    b.started = true;
                    Scene.Send(b, "Start");
                }
                foreach (MonoBehaviour b in bs)
                    if (b.started && Scene.IsLive(b)) Scene.Send(b, "Update");
                foreach (MonoBehaviour b in Scene.LiveBehaviours())
                    if (b.started && Scene.IsLive(b)) Scene.Send(b, "LateUpdate");

                // Animations advance here, after LateUpdate. In Unity they are evaluated between
                // Update and LateUpdate, so a LateUpdate that moves an animated object here is
                // overwritten by the animation.
                foreach (Animation a in Scene.FindAll<Animation>())
                    if (a.enabled) a.Advance(Time.deltaTime);

                foreach (Camera cam in Scene.Cameras())
                {
                    foreach (Component c in cam.gameObject.components.ToArray())
                    {
                        MonoBehaviour b = c as MonoBehaviour;
                        if (b != null && Scene.IsLive(b)) Scene.Send(b, "OnPostRender");
                    }
                }
                Drawn = drawing;

                Scene.RunDestroys();
                Application.RunPendingLoad();
            }
            finally
            {
                Scene.inFrame = false;
            }
        }

        /// <summary>The keyboard's stand-in: a key goes down or up; the next frame sees the edge.</summary>
        public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }

        /// <summary>Where the mouse (or a touch) is, in pixels from the bottom left.</summary>
        public static void SetMousePosition(Vector3 position) { Input.SetMousePosition(position); }

        /// <summary>Destroys every object and clears keys, time and engine state. PlayerPrefs stay.</summary>
        public static void Reset()
        {
            Scene.Clear();
            Input.Reset();
            Time.Reset();
            Application.Reset();
            Screen.Reset();
            Resources.Reset();
            Random.Reset();
            Drawn = new List<string>();
            drawing = new List<string>();
            Exceptions.Clear();
        }
    }

    /// <summary>The scene: every live GameObject, the destroys asked for, pending invokes.</summary>
    internal static class Scene
    {
        internal static bool inFrame;
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();

        internal static void Register(GameObject go) { _objects.Add(go); }

        internal static List<GameObject> Objects()
        {
            List<GameObject> list = new List<GameObject>(_objects.Count);
            foreach (GameObject go in _objects)
                if (!go.destroyed) list.Add(go);
            return list;
        }

        internal static List<Object> FindAll(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in Objects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { list.Add(go); continue; }
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list;
        }

        internal static List<T> FindAll<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Object o in FindAll(typeof(T))) list.Add((T)o);
            return list;
        }

        internal static List<Camera> Cameras()
        {
            List<Camera> list = FindAll<Camera>();
            list.RemoveAll(c => !c.enabled);
            list.Sort((a, b) => a.depth != b.depth ? a.depth.CompareTo(b.depth) : a.id.CompareTo(b.id));
            return list;
        }

        internal static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in Objects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && IsLive(b)) list.Add(b);
                }
            }
            return list;
        }

        internal static bool IsLive(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.awoken && b.gameObject != null && !b.gameObject.destroyed
                && b.gameObject.inScene && b.gameObject.activeInHierarchy;
        }

        /// <summary>Calls a message of the game's behaviour, if it has one; an exception is logged, as Unity does.</summary>
        internal static void Send(MonoBehaviour b, string method)
        {
            MethodInfo m = Messages.Find(b.GetType(), method);
            // Only messages without parameters are called. Unity also delivers messages that take
            // an argument, such as OnApplicationPause(bool), which this stub never calls.
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                Messages.Invoke(m, b, new object[0]);
            }
            catch (Exception e)
            {
                Engine.Exceptions.Add(e);
                Debug.LogError(e.GetType().Name + ": " + e.Message + " (in " + b.GetType().Name + "." + method + ")\n" + e.StackTrace);
            }
        }

        internal static List<GameObject> ActiveSubtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            Collect(go, list);
            list.RemoveAll(g => !g.activeInHierarchy);
            return list;
        }

        private static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform c in go.transform.children) Collect(c.gameObject, list);
        }

        /// <summary>Runs Awake/OnEnable on objects that became active, OnDisable on those that stopped being so.</summary>
        internal static void ActivationChanged(List<GameObject> before, List<GameObject> after)
        {
            HashSet<GameObject> was = new HashSet<GameObject>(before);
            HashSet<GameObject> now = new HashSet<GameObject>(after);
            foreach (GameObject go in before)
            {
                if (now.Contains(go)) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && !b.destroyed && b.onEnableCalled)
                    {
                        b.onEnableCalled = false;
                        Send(b, "OnDisable");
                    }
                }
            }
            foreach (GameObject go in after)
            {
                if (was.Contains(go)) continue;
                Wake(go);
            }
        }

        // Awake (once) and OnEnable on the behaviours of an object active in the scene.
        internal static void Wake(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null) WakeBehaviour(b);
            }
        }

        private static void WakeBehaviour(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Send(b, "OnEnable");
            }
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null) WakeBehaviour(b);
        }

        internal static void EnabledChanged(Behaviour be)
        {
            MonoBehaviour b = be as MonoBehaviour;
            if (b == null || b.destroyed || b.gameObject == null || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) WakeBehaviour(b);
            else if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void RequestDestroy(Object o, float at)
        {
            _destroys.Add(new KeyValuePair<Object, float>(o, at));
        }

        internal static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = _destroys.FindAll(p => p.Value <= Time.time);
            _destroys.RemoveAll(p => p.Value <= Time.time);
            foreach (KeyValuePair<Object, float> p in due)
                if (!p.Key.destroyed) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>();
                Collect(go, all);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        EndBehaviour(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                    _objects.Remove(g);
                }
                return;
            }
            Component comp = o as Component;
            if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
                EndBehaviour(comp);
                comp.destroyed = true;
                if (comp.gameObject != null) comp.gameObject.components.Remove(comp);
                return;
            }
            o.destroyed = true;
        }

        private static void EndBehaviour(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.destroyed) return;
            if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Send(b, "OnDisable");
            }
            if (b.awoken) Send(b, "OnDestroy");
        }

        internal static void LoadLevel()
        {
            foreach (GameObject go in Objects())
                if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
        }

        internal static void Clear()
        {
            foreach (GameObject go in Objects())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            _objects.Clear();
            _destroys.Clear();
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject;
            if (srcRoot == null && original is Component) srcRoot = ((Component)original).gameObject;
            if (srcRoot == null)
            {
                Object copy = (Object)Cloning.ShallowClone(original);
                copy.NewIdentity();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> made = new List<GameObject>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObject(srcRoot, null, map, made, pairs);
            root.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs)
                Cloning.FixReferences(p.Key, p.Value, map);

            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;

            foreach (GameObject go in made)
            {
                go.inScene = true;
                Register(go);
            }
            foreach (GameObject go in made)
                if (!go.destroyed && go.activeInHierarchy) Wake(go);

            return (Object)map[original];
        }

        private static GameObject CloneObject(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> made, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, false);
            made.Add(go);
            map[src] = go;
            map[src.transform] = go.transform;
            go.tag = src.tag;
            go.layer = src.layer;
            go.active = src.active;
            go.transform.SetParent(parent, false);
            go.transform.CopyLocal(src.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                // MemberwiseClone copies every field, private and non-serialized ones included.
                // CopyValue then copies dictionaries and the game's plain classes too. Unity's
                // Instantiate copies only serialized fields.
                Component copy = (Component)Cloning.ShallowClone(c);
                copy.NewIdentity();
                Behaviour b = copy as Behaviour;
                if (b != null) { b.awoken = false; b.started = false; b.onEnableCalled = false; }
                go.AttachComponent(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.children)
                CloneObject(child.gameObject, go.transform, map, made, pairs);
            return go;
        }
    }

    /// <summary>Copies of components for Instantiate: references inside the copied hierarchy point at the copies.</summary>
    internal static class Cloning
    {
        private static readonly MethodInfo _memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static object ShallowClone(object o) { return _memberwiseClone.Invoke(o, null); }

        internal static void FixReferences(Component source, Component c, Dictionary<object, object> map)
        {
            c.CopyEngineState(source, map);

            Dictionary<object, object> memo = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.FieldType.IsValueType) continue;
                    object v = f.GetValue(c);
                    object nv = CopyValue(v, map, memo);
                    if (!ReferenceEquals(v, nv)) f.SetValue(c, nv);
                }
            }
        }

        // A field's value in the copy: objects of the copied hierarchy are remapped; containers and the
        // game's plain data classes are copied, so that a copy does not share them with its original.
        internal static object CopyValue(object v, Dictionary<object, object> map, Dictionary<object, object> memo)
        {
            if (v == null || v is string || v is Delegate || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            object done;
            if (map.TryGetValue(v, out done)) return done;
            if (v is Object) return v;
            Type type = v.GetType();
            if (type.IsValueType) return v;
            if (memo.TryGetValue(v, out done)) return done;

            Array arr = v as Array;
            if (arr != null)
            {
                Array na = (Array)arr.Clone();
                memo[v] = na;
                if (arr.Rank == 1)
                    for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, memo), i);
                return na;
            }
            if (type.IsGenericType && type.GetConstructor(Type.EmptyTypes) != null)
            {
                System.Collections.IDictionary dict = v as System.Collections.IDictionary;
                if (dict != null)
                {
                    System.Collections.IDictionary nd = (System.Collections.IDictionary)Activator.CreateInstance(type);
                    memo[v] = nd;
                    foreach (System.Collections.DictionaryEntry e in dict) nd[e.Key] = CopyValue(e.Value, map, memo);
                    return nd;
                }
                System.Collections.IList list = v as System.Collections.IList;
                if (list != null)
                {
                    System.Collections.IList nl = (System.Collections.IList)Activator.CreateInstance(type);
                    memo[v] = nl;
                    foreach (object item in list) nl.Add(CopyValue(item, map, memo));
                    return nl;
                }
            }
            if (!IsPlainData(type)) return v;
            object copy = ShallowClone(v);
            memo[v] = copy;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object fv = f.GetValue(copy);
                    object nv = CopyValue(fv, map, memo);
                    if (!ReferenceEquals(fv, nv)) f.SetValue(copy, nv);
                }
            }
            return copy;
        }

        // Serializable classes, and the game's own plain classes outside its data tree (Neuron), are copied.
        private static bool IsPlainData(Type type)
        {
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly) return true;
            string asm = type.Assembly.GetName().Name;
            if (asm.StartsWith("System") || asm == "mscorlib" || asm == "netstandard" || asm == "UnityEngine") return false;
            for (Type t = type; t != null; t = t.BaseType)
                if (t.Name == "Neuron") return false;
            return true;
        }
    }

    public static class Time
    {
        private static float _timeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Internal here, unlike Unity, where Time.time is public. Game code cannot read it through
        /// this stub.
        /// </summary>
        internal static float time { get; private set; }   // game time: the delays of Destroy
        /// <summary>
        /// Grows only by the deltas given to Engine.Frame, not by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Mathf.Max(0f, value); }
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * _timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            _timeScale = 1f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            realtimeSinceStartup = 0f;
        }
    }

    /// <summary>
    /// A subset of Unity's members, with Unity's numbers.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static string _pendingLevel;

        /// <summary>
        /// These values and platform are fixed, where Unity reports the running player.
        /// internetReachability below is settable here, though it is read-only in Unity.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isWebPlayer { get { return false; } }
        /// <summary>The build the game's data describes: a mobile one.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool runInBackground { get; set; }
        public static string loadedLevelName { get; private set; } = string.Empty;
        /// <summary>Settable by a test: the device's connection.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Destroys every root object not kept by DontDestroyOnLoad (at the end of the frame, when called in one).</summary>
        public static void LoadLevel(string name)
        {
            if (Scene.inFrame) { _pendingLevel = name; return; }
            DoLoad(name);
        }

        /// <summary>
        /// No scene content is loaded: the root objects not kept are destroyed and the name is
        /// recorded. The name is not checked against any list of levels.
        /// </summary>
        private static void DoLoad(string name)
        {
            Scene.LoadLevel();
            loadedLevelName = name;
        }

        internal static void RunPendingLoad()
        {
            if (_pendingLevel == null) return;
            string name = _pendingLevel;
            _pendingLevel = null;
            DoLoad(name);
        }

        internal static void Reset()
        {
            _pendingLevel = null;
            loadedLevelName = string.Empty;
            runInBackground = false;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        internal const int DefaultWidth = 1024, DefaultHeight = 768;
        /// <summary>
        /// Settable and fixed at 1024 by 768 by default. In Unity, Screen.width and Screen.height
        /// are read-only and report the real display.
        /// </summary>
        public static int width { get; set; } = DefaultWidth;
        public static int height { get; set; } = DefaultHeight;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void Reset()
        {
            width = DefaultWidth;
            height = DefaultHeight;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true, whatever the build.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    /// <summary>The device's storage, in memory. It survives Engine.Reset.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only and lost when the process ends. Unity's Save, DeleteKey and
        /// DeleteAll are not present.
        /// </summary>
        private static readonly Dictionary<string, object> _store = new Dictionary<string, object>();

        public static bool HasKey(string key) { return _store.ContainsKey(key); }

        public static void SetString(string key, string value) { _store[key] = value; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return _store.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetInt(string key, int value) { _store[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return _store.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetFloat(string key, float value) { _store[key] = value; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return _store.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }
    }
}
