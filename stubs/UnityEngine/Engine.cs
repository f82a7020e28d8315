// Stand-in for Unity's player loop: the scene's objects, messages by name, activation, destruction and the frame order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        public const float FrameTime = 0.02f;
        /// GameObjects created while this is true are assets (prefabs): in no scene, and they get no messages.
        public static bool AssetMode;
        /// Creates a scene's objects; called with the scene's name when it loads.
        public static Action<string> SceneBuilder;
        public static int frameCount;
        /// Exceptions thrown by the scripts' messages, logged as Unity's console would and kept for tests.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        // the live components by the type asked for, in creation order, kept from the first time a type is asked for
        static readonly Dictionary<Type, List<Component>> byKind = new Dictionary<Type, List<Component>>();
        // the scripts that have each per-frame message
        static readonly Dictionary<string, List<MonoBehaviour>> listeners = new[] { "FixedUpdate", "Update", "LateUpdate" }
            .ToDictionary(m => m, m => new List<MonoBehaviour>());
        static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, Dictionary<Type, MethodInfo>> methods = new Dictionary<string, Dictionary<Type, MethodInfo>>();
        internal static string pendingScene;
        internal static bool inFixedStep;
        static float fixedTime;

        internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }
        internal static void RegisterComponent(Component c) {
            if (c.gameObject.isAsset) return;
            components.Add(c);
            foreach (var kind in byKind)
                if (kind.Key.IsInstanceOfType(c)) kind.Value.Add(c);
            if (!(c is MonoBehaviour mb)) return;
            unstarted.Add(mb);
            foreach (var l in listeners)
                if (Method(mb.GetType(), l.Key) != null) l.Value.Add(mb);
        }
        static List<Component> Kind(Type type) {
            if (!byKind.TryGetValue(type, out var list)) byKind[type] = list = components.Where(type.IsInstanceOfType).ToList();
            return list;
        }
        internal static IEnumerable<GameObject> Objects() { return objects.Where(g => !g.destroyed).ToList(); }

        /// Every component of type T on a live scene object, in creation order (a snapshot).
        internal static IEnumerable<T> Live<T>() {
            var found = new List<T>();
            foreach (var c in Kind(typeof(T)))
                if (!c.destroyed && c.gameObject.IsLive) found.Add((T)(object)c);
            return found;
        }

        static MethodInfo Method(Type type, string name) {
            if (!methods.TryGetValue(name, out var table)) methods[name] = table = new Dictionary<Type, MethodInfo>();
            if (table.TryGetValue(type, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return table[type] = m;
        }

        internal static void ReportException(Exception e) {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Exceptions.Add(e);
            Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // Calls a message on one script; an IEnumerator result (Start) runs as a coroutine.
        internal static bool Call(MonoBehaviour mb, string name, object arg = null) {
            var m = Method(mb.GetType(), name);
            if (m == null) return false;
            try {
                var ps = m.GetParameters();
                var result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
                if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
            } catch (Exception e) {
                ReportException(e);
            }
            return true;
        }

        /// Sends a message to every script of the object, as SendMessage and the physics messages do.
        internal static void Send(GameObject go, string method, object arg) {
            // In Unity, SendMessage defaults to SendMessageOptions.RequireReceiver and logs an
            // error when no script on the object has the method. This stub sends nothing and
            // reports nothing in that case.
            if (go == null) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) Call(mb, method, arg);
        }

        /// Brings a hierarchy's scripts in line with its activation: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject go) {
            if (go.isAsset || go.destroyed) return;
            bool live = go.IsLive;
            foreach (var c in go.components.ToList()) {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                if (live && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                bool on = live && mb.enabled && !mb.destroyed;
                if (on && !mb.enabledState) { mb.enabledState = true; Call(mb, "OnEnable"); }
                else if (!on && mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
                if (!live) mb.StopAllCoroutines();
            }
            foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void QueueDestroy(Object obj, float due) { destroyQueue.Add((obj, due)); }

        internal static void DestroyNow(Object obj) {
            if (obj.destroyed) return;
            if (obj is GameObject go) {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.Detach();
            } else if (obj is Component c) {
                if (c is Transform) DestroyNow(c.gameObject);
                else { DestroyComponent(c); c.gameObject.components.Remove(c); }
            } else {
                obj.destroyed = true;
            }
        }
        static void DestroyComponent(Component c) {
            if (c is MonoBehaviour mb) {
                if (mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
                mb.StopAllCoroutines();
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        static void ProcessDestroys() {
            if (destroyQueue.Count == 0) return;
            var due = destroyQueue.Where(d => d.due <= Time.time).ToList();
            if (due.Count == 0) return;
            destroyQueue.RemoveAll(d => d.due <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
            Compact();
        }
        static void Compact() {
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            foreach (var list in byKind.Values) list.RemoveAll(c => c.destroyed);
            foreach (var list in listeners.Values) list.RemoveAll(c => c.destroyed);
        }

        // Calls the message on every enabled, started script of a live object that has it.
        static void Each(string message) {
            foreach (var mb in listeners[message].ToArray())
                if (mb.enabled && mb.started && !mb.destroyed && mb.gameObject.IsLive) Call(mb, message);
        }
        static void RunStarts() {
            foreach (var mb in unstarted.ToArray())
                if (!mb.started && mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.IsLive) {
                    mb.started = true;
                    Call(mb, "Start");
                }
            unstarted.RemoveAll(mb => mb.started || mb.destroyed);
        }
        static void RunCoroutines() {
            running.RemoveAll(co => co.done);
            foreach (var co in running.ToArray())
                if (co.Ready()) co.Step();
        }

        static void LoadPendingScene() {
            var name = pendingScene;
            pendingScene = null;
            foreach (var go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
            Compact();
            SceneManager.active = new Scene(name);
            SceneBuilder?.Invoke(name);
            SceneManager.RaiseLoaded(SceneManager.active);
        }

        /// One frame of the player loop, 1/50 s of unscaled time.
        public static void RunFrame() {
            frameCount++;
            // Every frame here lasts exactly FrameTime (0.02 s) of unscaled time. In Unity, each
            // frame's deltas come from the real time that frame took, so they vary from frame to
            // frame.
            Time.unscaledDeltaTime = FrameTime;
            Time.realtimeSinceStartup += FrameTime;
            Time.frameDelta = FrameTime * Time.timeScale;
            Time.time += Time.frameDelta;
            if (pendingScene != null) LoadPendingScene();
            RunStarts();
            while (Time.fixedDeltaTime > 0 && Time.timeScale > 0 && fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f) {
                fixedTime += Time.fixedDeltaTime;
                inFixedStep = true;
                Each("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                inFixedStep = false;
                ProcessDestroys();
            }
            RunStarts();
            Each("Update");
            ProcessDestroys();
            RunCoroutines();
            Animator.UpdateAll(Time.deltaTime);
            ParticleSystem.UpdateAll(Time.deltaTime);
            Each("LateUpdate");
            ProcessDestroys();
            Renderer.UpdateVisibility();
            AudioSource.UpdateAll(Time.unscaledDeltaTime);
            foreach (var co in running.ToArray()) co.ResumeAtEndOfFrame();
            ProcessDestroys();
            Input.EndFrame();
        }
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }
        public static void RunSeconds(float unscaledSeconds) { RunFrames((int)Math.Round(unscaledSeconds / FrameTime)); }

        /// Clears the running game: every scene object, time, input, the scene and the quit flag. Assets stay.
        public static void Reset() {
            foreach (var go in objects.ToList())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            Compact();
            destroyQueue.Clear();
            Exceptions.Clear();
            pendingScene = null;
            SceneManager.active = new Scene("");
            SceneManager.ClearHandlers();
            Time.Reset();
            fixedTime = 0;
            frameCount = 0;
            Input.Reset();
            Application.QuitRequested = false;
            AudioListener.pause = false;
            Shader.ClearGlobals();
            // The generator is reseeded with 0 on every reset, so random sequences repeat from one
            // test to the next. Unity seeds its generator differently at each start.
            Random.InitState(0);
        }
    }
}
