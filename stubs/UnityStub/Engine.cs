// The Unity stand-in's own player loop (not Unity's API): scenes built by registered builders, the
// lifecycle messages in Unity's order, one frame at a time as the host asks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityStub
{
    public static class Engine
    {
        public class SceneRecord
        {
            public string Name;
            public readonly List<GameObject> Roots = new List<GameObject>();
        }
        public class InvokeCall { public string Method; public float Due, Rate; }

        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        internal static readonly List<SceneRecord> s_scenes = new List<SceneRecord>();
        static SceneRecord s_dontDestroy = new SceneRecord { Name = "DontDestroyOnLoad" };
        static SceneRecord s_building;
        static readonly List<KeyValuePair<string, LoadSceneMode>> s_pendingLoads = new List<KeyValuePair<string, LoadSceneMode>>();
        static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static int s_defer, s_asset;
        static float s_fixedAccumulator;
        internal static int s_frame;
        internal static bool s_endOfFrame;

        /// Registers the code that builds a scene, as the editor's build settings would.
        public static void RegisterScene(string name, Action build) { s_builders[name] = build; }
        /// Builds objects that are assets (prefabs): never awake, never updated, only instantiated.
        public static T Asset<T>(Func<T> build)
        {
            s_asset++;
            try { return build(); } finally { s_asset--; }
        }
        public static IEnumerable<string> LoadedScenes { get { return s_scenes.Select(s => s.Name); } }
        public static int Frame { get { return s_frame; } }

        /// Forgets every object, scene, time and input (between tests).
        public static void Reset()
        {
            foreach (var go in LiveObjects().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            s_scenes.Clear(); s_dontDestroy = new SceneRecord { Name = "DontDestroyOnLoad" };
            s_pendingLoads.Clear(); s_pendingDestroy.Clear(); s_behaviours.Clear();
            s_fixedAccumulator = 0; s_frame = 0;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reload(); Physics2D.Reset();
            UnityEngine.Random.InitState(Environment.TickCount);
        }

        public static IEnumerable<GameObject> LiveObjects()
        {
            var list = new List<GameObject>();
            foreach (var s in s_scenes.Concat(new[] { s_dontDestroy }))
                foreach (var r in s.Roots.ToList()) AddTree(r, list);
            return list;
        }
        static void AddTree(GameObject go, List<GameObject> list)
        {
            if (go.m_destroyed) return;
            list.Add(go);
            foreach (var c in go.transform.m_children.ToList()) AddTree(c.gameObject, list);
        }

        // ---- scenes ----
        internal static void QueueLoad(string name, LoadSceneMode mode) { s_pendingLoads.Add(new KeyValuePair<string, LoadSceneMode>(name, mode)); }

        /// Loads a scene at once (the host's first scene); later loads wait for the next frame as in Unity.
        public static void LoadNow(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Action build;
            if (!s_builders.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in s_scenes.ToList())
                    foreach (var r in s.Roots.ToList()) DestroyNow(r);
                s_scenes.Clear();
            }
            var scene = new SceneRecord { Name = name };
            s_scenes.Add(scene);
            var previous = s_building;
            s_building = scene;
            try { using (Defer()) build(); }
            finally { s_building = previous; }
            foreach (var r in scene.Roots.ToList()) Activate(r);
        }

        internal static SceneRecord ActiveScene { get { return s_building ?? (s_scenes.Count > 0 ? s_scenes[0] : null); } }

        internal static void AddRoot(GameObject go)
        {
            if (go.m_scene == null && s_asset > 0) return;
            var scene = go.m_scene ?? ActiveScene;
            if (scene == null) { scene = new SceneRecord { Name = "Untitled" }; s_scenes.Add(scene); }
            SetScene(go, scene);
            if (!scene.Roots.Contains(go)) scene.Roots.Add(go);
        }
        internal static void RemoveRoot(GameObject go) { if (go.m_scene != null) go.m_scene.Roots.Remove(go); }
        internal static void SetScene(GameObject go, SceneRecord scene)
        {
            go.m_scene = scene;
            foreach (var c in go.transform.m_children) SetScene(c.gameObject, scene);
        }
        internal static void MoveToDontDestroy(GameObject go)
        {
            var root = go.transform.root.gameObject;
            RemoveRoot(root);
            SetScene(root, s_dontDestroy);
            s_dontDestroy.Roots.Add(root);
        }

        // ---- lifecycle ----
        internal sealed class DeferScope : IDisposable { public void Dispose() { s_defer--; } }
        internal static IDisposable Defer() { s_defer++; return new DeferScope(); }

        internal static void ActivateIfLive(GameObject root) { if (s_defer == 0 && root.activeInHierarchy) Activate(root); }

        internal static void Activate(GameObject go)
        {
            if (s_defer > 0 || !go.activeInHierarchy) return;
            foreach (var c in go.m_components.ToList())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed || !go.activeInHierarchy) continue;
                if (!mb.m_awake)
                {
                    mb.m_awake = true;
                    s_behaviours.Add(mb);
                    Send(mb, "Awake");
                }
                if (mb.m_enabled && go.activeInHierarchy) Send(mb, "OnEnable");
            }
            foreach (var child in go.transform.m_children.ToList())
                if (child.gameObject.m_activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var child in go.transform.m_children.ToList())
                if (child.gameObject.m_activeSelf) Deactivate(child.gameObject);
            foreach (var c in go.m_components.OfType<MonoBehaviour>().ToList())
            {
                if (!c.m_awake) continue;
                foreach (var co in c.m_coroutines.ToArray()) co.Stop();
                if (c.m_enabled) Send(c, "OnDisable");
            }
        }

        internal static void ComponentAdded(Component c)
        {
            var go = c.gameObject;
            if (s_defer == 0 && go.activeInHierarchy && c is MonoBehaviour)
            {
                var mb = (MonoBehaviour)c;
                mb.m_awake = true;
                s_behaviours.Add(mb);
                Send(mb, "Awake");
                if (mb.m_enabled && !mb.m_destroyed) Send(mb, "OnEnable");
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            var mb = b as MonoBehaviour;
            if (mb == null) return;
            // Nothing here checks whether the GameObject is active, so this may send Awake and
            // then OnEnable or OnDisable to a behaviour on an inactive object; Unity sends none of
            // these to a behaviour whose GameObject is inactive.
            if (!mb.m_awake) { mb.m_awake = true; s_behaviours.Add(mb); Send(mb, "Awake"); }
            Send(mb, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float t) { s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                var mb = c as MonoBehaviour;
                if (mb != null && mb.m_awake)
                {
                    if (mb.m_enabled && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                    foreach (var co in mb.m_coroutines.ToArray()) co.Stop();
                }
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
                s_behaviours.Remove(mb);
                return;
            }
            if (go.activeInHierarchy) Deactivate(go);
            DestroyTree(go);
            var t = go.transform;
            if (t.m_parent != null) t.m_parent.m_children.Remove(t); else RemoveRoot(go);
        }
        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.m_children.ToList()) DestroyTree(child.gameObject);
            foreach (var c in go.m_components.ToList())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.m_awake) { Send(mb, "OnDestroy"); s_behaviours.Remove(mb); }
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
        }

        // ---- messages ----
        static MethodInfo Find(Type type, string name, Type arg)
        {
            var key = type.FullName + "." + name + (arg == null ? "" : "/" + arg.Name);
            MethodInfo m;
            if (s_methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, arg == null ? Type.EmptyTypes : new[] { arg }, null);
            return s_methods[key] = m;
        }

        public static void Send(MonoBehaviour target, string message, object arg = null, Type argType = null)
        {
            var m = Find(target.GetType(), message, arg == null && argType == null ? null : argType ?? arg.GetType());
            if (m == null) return;
            try
            {
                var result = m.Invoke(target, arg == null && argType == null ? null : new[] { arg });
                // Any message whose method returns an IEnumerator is started as a coroutine here,
                // including Awake, Update and the other per-frame messages, whereas Unity runs
                // only some messages, such as Start, as coroutines.
                if (result is IEnumerator && !target.m_destroyed) target.StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void SendAll(string message)
        {
            foreach (var b in s_behaviours.ToList())
                if (b.m_started && b.isActiveAndEnabled) Send(b, message);
        }

        /// The application is paused (true) or comes back (false), as a phone would tell it.
        public static void ApplicationPause(bool paused)
        {
            foreach (var b in s_behaviours.ToList()) if (b.isActiveAndEnabled) Send(b, "OnApplicationPause", paused, typeof(bool));
        }
        /// The application quits: OnApplicationQuit to every script, then the prefs are written.
        public static void Quit()
        {
            foreach (var b in s_behaviours.ToList()) if (b.isActiveAndEnabled) Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // ---- the frame ----
        /// Runs one frame of dt seconds (unscaled): Start, FixedUpdate and physics, Update, Invoke, coroutines,
        /// LateUpdate, end of frame, destruction.
        public static void Step(float dt)
        {
            s_frame++;
            // A scene that asks for another while it loads (LevelControler.Awake) gets it before the first Start.
            while (s_pendingLoads.Count > 0)
            {
                var loads = s_pendingLoads.ToList();
                s_pendingLoads.Clear();
                foreach (var l in loads) LoadNow(l.Key, l.Value);
            }

            Time.Advance(dt);
            foreach (var b in s_behaviours.ToList())
                if (!b.m_started && b.isActiveAndEnabled) { b.m_started = true; Send(b, "Start"); }

            s_fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && s_fixedAccumulator >= Time.fixedDeltaTime)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.s_inFixed = true;
                SendAll("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.s_inFixed = false;
            }

            SendAll("Update");
            foreach (var b in s_behaviours.ToList())
            {
                foreach (var call in b.m_invokes.ToList())
                {
                    if (call.Due > Time.time || !b.isActiveAndEnabled) continue;
                    if (call.Rate > 0) call.Due += call.Rate; else b.m_invokes.Remove(call);
                    Send(b, call.Method);
                }
            }
            RunCoroutines();
            Animator.Tick();
            SendAll("LateUpdate");
            s_endOfFrame = true;
            RunCoroutines();
            s_endOfFrame = false;

            foreach (var d in s_pendingDestroy.ToList())
            {
                if (d.Value > Time.time) continue;
                s_pendingDestroy.Remove(d);
                DestroyNow(d.Key);
            }
            Input.EndFrame();
        }

        static void RunCoroutines()
        {
            foreach (var b in s_behaviours.ToList())
                foreach (var co in b.m_coroutines.ToList())
                    if (co.Ready()) co.Advance();
        }
    }
}
