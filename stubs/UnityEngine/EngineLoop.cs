// Part of the stand-in of the Unity engine: the frame loop (EngineLoop), Time, and the internal registry behind objects,
// lifecycle messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's and tests' entry: steps frames of a fixed length, so runs are repeatable.</summary>
    public static class EngineLoop
    {
        public const float FrameStep = 1f / 30f;
        public static bool QuitRequested { get; internal set; }
        /// <summary>Raised once per frame after LateUpdate (tweens hook it).</summary>
        public static event Action Tick;
        /// <summary>Raised by Reset (the tween stand-in drops its tweens).</summary>
        public static event Action Resetting;

        /// <summary>One frame: scene loads, messages posted from the Java side, Start, FixedUpdate, Update, coroutines, 2D triggers, LateUpdate, Tick,
        /// destruction of objects destroyed in the frame, then the one-frame input is cleared.</summary>
        public static void Step()
        {
            Time.Advance();
            SceneManager.ProcessAsync();
            Engine.RunPosted();
            var mbs = Engine.Behaviours();
            foreach (var b in mbs)
                if (!b.started && b.enabledCalled && b) { b.started = true; Engine.Call(b, "Start"); }
            // FixedUpdate runs exactly once per frame here. Unity runs it on its own fixed
            // timestep (Time.fixedDeltaTime), so a frame may call it zero, one or several times.
            Engine.CallAll(mbs, "FixedUpdate");
            Engine.CallAll(mbs, "Update");
            Engine.StepCoroutines();
            Physics2D.Step();
            Engine.CallAll(Engine.Behaviours(), "LateUpdate");
            try { Tick?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            Engine.FlushDestroy();
            Input.EndFrame();
        }

        /// <summary>Steps frames until that much unscaled time has passed or quit was requested.</summary>
        public static void Run(float seconds)
        {
            for (double t = 0; t < seconds - 1e-4 && !QuitRequested; t += FrameStep) Step();
        }

        /// <summary>Runs a scene builder: Awake/OnEnable of what it creates are deferred until it returns,
        /// then run in creation order (so it can set serialized fields first, as a scene file would).</summary>
        public static void BuildScene(Action build)
        {
            Engine.building++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Engine.building--; }
            if (Engine.building > 0) return;
            var list = Engine.deferred.ToArray();
            Engine.deferred.Clear();
            foreach (var c in list) if (c && c.gameObject.activeInHierarchy) Engine.Activate(c);
        }

        /// <summary>For tests: destroys every object, DontDestroyOnLoad ones too (their OnDisable/OnDestroy run, errors
        /// logged), forgets registered scenes, input and the quit flag, sets time back to 0 and reloads PlayerPrefs from
        /// the current PERSISTENT_DATA_PATH. Tick subscribers are kept.</summary>
        public static void Reset()
        {
            Engine.building = 0;
            Engine.deferred.Clear();
            foreach (var g in Engine.objects.ToArray()) if (g.transform.parentT is null) Object.Destroy(g);
            Engine.FlushDestroy();
            Engine.objects.Clear();
            Engine.coroutines.Clear();
            Engine.posted.Clear();
            Input.Reset();
            Physics2D.Reset();
            Resetting?.Invoke();
            SceneManager.Reset();
            Resources.Reset();
            Random.Reset();
            Time.Reset();
            Application.Reset();
            QuitRequested = false;
            PlayerPrefs.Reload();
        }
    }

    public static class Time
    {
        static double t, rt;
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// deltaTime is always FrameStep times timeScale, for example 1/30 × 0.5 ≈ 0.0167 at half
        /// speed. In Unity it is the measured duration of the previous frame, scaled by timeScale.
        /// </summary>
        public static float deltaTime => EngineLoop.FrameStep * timeScale;
        public static float unscaledDeltaTime => EngineLoop.FrameStep;
        public static float time => (float)t;
        /// <summary>
        /// This advances by FrameStep once per frame rather than by wall-clock time. In Unity,
        /// realtimeSinceStartup reads the real time elapsed since startup.
        /// </summary>
        public static float realtimeSinceStartup => (float)rt;
        public static int frameCount { get; private set; }
        internal static void Advance() { frameCount++; rt += EngineLoop.FrameStep; t += EngineLoop.FrameStep * timeScale; }
        internal static void Reset() { t = rt = 0; frameCount = 0; timeScale = 1; }
        internal static double Exact => t;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Component> deferred = new List<Component>();
        internal static int building;
        internal static readonly Queue<Action> posted = new Queue<Action>();
        /// <summary>Runs an action at the start of the next frame (messages from the Java side arrive so).</summary>
        internal static void Post(Action a) { lock (posted) posted.Enqueue(a); }

        internal static void RunPosted()
        {
            Action[] list;
            lock (posted) { list = posted.ToArray(); posted.Clear(); }
            foreach (var a in list) try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static int RootIndex(GameObject g) => objects.Where(o => o.transform.parentT is null).ToList().IndexOf(g);

        internal static IEnumerable<object> FindAll(Type type)
        {
            foreach (var g in objects.ToArray())
            {
                if (!g || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray()) if (c && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var g in objects.ToArray())
                if (!g.destroyed) foreach (var c in g.components) if (c is MonoBehaviour m && m.enabledCalled) list.Add(m);
            return list;
        }

        internal static void CallAll(List<MonoBehaviour> list, string message)
        {
            foreach (var b in list) if (b.started && b.enabledCalled && b) Call(b, message);
        }

        // ---- lifecycle ----
        internal static void Added(Component c)
        {
            if (building > 0) deferred.Add(c);
            else if (c.gameObject.activeInHierarchy) Activate(c);
        }

        internal static void Activate(Component c)
        {
            if (!c || !c.gameObject.activeInHierarchy) return;
            if (building > 0) { if (!deferred.Contains(c)) deferred.Add(c); return; }
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.on && !b.enabledCalled && b && b.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Call(b, "OnDisable");
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            bool now = g.activeInHierarchy;
            if (was == now) return;
            foreach (var d in g.SelfAndDescendants().ToArray())
                foreach (var c in d.components.ToArray())
                {
                    if (now) { if (d.activeInHierarchy) Activate(c); continue; }
                    if (c is Behaviour b) Disable(b);
                    if (c is MonoBehaviour m) m.StopAllCoroutines();
                }
        }

        internal static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list)
                {
                    if (o is GameObject g)
                    {
                        foreach (var d in g.SelfAndDescendants().ToArray())
                        {
                            foreach (var c in d.components.ToArray()) Destroyed(c);
                            objects.Remove(d);
                        }
                        g.transform.parentT?.children.Remove(g.transform);
                        g.transform.parentT = null;
                    }
                    else if (o is Component c)
                    {
                        Destroyed(c);
                        c.gameObject.components.Remove(c);
                    }
                }
            }
        }

        static void Destroyed(Component c)
        {
            if (c is Behaviour b) Disable(b);
            if (c is MonoBehaviour m)
            {
                foreach (var co in coroutines) if (co.owner == m) co.done = true;
                if (m.awoken) Call(m, "OnDestroy");
            }
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>A message method declared in the class or its bases (any visibility); argc -1 = any count.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && (argc < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == argc))
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return methods[(type, name, argc)] = found;
        }

        internal static void Call(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour)) return;
            var m = FindMethod(c.GetType(), message, args.Length);
            if (m != null) Invoke(c, m, args.Length == 0 ? null : args);
        }

        internal static void Invoke(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Sends a message to every enabled behaviour of the active objects.</summary>
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var b in Behaviours()) if (b) Call(b, message, args);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = cur;
                if (cur is WaitForSeconds w) co.until = (float)(Time.Exact + w.seconds);
                co.minFrame = Time.frameCount + 1;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.minFrame) return false;
            switch (co.waitFor)
            {
                case Coroutine c: return c.done;
                case WaitForSeconds _: return Time.time >= co.until - 1e-4f;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal static void StepCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (!co.owner) co.done = true;
                if (!co.done && Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Action<Transform> place)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null) return original.ShallowCopy();
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (var k in map.Values.OfType<Component>()) Remap(k, map);
            place?.Invoke(root.transform);
            if (root.activeInHierarchy)
                foreach (var d in root.SelfAndDescendants().ToArray())
                    if (d.activeInHierarchy) foreach (var c in d.components.ToArray()) Activate(c);
            return map[original];
        }

        static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var t = (Transform)g.transform.ShallowCopy();
            t.children = new List<Transform>();
            t.parentT = parent;
            parent?.children.Add(t);
            var n = new GameObject(g.name, false, t) { tag = g.tag, layer = g.layer };
            n.self = g.self;
            map[g] = n; map[g.transform] = t;
            foreach (var c in g.components)
            {
                if (c is Transform || c.destroyed) continue;
                // ShallowCopy copies every field, private and non-serialized ones too. Unity's
                // Instantiate copies only serialized fields, so the clone's other fields keep
                // their initial values.
                var k = (Component)c.ShallowCopy();
                k.gameObject = n; k.awoken = false;
                if (k is Behaviour b) b.enabledCalled = false;
                if (k is MonoBehaviour m) m.started = false;
                n.components.Add(k);
                map[c] = k;
            }
            foreach (var ch in g.transform.children) CloneTree(ch.gameObject, t, map);
            return n;
        }

        static void Remap(Component k, Dictionary<Object, Object> map)
        {
            for (var t = k.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(k);
                    if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(k, n);
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        var copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) copy.SetValue(ne, i);
                        f.SetValue(k, copy);
                    }
                    else if (v is IList l && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in l) copy.Add(e is Object eo && map.TryGetValue(eo, out var ne) ? ne : e);
                        f.SetValue(k, copy);
                    }
                }
        }
    }
}
