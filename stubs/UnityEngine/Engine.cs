// Stand-in for the game engine's player loop: scene loading with code-built scenes, messages
// (Awake, OnEnable, Start, Update, ...), frames on virtual time, coroutines, Invoke timers,
// destruction at the end of a frame, instantiation with references remapped, and logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Timer { public MonoBehaviour target; public string method; public float time; public float repeat; }
        class Scene { public string name; public int index; public Action build; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> later = new List<Action>();
        static readonly Dictionary<string, Scene> scenes = new Dictionary<string, Scene>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static int order;
        static string pendingScene;
        static bool building;

        /// <summary>Every line logged, with its prefix, e.g. "[log] text".</summary>
        public static readonly List<string> Logs = new List<string>();
        /// <summary>Whether log lines are also written to the console.</summary>
        public static bool Echo = true;
        public static bool QuitRequested { get; private set; }
        public static string CurrentScene { get; private set; }
        public static int CurrentSceneIndex { get; private set; } = -1;
        public static bool Building { get { return building; } }

        internal static int NextOrder() { return ++order; }

        public static void Log(string prefix, string message)
        {
            var line = "[" + prefix + "] " + message;
            lock (Logs) Logs.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        /// <summary>Runs an action at the start of the next frame.</summary>
        public static void Later(Action action) { lock (later) later.Add(action); }

        // ---- scenes -------------------------------------------------------------------------

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            scenes[name] = new Scene { name = name, index = buildIndex, build = build };
        }

        internal static void RequestScene(string name) { pendingScene = name; }
        internal static void RequestScene(int index)
        {
            var s = scenes.Values.FirstOrDefault(x => x.index == index);
            if (s == null) { Debug.LogError("Scene with build index " + index + " couldn't be loaded"); return; }
            pendingScene = s.name;
        }

        /// <summary>Unloads the current scene and builds the named one at once.</summary>
        public static void LoadScene(string name)
        {
            Scene scene;
            if (!scenes.TryGetValue(name, out scene))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            // Loading finishes within this call, while Unity's SceneManager.LoadScene completes in
            // the next frame; RequestScene gives that timing by leaving the load to the end of
            // Step.
            UnloadAll();
            CurrentScene = scene.name;
            CurrentSceneIndex = scene.index;
            Log("scene", scene.name);
            building = true;
            try { scene.build(); }
            finally { building = false; }
            var comps = objects.Where(o => !o.destroyed && !o.IsPrefab).SelectMany(o => o.components).OrderBy(c => c.order).ToList();
            foreach (var c in comps) AwakeAndEnable(c);
            foreach (var c in comps.OfType<MonoBehaviour>().ToList())
                if (!c.destroyed && c.awoken && c.gameObject.activeInHierarchy) Send(c, "OnLevelWasLoaded", scene.index);
        }

        /// <summary>Destroys every object (with OnDisable/OnDestroy) and forgets timers and coroutines.</summary>
        public static void UnloadAll()
        {
            // Every live object is destroyed, with no exception for objects meant to survive a
            // load, whereas Unity keeps those passed to DontDestroyOnLoad when a scene loads.
            for (int pass = 0; pass < 3 && objects.Any(o => !o.destroyed); pass++)
            {
                var all = objects.Where(o => !o.destroyed).ToList();
                foreach (var go in all.Where(o => o.transform.parent == null)) DestroyNow(go);
            }
            objects.Clear();
            coroutines.Clear();
            timers.Clear();
            destroyQueue.Clear();
        }

        /// <summary>For tests: forgets everything and starts from a clean engine.</summary>
        public static void Reset()
        {
            UnloadAll();
            lock (later) later.Clear();
            pendingScene = null;
            QuitRequested = false;
            CurrentScene = null;
            CurrentSceneIndex = -1;
            Time.Reset();
            Input.Clear();
            PlayerPrefs.Reload();
            lock (Logs) Logs.Clear();
        }

        // ---- objects ------------------------------------------------------------------------

        internal static void Register(GameObject go) { objects.Add(go); }

        public static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed && !o.IsPrefab).ToList(); }

        /// <summary>Holds a game object as a prefab: outside the scene, no messages, not found.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.markedPrefab = true;
            return go;
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components)
                .Where(c => !c.destroyed && type.IsInstanceOfType(c))
                .OrderBy(c => c.order).Cast<Object>().ToList();
        }

        internal static GameObject Find(string path)
        {
            bool rooted = path.StartsWith("/");
            var parts = path.Trim('/').Split('/');
            foreach (var go in objects)
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                var t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parent;
                    ok = t != null && t.gameObject.name == parts[i];
                }
                if (ok && rooted && t.parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }

        internal static void Reparent(Transform t, Transform newParent)
        {
            bool wasActive = t.gameObject.activeInHierarchy;
            if (t.parentRef != null) t.parentRef.children.Remove(t);
            t.parentRef = newParent;
            if (newParent != null) newParent.children.Add(t);
            bool isActive = t.gameObject.activeInHierarchy;
            if (wasActive != isActive && !building) HierarchyChanged(t.gameObject, isActive);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (building || c.gameObject.IsPrefab) return;
            AwakeAndEnable(c);
        }

        static void AwakeAndEnable(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour) Send(c, "Awake");
            }
            var b = c as Behaviour;
            if (b != null && b.enabledFlag && !c.destroyed && c.gameObject.activeInHierarchy && !c.everEnabled)
            {
                c.everEnabled = true;
                SendEnable(b);
            }
        }

        static void SendEnable(Behaviour b)
        {
            var hook = b as IEngineHooks;
            if (hook != null) hook.Enabled();
            if (b is MonoBehaviour) Send(b, "OnEnable");
        }

        static void SendDisable(Behaviour b)
        {
            var hook = b as IEngineHooks;
            if (hook != null) hook.Disabled();
            if (b is MonoBehaviour) Send(b, "OnDisable");
        }

        internal static void SetActive(GameObject go, bool value)
        {
            bool was = go.activeInHierarchy;
            go.activeSelfFlag = value;
            bool now = go.activeInHierarchy;
            if (was != now && !building) HierarchyChanged(go, now);
        }

        static void HierarchyChanged(GameObject go, bool active)
        {
            var list = new List<GameObject> { go };
            foreach (var child in go.transform.children.ToList()) CollectActive(child, list);
            if (active)
            {
                foreach (var c in list.SelectMany(g => g.components).ToList())
                {
                    if (c.destroyed || !c.gameObject.activeInHierarchy) continue;
                    if (!c.awoken) { c.everEnabled = false; AwakeAndEnable(c); continue; }
                    var b = c as Behaviour;
                    if (b != null && b.enabledFlag) { c.everEnabled = true; SendEnable(b); }
                }
            }
            else
            {
                foreach (var c in list.SelectMany(g => g.components).ToList())
                {
                    var b = c as Behaviour;
                    if (b != null && b.enabledFlag && c.awoken && !c.destroyed) SendDisable(b);
                    var m = c as MonoBehaviour;
                    if (m != null) StopCoroutines(m);
                }
            }
        }

        static void CollectActive(Transform t, List<GameObject> list)
        {
            if (!t.gameObject.activeSelfFlag) return;
            list.Add(t.gameObject);
            foreach (var c in t.children.ToList()) CollectActive(c, list);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            b.enabledFlag = value;
            if (building || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { AwakeAndEnable(b); return; }
            if (value) { b.everEnabled = true; SendEnable(b); }
            else SendDisable(b);
        }

        internal static void QueueDestroy(Object obj, float delay) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                // Destroying a Transform here destroys its whole game object; Unity refuses to
                // destroy a Transform component and logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
                return;
            }
            var all = new List<GameObject>();
            CollectAll(go.transform, all);
            foreach (var g in all)
            {
                bool active = g.activeInHierarchy;
                foreach (var c in g.components.ToList()) DestroyComponent(c, active);
            }
            foreach (var g in all) g.destroyed = true;
            if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
        }

        static void DestroyComponent(Component c, bool active)
        {
            var b = c as Behaviour;
            if (b != null && active && b.enabledFlag && c.awoken) SendDisable(b);
            var m = c as MonoBehaviour;
            if (m != null)
            {
                StopCoroutines(m);
                timers.RemoveAll(t => t.target == m);
                if (c.awoken) Send(m, "OnDestroy");
            }
            c.destroyed = true;
        }

        static void CollectAll(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (var c in t.children.ToList()) CollectAll(c, list);
        }

        // ---- instantiate --------------------------------------------------------------------

        internal static Object Clone(Object original, Transform parent, Vector3? position)
        {
            var sourceGo = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = building;
            building = true;
            GameObject clone;
            try
            {
                clone = CloneTree(sourceGo, map);
                clone.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
                if (parent != null) Reparent(clone.transform, parent);
                if (position.HasValue) clone.transform.position = position.Value;
            }
            finally { building = wasBuilding; }
            if (!building)
            {
                var all = new List<GameObject>();
                CollectAll(clone.transform, all);
                foreach (var c in all.SelectMany(g => g.components).OrderBy(c => c.order).ToList()) AwakeAndEnable(c);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.activeSelfFlag = src.activeSelfFlag;
            go.tag = src.tag;
            go.components.Clear();
            map[src] = go;
            foreach (var c in src.components.Where(c => !c.destroyed))
            {
                var copy = go.AddComponentInternal(c.GetType());
                map[c] = copy;
            }
            var st = src.transform;
            var dt = go.transform;
            dt.localPosition = st.localPosition;
            dt.localScale = st.localScale;
            dt.localEulerAngles = st.localEulerAngles;
            foreach (var child in st.children.ToList())
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentRef = dt;
                dt.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            bool engineType = src.GetType().Assembly == typeof(Engine).Assembly;
            for (var type = src.GetType(); type != null && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                if (type == typeof(Transform)) continue;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // A value that is not a mapped engine object, array, List or IRemappable is
                    // copied by reference, so a Dictionary or plain class instance ends up shared
                    // by original and clone; Unity's Instantiate leaves an unserializable field
                    // such as a Dictionary at the clone's own initial value and deep-copies
                    // serializable class instances.
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
            if (src is Behaviour) ((Behaviour)dst).enabledFlag = ((Behaviour)src).enabledFlag;
        }

        internal static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (value is Object && map.TryGetValue(value, out mapped)) return mapped;
            var arr = value as Array;
            if (arr != null)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            var cloneable = value as IRemappable;
            if (cloneable != null) return cloneable.Remap(map);
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(Remap(item, map));
                return list;
            }
            return value;
        }

        // ---- messages -----------------------------------------------------------------------

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo m;
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
                methodCache[key] = m;
            }
            return m;
        }

        /// <summary>Sends a message by name; an exception is logged and the caller goes on.</summary>
        public static void Send(Component c, string method, params object[] args)
        {
            var m = FindMethod(c.GetType(), method, args.Length);
            if (m == null) return;
            var result = Guard(() => m.Invoke(c, args));
            var routine = result as IEnumerator;
            if (routine != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, routine);
        }

        internal static object Call(Component c, string method, object[] args)
        {
            var m = FindMethod(c.GetType(), method, args.Length);
            if (m == null) { Debug.LogError("Method '" + method + "' not found on " + c.GetType().Name); return null; }
            return m.Invoke(c, args);
        }

        /// <summary>Runs an action, logging an exception instead of letting it through.</summary>
        public static object Guard(Func<object> action)
        {
            try { return action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Log("error", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
                return null;
            }
        }

        public static void Guard(Action action) { Guard(() => { action(); return null; }); }

        /// <summary>Sends a message to every active component of the scene.</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (var c in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().OrderBy(c => c.order).ToList())
                if (!c.destroyed && c.awoken) Send(c, method, args);
        }

        // ---- coroutines and timers ----------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more = false;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                Log("error", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
            if (!more) { co.finished = true; return; }
            var current = co.routine.Current;
            int frame = Time.frameCount + 1;
            // Any yielded value other than the kinds checked below, such as null or a
            // WaitForEndOfFrame, resumes on the next frame; Unity resumes a WaitForEndOfFrame at
            // the end of the current frame instead.
            if (current is WaitForSeconds)
            {
                float until = Time.time + ((WaitForSeconds)current).seconds;
                co.ready = () => Time.time >= until - 0.0001f;
            }
            else if (current is Coroutine)
            {
                var other = (Coroutine)current;
                co.ready = () => other.Done;
            }
            else if (current is IEnumerator)
            {
                var other = StartCoroutine(co.owner, (IEnumerator)current);
                co.ready = () => other == null || other.Done;
            }
            else if (current is WaitUntil)
            {
                var p = ((WaitUntil)current).predicate;
                co.ready = () => p();
            }
            else if (current is WWW)
            {
                var w = (WWW)current;
                co.ready = () => w.isDone;
            }
            else co.ready = () => Time.frameCount >= frame;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner)) co.stopped = true;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && c.routine == routine)) co.stopped = true;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            timers.Add(new Timer { target = target, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            timers.RemoveAll(t => t.target == target && (method == null || t.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return timers.Any(t => t.target == target && t.method == method);
        }

        // ---- frames -------------------------------------------------------------------------

        /// <summary>Runs one frame of virtual time.</summary>
        public static void Step()
        {
            WWW.WaitForInFlight();
            Time.Advance();
            List<Action> actions;
            lock (later) { actions = later.ToList(); later.Clear(); }
            foreach (var a in actions) Guard(a);

            var comps = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().OrderBy(c => c.order).ToList();
            // Only Start and Update are sent by this loop; unlike Unity's, it sends no FixedUpdate
            // or LateUpdate.
            foreach (var c in comps)
            {
                if (c.destroyed || c.started || !c.awoken || !c.enabledFlag || !c.gameObject.activeInHierarchy) continue;
                c.started = true;
                Send(c, "Start");
            }
            foreach (var c in comps)
            {
                if (c.destroyed || !c.started || !c.enabledFlag || !c.gameObject.activeInHierarchy) continue;
                Send(c, "Update");
            }

            foreach (var co in coroutines.ToList())
            {
                if (co.Done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.stopped = true; continue; }
                if (co.ready()) Advance(co);
            }
            coroutines.RemoveAll(c => c.Done);

            foreach (var t in timers.ToList())
            {
                if (!timers.Contains(t) || Time.time < t.time - 0.0001f) continue;
                if (t.repeat > 0) t.time += t.repeat; else timers.Remove(t);
                if (!t.target.destroyed) Guard(() => Call(t.target, t.method, new object[0]));
            }

            foreach (var d in destroyQueue.ToList())
            {
                if (Time.time < d.Value - 0.0001f) continue;
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            objects.RemoveAll(o => o.destroyed);
            PlayerPrefs.Flush();
            Input.EndFrame();
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        /// <summary>Runs frames for the given virtual seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        internal static void Quit()
        {
            Log("log", "Application.Quit");
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }
    }

    /// <summary>Engine components that follow enable and disable themselves.</summary>
    internal interface IEngineHooks
    {
        void Enabled();
        void Disabled();
    }

    /// <summary>Values that copy themselves when their component is instantiated.</summary>
    internal interface IRemappable
    {
        object Remap(Dictionary<object, object> map);
    }
}
