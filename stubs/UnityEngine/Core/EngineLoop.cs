// Stand-in for Unity's player loop (no Unity here): object registry, lifecycle messages, frame stepping, coroutines, deferred Destroy, scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // ---- host hooks ----
        public static Action<string> LogSink = Console.WriteLine;
        public static bool QuitRequested;
        public static string RootFolder { get; private set; }
        public static event Action<float> PreUpdate;
        public static event Action Resetting;

        // ---- state ----
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> ticking = new List<Component>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<PendingLoad> pendingLoads = new List<PendingLoad>();
        static readonly Dictionary<int, SceneEntry> registry = new Dictionary<int, SceneEntry>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene, ddolScene, buildTarget, unloading;
        internal static float levelLoadTime;
        static int deferDepth, sceneHandles, loadingDepth;
        static bool inStep, inEndOfFrame, dirty;
        static float fixedAccumulator;

        sealed class SceneEntry { public int index; public string name; public Action build; }
        sealed class PendingLoad { public SceneEntry entry; public LoadSceneMode mode; public AsyncOperation op; }

        static EngineLoop() { Reset(Path.Combine(Environment.CurrentDirectory, "gameroot"), false); }

        // ---- setup ----
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            registry[buildIndex] = new SceneEntry { index = buildIndex, name = name, build = build };
        }

        public static void Reset(string rootFolder) { Reset(rootFolder, true); }

        static void Reset(string rootFolder, bool raise)
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            objects.Clear(); ticking.Clear(); colliders.Clear(); bodies.Clear(); coroutines.Clear();
            destroyQueue.Clear(); pendingLoads.Clear(); scenes.Clear();
            Physics.ResetState();
            SceneManager.ClearEvents();
            Time.Reset();
            Resources.Clear();
            fixedAccumulator = 0f; levelLoadTime = 0f; deferDepth = 0; loadingDepth = 0; inStep = false; inEndOfFrame = false;
            QuitRequested = false;
            RootFolder = Path.GetFullPath(rootFolder);
            Directory.CreateDirectory(RootFolder);
            ddolScene = new SceneData { handle = ++sceneHandles, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            activeScene = new SceneData { handle = ++sceneHandles, name = "Untitled", buildIndex = -1, loaded = true };
            scenes.Add(activeScene);
            buildTarget = null;
            if (raise) Resetting?.Invoke();
        }

        public static void MakeAsset(GameObject go)
        {
            if (go == null) return;
            if (go.tr.parentTr != null)
            {
                go.tr.parentTr.children.Remove(go.tr);
                go.tr.parentTr = null;
            }
            go.assetFlag = true;
            SetSceneRecursive(go.tr, null);
        }

        public static IEnumerable<GameObject> RootObjects()
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.tr.parentTr == null && !g.assetFlag && g.sceneData != null && g.sceneData.loaded) yield return g;
        }

        internal static void Write(string s)
        {
            var sink = LogSink;
            if (sink == null) return;
            try { sink(s); } catch { }
        }

        // ---- frame ----
        public static void Step(float dt)
        {
            if (inStep) throw new InvalidOperationException("EngineLoop.Step is not re-entrant");
            inStep = true;
            try
            {
                Time.unscaledDeltaTime = dt;
                Time.unscaledTime += dt;
                float sdt = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
                Time.deltaTime = sdt;
                Time.time += sdt;
                Time.smoothDeltaTime = Time.frameCount == 0 ? sdt : Time.smoothDeltaTime * 0.8f + sdt * 0.2f;
                Time.frameCount++;

                RunStarts();
                float fdt = Time.fixedDeltaTime;
                if (fdt > 0f)
                {
                    fixedAccumulator += sdt;
                    while (fixedAccumulator >= fdt - 1e-6f)
                    {
                        fixedAccumulator -= fdt;
                        FixedStep(fdt);
                    }
                    Time.deltaTime = sdt;
                }
                var pre = PreUpdate;
                if (pre != null)
                {
                    try { pre(Time.deltaTime); } catch (Exception e) { Debug.LogException(e); }
                }
                foreach (var c in ticking.ToArray())
                {
                    if (!Live(c)) continue;
                    EnsureStarted(c);
                    if (c.msgs.Update != null && Live(c)) Call(c, c.msgs.Update, null);
                }
                RunCoroutines(0);
                foreach (var c in ticking.ToArray())
                    if (c.msgs.LateUpdate != null && Live(c) && c.started) Call(c, c.msgs.LateUpdate, null);
                inEndOfFrame = true;
                RunCoroutines(1);
                inEndOfFrame = false;
                ProcessDestroys();
                ProcessLoads();
                Compact();
            }
            finally { inStep = false; inEndOfFrame = false; }
        }

        static bool Live(Component c) { return !c.destroyed && c.enabledCalled && c.go.activeInHierarchy; }

        static void RunStarts()
        {
            foreach (var c in ticking.ToArray()) if (!c.started && Live(c)) EnsureStarted(c);
        }

        static void EnsureStarted(Component c)
        {
            if (c.started) return;
            c.started = true;
            // Unity runs a Start that returns IEnumerator as a coroutine. Here Call only invokes
            // it and drops the returned enumerator, so the body of such a Start never runs.
            if (c.msgs.Start != null) Call(c, c.msgs.Start, null);
        }

        static void FixedStep(float fdt)
        {
            Time.deltaTime = fdt;
            foreach (var c in ticking.ToArray())
            {
                if (c.msgs.FixedUpdate == null || !Live(c)) continue;
                EnsureStarted(c);
                if (Live(c)) Call(c, c.msgs.FixedUpdate, null);
            }
            Time.fixedTime += fdt;
            Physics.Simulate(fdt);
            RunCoroutines(2);
        }

        static void Compact()
        {
            if (!dirty) return;
            dirty = false;
            objects.RemoveAll(g => g.destroyed);
            ticking.RemoveAll(c => c.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        // ---- messages ----
        internal sealed class Msg
        {
            public MethodInfo method;
            public bool hasArg;
        }

        internal sealed class Messages
        {
            public Msg Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;
            public Msg[] physics = new Msg[6];
            public bool Ticks { get { return Start != null || Update != null || FixedUpdate != null || LateUpdate != null; } }
        }

        internal static readonly string[] PhysicsNames =
            { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit", "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit" };

        static readonly Dictionary<Type, Messages> msgCache = new Dictionary<Type, Messages>();
        static readonly Dictionary<string, Msg> methodCache = new Dictionary<string, Msg>();

        static bool IsEngineBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        // Most-derived method of that name with no parameter or one parameter accepting argType.
        static Msg Lookup(Type type, string name, Type argType)
        {
            var key = type.AssemblyQualifiedName + "|" + name + "|" + (argType == null ? "" : argType.Name);
            Msg m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (var t = type; !IsEngineBase(t); t = t.BaseType)
            {
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    var ps = mi.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (argType == null || ps[0].ParameterType.IsAssignableFrom(argType))))
                    {
                        m = new Msg { method = mi, hasArg = ps.Length == 1 };
                        if (ps.Length == 1 || argType == null) break;
                    }
                }
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        internal static Messages GetMessages(Type t)
        {
            Messages m;
            if (msgCache.TryGetValue(t, out m)) return m;
            m = new Messages
            {
                Awake = Plain(t, "Awake"), OnEnable = Plain(t, "OnEnable"), Start = Plain(t, "Start"), Update = Plain(t, "Update"),
                FixedUpdate = Plain(t, "FixedUpdate"), LateUpdate = Plain(t, "LateUpdate"), OnDisable = Plain(t, "OnDisable"),
                OnDestroy = Plain(t, "OnDestroy")
            };
            for (int i = 0; i < 6; i++) m.physics[i] = Lookup(t, PhysicsNames[i], i < 3 ? typeof(Collider) : typeof(Collision));
            msgCache[t] = m;
            return m;
        }

        static Msg Plain(Type t, string name)
        {
            var m = Lookup(t, name, null);
            return m != null && !m.hasArg ? m : null;
        }

        internal static void Call(object target, Msg m, object arg)
        {
            try { m.method.Invoke(target, m.hasArg ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static bool SendMessageTo(GameObject go, string method, object value)
        {
            bool found = false;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                var m = Lookup(c.GetType(), method, value == null ? null : value.GetType());
                if (m == null) continue;
                found = true;
                Call(c, m, value);
            }
            return found;
        }

        internal static void SendPhysics(GameObject go, int kind, object arg)
        {
            if (go == null || go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                var m = (c.msgs ?? (c.msgs = GetMessages(c.GetType()))).physics[kind];
                if (m != null) Call(c, m, arg);
            }
        }

        // ---- registry and lifecycle ----
        internal static void RegisterObject(GameObject g)
        {
            objects.Add(g);
            g.sceneData = TargetScene();
        }

        internal static SceneData TargetScene() { return buildTarget ?? activeScene; }

        internal static void Register(Component c)
        {
            c.msgs = GetMessages(c.GetType());
            if (c.msgs.Ticks) ticking.Add(c);
            var col = c as Collider;
            if (col != null) colliders.Add(col);
            var rb = c as Rigidbody;
            if (rb != null) bodies.Add(rb);
        }

        internal static void OnComponentAdded(Component c)
        {
            Register(c);
            SyncComponent(c);
        }

        internal static void SyncComponent(Component c)
        {
            if (deferDepth > 0 || c.destroyed || c.go == null || c.go.destroyed || c.go.IsAsset) return;
            var go = c.go;
            var m = c.msgs ?? (c.msgs = GetMessages(c.GetType()));
            if (!go.activeInHierarchy)
            {
                if (c.enabledCalled)
                {
                    c.enabledCalled = false;
                    if (m.OnDisable != null) Call(c, m.OnDisable, null);
                }
                var mb = c as MonoBehaviour;
                if (mb != null) StopAllCoroutines(mb);
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                if (m.Awake != null) Call(c, m.Awake, null);
                if (c.destroyed || !go.activeInHierarchy) return;
            }
            bool want = c.IsEnabledFlag;
            if (want && !c.enabledCalled)
            {
                c.enabledCalled = true;
                if (m.OnEnable != null) Call(c, m.OnEnable, null);
            }
            else if (!want && c.enabledCalled)
            {
                c.enabledCalled = false;
                if (m.OnDisable != null) Call(c, m.OnDisable, null);
            }
        }

        internal static void SyncTree(GameObject go)
        {
            if (deferDepth > 0 || go.destroyed) return;
            foreach (var c in go.components.ToArray()) SyncComponent(c);
            foreach (var ch in go.tr.children.ToArray()) SyncTree(ch.go);
        }

        internal static void BeginDefer() { deferDepth++; }
        internal static void EndDefer() { deferDepth--; }

        internal static void SetSceneRecursive(Transform t, SceneData s)
        {
            t.go.sceneData = s;
            foreach (var c in t.children) SetSceneRecursive(c, s);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var g = objects[i];
                if (!g.destroyed && g.sceneData != null && !g.IsAsset) yield return g;
            }
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            bool wantGo = type.IsAssignableFrom(typeof(GameObject)) && type != typeof(object);
            for (int i = 0; i < objects.Count; i++)
            {
                var g = objects[i];
                if (g.destroyed || g.sceneData == null || !g.activeInHierarchy) continue;
                if (wantGo && type == typeof(GameObject)) { yield return g; continue; }
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void MarkDontDestroy(Object target)
        {
            var go = target as GameObject ?? (target is Component ? ((Component)target).go : null);
            if (go == null || go.destroyed) return;
            if (go.tr.parentTr != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            if (go.assetFlag) return;
            SetSceneRecursive(go.tr, ddolScene);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object o, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + Math.Max(0f, t)));
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100 && destroyQueue.Count > 0; guard++)
            {
                var due = destroyQueue.FindAll(e => e.Value <= Time.time + 1e-5f);
                if (due.Count == 0) break;
                destroyQueue.RemoveAll(e => e.Value <= Time.time + 1e-5f);
                foreach (var e in due) DestroyNow(e.Key);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            dirty = true;
            var go = o as GameObject;
            if (go != null) { DestroyTree(go); return; }
            var c = o as Component;
            if (c != null)
            {
                if (c is Transform) { Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead."); return; }
                if (c.msgs == null) c.msgs = GetMessages(c.GetType());
                if (c.enabledCalled)
                {
                    c.enabledCalled = false;
                    if (c.msgs.OnDisable != null) Call(c, c.msgs.OnDisable, null);
                }
                var mb = c as MonoBehaviour;
                if (mb != null) StopAllCoroutines(mb);
                if (c.awoken && c.msgs.OnDestroy != null) Call(c, c.msgs.OnDestroy, null);
                c.destroyed = true;
                if (c.go != null) c.go.components.Remove(c);
                return;
            }
            // Unity sends OnDisable and OnDestroy to a ScriptableObject that is destroyed; this
            // stub only sets the flag on any non-component object.
            o.destroyed = true;
        }

        static void DestroyTree(GameObject root)
        {
            var all = new List<GameObject>();
            Collect(root.tr, all);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (c.enabledCalled)
                    {
                        c.enabledCalled = false;
                        if (c.msgs != null && c.msgs.OnDisable != null) Call(c, c.msgs.OnDisable, null);
                    }
                    var mb = c as MonoBehaviour;
                    if (mb != null) StopAllCoroutines(mb);
                }
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && c.awoken && c.msgs != null && c.msgs.OnDestroy != null) Call(c, c.msgs.OnDestroy, null);
            foreach (var g in all)
            {
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            var p = root.tr.parentTr;
            if (p != null) p.children.Remove(root.tr);
        }

        static void Collect(Transform t, List<GameObject> into)
        {
            if (t.go.destroyed) return;
            into.Add(t.go);
            foreach (var c in t.children.ToArray()) Collect(c, into);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (mb.destroyed || mb.go == null || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            AdvanceCoroutine(co);
            return co;
        }

        static void AdvanceCoroutine(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                var y = top.Current;
                co.waitCoroutine = null; co.waitCustom = null; co.waitAsync = null; co.endOfFrame = false; co.fixedUpdate = false;
                co.resumeTime = float.NegativeInfinity;
                co.readyFrame = Time.frameCount + 1;
                var custom = y as CustomYieldInstruction;
                if (custom != null)
                {
                    bool wait;
                    try { wait = custom.keepWaiting; }
                    catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                    if (!wait) continue;
                    co.waitCustom = custom;
                    return;
                }
                var nested = y as IEnumerator;
                if (nested != null) { co.stack.Push(nested); continue; }
                var ws = y as WaitForSeconds;
                if (ws != null) { co.resumeTime = Time.time + ws.seconds; return; }
                if (y is WaitForEndOfFrame) { co.endOfFrame = true; co.readyFrame = inEndOfFrame || !inStep ? Time.frameCount + 1 : Time.frameCount; return; }
                if (y is WaitForFixedUpdate) { co.fixedUpdate = true; return; }
                var other = y as Coroutine;
                if (other != null) { if (other != co && !other.done) co.waitCoroutine = other; return; }
                var op = y as AsyncOperation;
                if (op != null) { if (!op.isDone) co.waitAsync = op; return; }
                return;
            }
        }

        // phase 0: after Update; 1: end of frame; 2: after a fixed step
        static void RunCoroutines(int phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                var mb = co.owner;
                if (mb.destroyed || mb.go.destroyed || !mb.go.activeInHierarchy) { co.done = true; continue; }
                bool ready;
                if (phase == 2) ready = co.fixedUpdate;
                else if (phase == 1) ready = co.endOfFrame && Time.frameCount >= co.readyFrame;
                else if (co.fixedUpdate || co.endOfFrame) ready = false;
                else if (co.waitCoroutine != null) ready = co.waitCoroutine.done;
                else if (co.waitAsync != null) ready = co.waitAsync.isDone;
                else if (co.waitCustom != null)
                {
                    try { ready = !co.waitCustom.keepWaiting; }
                    catch (Exception e) { Debug.LogException(e); co.done = true; continue; }
                }
                else ready = Time.frameCount >= co.readyFrame && Time.time >= co.resumeTime;
                if (ready) AdvanceCoroutine(co);
            }
            dirty = true;
        }

        internal static void StopCoroutine(MonoBehaviour mb, Coroutine co, IEnumerator routine)
        {
            foreach (var c in coroutines)
                if (!c.done && c.owner == (object)mb && ((co != null && c == co) || (routine != null && c.routine == routine))) c.done = true;
        }

        internal static void StopAllCoroutines(MonoBehaviour mb)
        {
            foreach (var c in coroutines) if (c.owner == (object)mb) c.done = true;
        }

        // ---- scenes ----
        internal static bool TryGetEntry(string name, int index, out int buildIndex, out string sceneName)
        {
            foreach (var e in registry.Values)
                if ((name != null && (e.name == name || name.EndsWith("/" + e.name) || name == e.name + ".unity")) || (name == null && e.index == index))
                {
                    buildIndex = e.index; sceneName = e.name; return true;
                }
            buildIndex = -1; sceneName = null;
            return false;
        }

        /// <summary>
        /// async is never read, so LoadScene and LoadSceneAsync take the same path here. Called
        /// outside Step, the load finishes before this returns, so setting allowSceneActivation on
        /// the returned operation has no effect. Unity instead finishes LoadScene in the next frame
        /// and an async load over later frames.
        /// </summary>
        internal static AsyncOperation RequestLoad(string name, int index, LoadSceneMode mode, bool async)
        {
            int bi; string sn;
            if (!TryGetEntry(name, index, out bi, out sn))
            {
                Debug.LogError(name != null
                    ? "Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."
                    : "Cannot load scene: Invalid scene with build index " + index);
                return null;
            }
            var pl = new PendingLoad { entry = registry[bi], mode = mode, op = new AsyncOperation() };
            if (!inStep && loadingDepth == 0) PerformLoad(pl);
            else pendingLoads.Add(pl);
            return pl.op;
        }

        static void ProcessLoads()
        {
            int n = pendingLoads.Count;
            for (int i = 0; i < n && pendingLoads.Count > 0; i++)
            {
                var pl = pendingLoads[0];
                if (!pl.op.allowSceneActivation) { pl.op.prog = 0.9f; break; }
                pendingLoads.RemoveAt(0);
                PerformLoad(pl);
            }
        }

        static void PerformLoad(PendingLoad pl)
        {
            loadingDepth++;
            try
            {
                var prevActive = activeScene;
                var prevScenes = scenes.ToArray();
                if (pl.mode == LoadSceneMode.Single)
                {
                    var old = prevScenes;
                    foreach (var s in old)
                        foreach (var g in objects.ToArray())
                            if (!g.destroyed && g.tr.parentTr == null && g.sceneData == s) DestroyNow(g);
                    foreach (var s in old) { s.loaded = false; scenes.Remove(s); }
                }
                var sd = new SceneData { handle = ++sceneHandles, name = pl.entry.name, buildIndex = pl.entry.index, loaded = true };
                scenes.Add(sd);
                if (pl.mode == LoadSceneMode.Single) { activeScene = sd; levelLoadTime = Time.time; }
                Write("[scene] " + sd.name);
                var prevTarget = buildTarget;
                buildTarget = sd;
                deferDepth++;
                try { if (pl.entry.build != null) pl.entry.build(); }
                catch (Exception e) { Debug.LogException(e); }
                finally { deferDepth--; buildTarget = prevTarget; }
                if (deferDepth == 0)
                    foreach (var g in objects.ToArray())
                        if (!g.destroyed && g.tr.parentTr == null && !g.assetFlag) SyncTree(g);
                // As in Unity, the old scenes' unload is told once the new scene's objects are awake.
                if (pl.mode == LoadSceneMode.Single)
                    foreach (var s in prevScenes)
                        try { unloading = s; SceneManager.RaiseUnloaded(new Scene(s.handle)); } catch (Exception e) { Debug.LogException(e); } finally { unloading = null; }
                try { SceneManager.RaiseLoaded(new Scene(sd.handle), pl.mode); } catch (Exception e) { Debug.LogException(e); }
                if (pl.mode == LoadSceneMode.Single)
                    try { SceneManager.RaiseActiveChanged(new Scene(prevActive.handle), new Scene(sd.handle)); } catch (Exception e) { Debug.LogException(e); }
                pl.op.Finish();
            }
            finally { loadingDepth--; dirty = true; }
        }

        internal static SceneData SceneByHandle(int handle)
        {
            if (ddolScene != null && ddolScene.handle == handle) return ddolScene;
            if (unloading != null && unloading.handle == handle) return unloading;
            foreach (var s in scenes) if (s.handle == handle) return s;
            return null;
        }
    }
}
