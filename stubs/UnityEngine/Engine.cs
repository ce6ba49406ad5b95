// Stand-in for the Unity engine: the frame loop that the host drives, the script lifecycle found by
// reflection, coroutines, Instantiate, Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        class SceneEntry { public string name; public int buildIndex; public Action build; }

        class Load { public SceneEntry scene; public AsyncOperation operation; }

        class Pending { public Object target; public float due; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<SceneEntry> scenes = new List<SceneEntry>();
        static readonly List<Load> loads = new List<Load>();
        static readonly List<Pending> destroys = new List<Pending>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static SceneEntry activeScene;
        static int loadCount, building, assets, frameCount;

        public static bool quitRequested { get; internal set; }
        internal static Scene ActiveScene { get { return activeScene == null ? new Scene() : new Scene(activeScene.name, activeScene.buildIndex, loadCount); } }

        /// <summary>Back to a fresh app: no objects, scenes, loads or time.</summary>
        public static void Reset()
        {
            objects.Clear(); scenes.Clear(); loads.Clear(); destroys.Clear(); coroutines.Clear();
            activeScene = null; loadCount = building = assets = frameCount = 0;
            quitRequested = false;
            Time.time = Time.deltaTime = 0f;
            Input.ResetState();
        }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            scenes.Add(new SceneEntry { name = name, buildIndex = buildIndex, build = build });
        }

        /// <summary>Loads the first scene at once, before the first frame.</summary>
        public static void Start(string sceneName) { LoadNow(FindScene(sceneName)); }

        /// <summary>Builds a prefab: an asset that is in no scene and runs no script until instantiated.</summary>
        public static GameObject CreatePrefab(Func<GameObject> build)
        {
            assets++;
            try { return build(); } finally { assets--; }
        }

        /// <summary>Lets the given game time pass, a frame at a time.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds - 0.0001f;
            while (Time.time < end && !quitRequested) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            // Time.deltaTime is a fixed step here, one over the target frame rate or one thirtieth
            // of a second, so a frame always advances game time by the same amount, unlike Unity,
            // where deltaTime is measured from real elapsed time and changes from frame to frame.
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            Time.time += Time.deltaTime;
            Input.NextFrame();
            List<MonoBehaviour> scripts = StartPending();
            foreach (MonoBehaviour mb in scripts)
            {
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            }
            RunCoroutines(false);
            RunCoroutines(true);
            RunDestroys();
            Load next = loads.FirstOrDefault();
            if (next != null && (next.operation == null || next.operation.allowSceneActivation))
            {
                loads.Remove(next);
                LoadNow(next.scene);
                if (next.operation != null) next.operation.isDone = true;
            }
        }

        /// <summary>
        /// The Start calls of the scripts new since the last frame, which the engine makes before any
        /// input or drawing of a frame; gives back every script in execution order.
        /// </summary>
        public static List<MonoBehaviour> StartPending()
        {
            List<MonoBehaviour> scripts = Behaviours(objects);
            foreach (MonoBehaviour mb in scripts)
            {
                if (!mb.destroyed && mb.awoken && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            return scripts;
        }

        public static void SendApplicationPause(bool pause)
        {
            foreach (MonoBehaviour mb in Behaviours(objects))
            {
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnApplicationPause", pause);
            }
        }

        internal static GameObject[] RootsOf(int handle)
        {
            return objects.Where(go => go.sceneHandle == handle && go.transform.parent == null).ToArray();
        }

        internal static void Register(GameObject go)
        {
            if (assets > 0) return;
            go.sceneHandle = loadCount;
            objects.Add(go);
        }

        // Scripts in the order the engine runs them: [DefaultExecutionOrder], then creation.
        static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> from)
        {
            return from.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>())
                .OrderBy(mb => ExecutionOrder(mb.GetType()))
                .ThenBy(mb => mb.id).ToList();
        }

        static int ExecutionOrder(Type type)
        {
            if (!orders.TryGetValue(type, out int order))
            {
                orders[type] = order = type.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
            }
            return order;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name);
            }
            return methods[(type, name)] = found;
        }

        static void Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Awake and OnEnable when a script first becomes active, OnEnable on each later activation;
        // deactivation ends the object's coroutines.
        internal static void Refresh(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (building > 0 || go.sceneHandle == 0 || mb.destroyed) return;
            if (go.activeInHierarchy)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                if (mb.enabled && !mb.onEnableCalled && go.activeInHierarchy && !mb.destroyed)
                {
                    mb.onEnableCalled = true;
                    Call(mb, "OnEnable");
                }
            }
            else
            {
                // No OnDisable message is ever sent in this stub, neither here nor on disabling or
                // destruction, unlike Unity, which calls OnDisable when a script's object is
                // deactivated, when the script is disabled and before OnDestroy.
                mb.onEnableCalled = false;
                foreach (Coroutine co in coroutines)
                {
                    if (co.owner == mb) co.done = true;
                }
            }
            if (!mb.enabled) mb.onEnableCalled = false;
        }

        internal static void RefreshTree(GameObject root)
        {
            foreach (MonoBehaviour mb in Behaviours(root.Tree())) Refresh(mb);
        }

        static SceneEntry FindScene(string name)
        {
            SceneEntry s = scenes.FirstOrDefault(e => string.Equals(e.name, name, StringComparison.OrdinalIgnoreCase));
            if (s == null) throw new ArgumentException("Scene '" + name + "' is not registered");
            return s;
        }

        internal static AsyncOperation QueueLoad(string name, int buildIndex, bool async)
        {
            SceneEntry scene = name != null ? FindScene(name) : scenes.FirstOrDefault(e => e.buildIndex == buildIndex);
            if (scene == null) throw new ArgumentException("No scene has build index " + buildIndex);
            Load load = new Load { scene = scene, operation = async ? new AsyncOperation() : null };
            loads.Add(load);
            return load.operation;
        }

        // Every object of the old scene goes but those kept with DontDestroyOnLoad; the new scene is
        // built, then woken in execution order.
        static void LoadNow(SceneEntry scene)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.sceneHandle == loadCount && go.transform.parent == null) DestroyNow(go);
            }
            loadCount++;
            activeScene = scene;
            building++;
            try { scene.build(); } finally { building--; }
            foreach (MonoBehaviour mb in Behaviours(objects.Where(go => go.sceneHandle == loadCount))) Refresh(mb);
            RunDestroys();
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : (GameObject)target;
            foreach (GameObject g in go.transform.root().gameObject.Tree()) g.sceneHandle = -1;
        }

        static Transform root(this Transform t) { return t.parent == null ? t : t.parent.root(); }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            destroys.Add(new Pending { target = obj, due = Time.time + t });
        }

        static void RunDestroys()
        {
            foreach (Pending p in destroys.Where(p => p.due <= Time.time + 0.0001f).ToArray())
            {
                destroys.Remove(p);
                DestroyNow(p.target);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // A Transform passed here falls through and destroys its whole object tree in this
            // stub, unlike Unity, which refuses to destroy a Transform component on its own and
            // logs an error instead.
            if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            GameObject go = obj is Component t ? t.gameObject : (GameObject)obj;
            List<GameObject> tree = go.Tree().ToList();
            foreach (MonoBehaviour mb in Behaviours(tree))
            {
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component part in g.components) part.destroyed = true;
                objects.Remove(g);
            }
            Transform up = go.transform.parentTransform;
            if (up != null) up.children.Remove(go.transform);
            go.transform.parentTransform = null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
                return;
            }
            co.waitFor = co.routine.Current;
            co.resumeFrame = frameCount + 1;
            if (co.waitFor is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.resumeTime - 0.0001f;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine inner) return inner.done;
            return frameCount >= co.resumeFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                if (!co.done && Ready(co, endOfFrame)) Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        // Instantiate: the whole hierarchy anew, public and [SerializeField] fields copied, and every
        // reference into the original hierarchy pointed at its counterpart in the clone.
        internal static Object Clone(Object original)
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            building++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
                }
            }
            finally { building--; }
            copy.name = source.name + "(Clone)";
            RefreshTree(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component part in source.components)
            {
                if (part is Transform) continue;
                Component made = copy.AddComponent(part.GetType());
                if (part is Behaviour b) ((Behaviour)made).enabled = b.enabled;
                map[part] = made;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object value = f.GetValue(from);
                    if (f.IsInitOnly || !CopyValue(ref value, map)) continue;
                    f.SetValue(to, value);
                }
            }
        }

        static bool CopyValue(ref object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                case string _:
                case ValueType _:
                    return true;
                case Object o:
                    if (map.TryGetValue(o, out Object mapped)) value = mapped;
                    return true;
                case Array array:
                    Array copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++)
                    {
                        object item = copy.GetValue(i);
                        if (item is Object io && map.TryGetValue(io, out Object im)) copy.SetValue(im, i);
                    }
                    value = copy;
                    return true;
                case Button.ButtonClickedEvent clicked:
                    value = clicked.CloneFor(map);
                    return true;
                // Fields of other reference types, such as lists or plain serializable classes,
                // are left at the clone's own initial values in this stub, unlike Unity's
                // Instantiate, which copies serializable values of these kinds too.
                default:
                    return false;
            }
        }

        class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return o.id; }
        }
    }
}
