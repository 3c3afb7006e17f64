// Stand-in for Unity's player loop (no engine here): lifecycle, frames, coroutines, Invoke timers, deferred Destroy, scene loads;
// also the control surface that host/ and tests/ drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        public static event Action OnReset;

        internal static readonly List<GameObject> objects = new();
        internal static List<(Object o, double due)> destroys = new();
        internal static List<(int index, AsyncOperation op)> loads = new();
        internal static int deferDepth;
        internal static bool inFrame;
        static List<Component> deferred = new();
        static readonly List<Component> startQueue = new(), ticking = new();
        static readonly List<Coroutine> coroutines = new();
        static List<Coroutine> endOfFrame = new();
        static readonly List<Inv> invokes = new();
        const double Eps = 1e-6;

        class Inv { public MonoBehaviour mb; public string name; public double due; public float rate; public bool done; }

        public static IEnumerable<GameObject> SceneObjects => objects.Where(o => !o.dead && !o.isPrefab).ToArray();

        public static GameObject CreatePrefab(string name, Transform parent = null)
        {
            var go = new GameObject(name, true);
            if (parent is not null) go.transform.SetParentRaw(parent);
            return go;
        }

        public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);
        public static void Swipe(Vector2 from, Vector2 to)
        {
            Input.touchQueue.Enqueue(new[] { new Touch { position = from, phase = TouchPhase.Began, tapCount = 1 } });
            Input.touchQueue.Enqueue(new[] { new Touch { position = to, deltaPosition = to - from, phase = TouchPhase.Ended, tapCount = 1 } });
        }

        /// <summary>
        /// Objects are only marked dead, and no OnDisable or OnDestroy runs. When Unity tears a
        /// scene down, it calls both.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.dead = true;
                foreach (var c in go.components) c.dead = true;
            }
            objects.Clear(); deferred.Clear(); startQueue.Clear(); ticking.Clear(); coroutines.Clear();
            endOfFrame.Clear(); invokes.Clear(); destroys.Clear(); loads.Clear();
            deferDepth = 0; inFrame = false;
            Time.frameCount = 0; Time.now = 0;
            Input.Clear(); Physics.Clear(); PlayerPrefs.Forget();
            SceneManager.active = default;
            OnReset?.Invoke();
        }

        public static void Run(float seconds)
        {
            double end = Time.now + seconds;
            while (Time.now < end - Eps) Frame();
        }

        public static void Frame()
        {
            inFrame = true;
            try { Steps(); }
            finally { inFrame = false; }
        }

        static void Steps()
        {
            Time.frameCount++;
            // The clock advances by exactly 1/60 s per frame, however long the frame really took.
            // Unity's clock follows real elapsed time.
            Time.now = Time.frameCount / 60.0;
            Input.NextFrame();
            // FixedUpdate runs exactly once per frame here. Unity runs it as many times as fixed
            // steps fit into the frame, which may be none.
            Tick("FixedUpdate");
            Physics.Step();
            for (int i = 0; i < startQueue.Count; i++)
            {
                var c = startQueue[i];
                c.queued = false;
                if (!c.onEnabled || c.started) continue;
                c.started = true;
                if (Call(c, "Start") is IEnumerator e && c is MonoBehaviour mb) StartCo(mb, e, "Start");
                Enlist(c);
            }
            startQueue.Clear();
            Tick("Update");
            for (int i = 0; i < coroutines.Count; i++) if (Ready(coroutines[i])) Step(coroutines[i]);
            for (int k = 0, n = invokes.Count; k < n; k++)
            {
                var v = invokes[k];
                if (v.done || Time.now + Eps < v.due) continue;
                if (v.mb.dead) { v.done = true; continue; }
                if (v.rate > 0f) v.due += v.rate; else v.done = true;
                Call(v.mb, v.name);
            }
            Tick("LateUpdate");
            var eof = endOfFrame;
            endOfFrame = new();
            foreach (var co in eof) if (!co.done) Step(co);
            for (bool any = true; any;)
            {
                any = false;
                var l = destroys;
                destroys = new();
                foreach (var d in l)
                    if (d.due <= Time.now + Eps) { any = true; DestroyNow(d.o); }
                    else destroys.Add(d);
            }
            ticking.RemoveAll(c => !(c.listed = !c.dead && c.onEnabled));
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(v => v.done);
            objects.RemoveAll(o => o.dead);
            var ls = loads;
            loads = new();
            foreach (var (index, op) in ls) Load(index, op);
        }

        static void Tick(string message)
        {
            for (int i = 0, n = ticking.Count; i < n; i++)
            {
                var c = ticking[i];
                if (c.onEnabled && !c.dead) Call(c, message);
            }
        }

        static void Enlist(Component c)
        {
            if (!c.listed && (Has(c, "Update") || Has(c, "LateUpdate") || Has(c, "FixedUpdate"))) { c.listed = true; ticking.Add(c); }
        }

        // Awake once the object is active (or once a scene build / Instantiate is complete), then OnEnable if enabled.
        internal static void Wake(Component c)
        {
            var go = c.go;
            if (c.dead || go.isPrefab) return;
            if (deferDepth > 0) { deferred.Add(c); return; }
            if (!go.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c.dead || !go.activeInHierarchy) return;
            }
            if (c.onEnabled || c is Behaviour { en: false }) return;
            c.onEnabled = true;
            Call(c, "OnEnable");
            if (c.started) Enlist(c);
            else if (!c.queued && (Has(c, "Start") || Has(c, "Update") || Has(c, "LateUpdate") || Has(c, "FixedUpdate")))
            {
                c.queued = true;
                startQueue.Add(c);
            }
        }

        internal static void Flush()
        {
            while (deferDepth == 0 && deferred.Count > 0)
            {
                var l = deferred;
                deferred = new();
                foreach (var c in l) Wake(c);
            }
        }

        internal static void Disable(Component c)
        {
            if (!c.onEnabled) return;
            c.onEnabled = false;
            Call(c, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (go.isPrefab || now == was) return;
            if (now) Activate(go); else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Wake(c);
            foreach (var t in go.tr.children.ToArray()) Activate(t.go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb) StopCo(mb, co => true);
            }
            foreach (var t in go.tr.children.ToArray()) if (t.go.active) Deactivate(t.go);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.dead) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy && !go.isPrefab) Deactivate(go);
                Kill(go);
                go.tr.SetParentRaw(null);
            }
            else if (o is Component c)
            {
                // Destroying a Transform is ignored silently. Unity logs an error and tells the
                // caller to destroy the game object instead.
                if (c is Transform) return;
                Disable(c);
                End(c);
                c.go.components.Remove(c);
            }
            else o.dead = true;
        }

        static void Kill(GameObject go)
        {
            foreach (var c in go.components.ToArray()) End(c);
            go.dead = true;
            foreach (var t in go.tr.children.ToArray()) Kill(t.go);
        }

        static void End(Component c)
        {
            if (c is MonoBehaviour mb) { StopCo(mb, co => true); CancelInvoke(mb, null); }
            if (c.awoken) Call(c, "OnDestroy");
            c.dead = true;
        }

        internal static void Load(int index, AsyncOperation op)
        {
            foreach (var go in objects.ToArray())
                if (!go.dead && !go.isPrefab && !go.keep && go.tr.par is null) DestroyNow(go);
            objects.RemoveAll(o => o.dead);
            var (name, build) = SceneManager.scenes[index];
            SceneManager.active = new Scene(index, name);
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            Flush();
            op.isDone = true;
        }

        // Coroutines: the first step runs at once; then resumed after Update when what they yielded is over.
        internal static Coroutine StartCo(MonoBehaviour mb, IEnumerator it, string name)
        {
            if (it == null) return null;
            if (mb.go.isPrefab || !mb.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{mb.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, it = it, name = name };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCo(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines) if (ReferenceEquals(co.owner, mb) && which(co)) co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            if (co.done) return false;
            if (co.owner.dead) { co.done = true; return false; }
            if (Time.frameCount < co.frame || Time.now + Eps < co.time) return false;
            return co.wait switch { null => true, Coroutine c => c.done, AsyncOperation a => a.isDone, _ => false };
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.it.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.done) return;
            if (!more)
            {
                co.done = true;
                var w = co.waiter;
                if (w != null && !w.done && w.wait == co) Step(w);
                return;
            }
            object y = co.it.Current;
            co.wait = null;
            co.frame = Time.frameCount + 1;
            co.time = 0;
            if (y is IEnumerator nested) y = StartCo(co.owner, nested, null);
            switch (y)
            {
                case WaitForSeconds s: co.time = Time.now + s.seconds; break;
                case WaitForEndOfFrame: co.wait = y; endOfFrame.Add(co); break;
                case Coroutine c when !c.done: co.wait = c; c.waiter = co; break;
                case AsyncOperation a: co.wait = a; break;
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            if (!Has(mb, name)) Debug.LogError($"Trying to Invoke method: {mb.GetType().Name}.{name} couldn't be called.");
            else invokes.Add(new Inv { mb = mb, name = name, due = Time.now + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (var v in invokes) if (ReferenceEquals(v.mb, mb) && (name == null || v.name == name)) v.done = true;
        }

        // Messages: found by name on the type and its bases (private too), cached per type; exceptions are logged as Unity does.
        static readonly Dictionary<(Type, string), (MethodInfo m, bool arg)> msgs = new();

        static (MethodInfo m, bool arg) Msg(Type type, string name)
        {
            if (msgs.TryGetValue((type, name), out var r)) return r;
            for (var t = type; t != null && r.m == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        r = (m, m.GetParameters().Length == 1);
                        break;
                    }
            return msgs[(type, name)] = r;
        }

        internal static bool Has(object target, string name) => Msg(target.GetType(), name).m != null;

        internal static object Call(object target, string name, object arg = null)
        {
            var (m, hasArg) = Msg(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, hasArg ? new[] { arg } : null, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }
    }
}
