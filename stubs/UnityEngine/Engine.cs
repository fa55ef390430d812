// Stand-in for Unity's player loop: life cycle by reflection, frames, coroutines, Invoke, messages, Destroy, Instantiate and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public string name;
            public double due;
        }

        class PendingDestroy
        {
            public Object target;
            public double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        const double Epsilon = 1e-6;

        internal static double time;
        internal static double levelLoadTime;
        internal static float frameTime = 1f / 30f;
        internal static int frameCount;
        internal static bool building;

        // The host's part: reset everything between runs, then step frames.
        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            time = 0;
            frameCount = 0;
            Input.EndFrame();
            SceneManager.Reset();
            Application.quitRequested = false;
        }

        /// <summary>
        /// A frame here calls only Start, Update, Invoke timers and coroutines; LateUpdate,
        /// FixedUpdate and Unity's other per-frame messages are never called.
        /// </summary>
        internal static void Step()
        {
            frameCount++;
            time += frameTime;
            RunStarts();
            foreach (Behaviour b in LiveBehaviours())
                if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "Update");
            RunInvokes();
            RunCoroutines();
            ProcessDestroys();
            SceneManager.Advance();
            Input.EndFrame();
        }

        static List<Behaviour> LiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is Behaviour b && !b.destroyed) list.Add(b);
            return list;
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Behaviour b in LiveBehaviours())
                {
                    if (!b.awoken || b.started || !b.enabled || b.destroyed || !b.gameObject.activeInHierarchy) continue;
                    b.started = true;
                    any = true;
                    object result = Call(b, "Start");
                    if (result is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine, null);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (Timer t in invokes.ToArray())
            {
                if (!invokes.Contains(t) || t.due > time + Epsilon) continue;
                invokes.Remove(t);
                if (!t.owner.destroyed) Call(t.owner, t.name);
            }
        }

        // Finds a method by name on the type or its bases, private ones included, as Unity's messages do.
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            methods[(type, name)] = found;
            return found;
        }

        internal static bool Has(Component c, string name)
        {
            return Find(c.GetType(), name) != null;
        }

        internal static object Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed && Has(c, name))
                {
                    Call(c, name, arg);
                    received = true;
                }
            }
            return received;
        }

        internal static void Added(Component c)
        {
            if (c is Behaviour b && !building && c.gameObject.activeInHierarchy) Awaken(b);
        }

        static void Awaken(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        // The object and those of its descendants whose own flags are on come alive or go out together.
        internal static void ActivationChanged(GameObject go, bool nowLive)
        {
            if (building || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b)) continue;
                if (nowLive) Awaken(b);
                else if (b.awoken && b.enabled)
                {
                    Call(b, "OnDisable");
                    coroutines.RemoveAll(co => co.owner == b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, nowLive);
        }

        // Awake and OnEnable for what a scene builder made, once all its Inspector values are set.
        internal static void AwakenAll()
        {
            foreach (Behaviour b in LiveBehaviours())
                if (!b.awoken) Awaken(b);
        }

        internal static void SendToAll(string name, object arg)
        {
            foreach (Behaviour b in LiveBehaviours())
                if (b is MonoBehaviour && b.awoken && !b.destroyed) Call(b, name, arg);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine { owner = owner, name = name };
            if (routine == null) return co;
            co.stack.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!coroutines.Contains(co)) continue;
                if (co.owner.destroyed) { coroutines.Remove(co); continue; }
                if (co.resumeFrame > frameCount || co.resumeAt > time + Epsilon) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                if (co.waitForLoad != null && !co.waitForLoad.isDone) continue;
                Resume(co);
            }
        }

        static void Resume(Coroutine co)
        {
            co.waitFor = null;
            co.waitForLoad = null;
            co.resumeAt = 0;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    co.stack.Clear();
                }
                if (!coroutines.Contains(co)) return;
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait) co.resumeAt = time + wait.seconds;
                else if (current is Coroutine other) co.waitFor = other;
                else if (current is AsyncOperation op) co.waitForLoad = op;
                co.resumeFrame = frameCount + 1;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            destroys.Add(new PendingDestroy { target = obj, due = time + delay });
        }

        static void ProcessDestroys()
        {
            foreach (PendingDestroy d in destroys.ToArray())
            {
                if (d.due > time + Epsilon) continue;
                destroys.Remove(d);
                DestroyNow(d.target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool live = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, live);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyComponent(Component c, bool live)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.awoken)
            {
                if (live && b.enabled) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            c.destroyed = true;
            coroutines.RemoveAll(co => co.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        // Copies a hierarchy with its components' fields; fields that point inside it point at the copies.
        internal static GameObject Copy(GameObject source, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = CopyObject(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Value is Component c) Remap(c, map);
            building = wasBuilding;
            if (copy.activeInHierarchy) ActivationChanged(copy, true);
            return copy;
        }

        static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (parent != null)
            {
                go.transform.parent = parent;
                go.transform.localPosition = source.transform.localPosition;
                go.transform.localRotation = source.transform.localRotation;
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = go;
                // Every instance field is copied, private and unserialized ones too, and by
                // reference, so a list or array field is shared by the original and the copy;
                // Unity's Instantiate copies only serialized fields and gives the copy its own
                // lists and arrays.
                for (Type t = c.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(n, f.GetValue(c));
                if (c is Behaviour cb) ((Behaviour)n).enabled = cb.enabled;
                n.OnCopied();
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
                CopyObject(child.gameObject, go.transform, map);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object copy)) f.SetValue(c, copy);
        }

        // Scene change: everything not kept by DontDestroyOnLoad goes.
        internal static void ClearScene()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.persistent) DestroyNow(go);
            destroys.RemoveAll(d => d.target.destroyed);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly frameTime, whatever the wall clock does, so deltaTime and
        /// smoothDeltaTime never change; Unity measures each frame.
        /// </summary>
        public static float deltaTime => Engine.frameTime;
        public static float smoothDeltaTime => Engine.frameTime;
        public static float time => (float)Engine.time;
        public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelLoadTime);
        public static int frameCount => Engine.frameCount;
    }

    /// <summary>
    /// Only these four keys exist here; Unity's KeyCode has many more.
    /// </summary>
    public enum KeyCode { None, A, F, Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseDown, mouseUp;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>
        /// Only button 0 ever reports a press or release; Unity also reports its other mouse
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

        internal static void PressKey(KeyCode key) => keysDown.Add(key);

        internal static void Press(Vector3 screenPoint)
        {
            mousePosition = screenPoint;
            mouseDown = true;
        }

        internal static void Release(Vector3 screenPoint)
        {
            mousePosition = screenPoint;
            mouseUp = true;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = false;
            mouseUp = false;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable fields; Unity's Screen.width and Screen.height are read-only
        /// and report the real display.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
        /// <summary>
        /// Setting this has no effect here, unlike Unity, where it controls whether the device may
        /// dim and sleep.
        /// </summary>
        public static int sleepTimeout;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> buildList = new List<(string, Action)>();
        static Scene active;
        static AsyncOperation pending;
        static bool firstLoad = true;

        internal static void AddToBuild(string name, Action build) => buildList.Add((name, build));

        internal static void Reset()
        {
            buildList.Clear();
            pending = null;
            firstLoad = true;
            active = default(Scene);
        }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            pending = new AsyncOperation(IndexOf(sceneName)) { progress = 0.9f };
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(IndexOf(sceneName));

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            pending = new AsyncOperation(sceneBuildIndex);
            return pending;
        }

        static int IndexOf(string sceneName)
        {
            int index = buildList.FindIndex(s => s.name == sceneName);
            // An unknown scene name throws here; Unity logs an error instead and loads nothing.
            if (index < 0) throw new ArgumentException("Scene '" + sceneName + "' is not in the build list");
            return index;
        }

        // At the end of a frame: a load reaches 0.9 on one frame and activates on a later one once allowed.
        internal static void Advance()
        {
            AsyncOperation op = pending;
            if (op == null) return;
            if (op.progress < 0.9f) op.progress = 0.9f;
            else if (op.allowSceneActivation)
            {
                pending = null;
                Activate(op.buildIndex);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        internal static void Activate(int buildIndex)
        {
            Engine.ClearScene();
            active = new Scene { name = buildList[buildIndex].name, buildIndex = buildIndex };
            Engine.levelLoadTime = Engine.time;
            Engine.building = true;
            buildList[buildIndex].build();
            Engine.building = false;
            Engine.AwakenAll();
            if (!firstLoad) Engine.SendToAll("OnLevelWasLoaded", buildIndex);
            firstLoad = false;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int buildIndex;

        internal AsyncOperation(int buildIndex)
        {
            this.buildIndex = buildIndex;
        }

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
