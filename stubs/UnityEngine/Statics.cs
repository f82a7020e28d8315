// Stand-in for Unity's static services: Time, Input, Application, Debug, Screen, Resources and the SceneManager.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine {
    /// <summary>
    /// Keeps clock, input, asset and scene state in static fields that the engine loop and the
    /// player fill and reset between runs.
    /// </summary>
    public static class Time {
        internal static float frameDelta;
        static float fixedDelta = 0.02f;
        public static float time { get; internal set; }
        public static float deltaTime { get { return Engine.inFixedStep ? fixedDelta : frameDelta; } }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value; } }
        internal static void Reset() {
            time = frameDelta = unscaledDeltaTime = realtimeSinceStartup = 0;
            timeScale = 1f;
            fixedDelta = 0.02f;
        }
    }

    public enum KeyCode {
        None, Space, Escape, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, A, D, J, K, S, W, Z,
        UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public static class Input {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }
        public static bool GetMouseButton(int button) { return button >= 0 && button < buttons.Length && buttons[button]; }
        /// <summary>
        /// An axis name that was never set gives 0 here, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
        public static bool anyKey { get { return held.Count > 0 || buttons.Any(b => b); } }
        public static Vector3 mousePosition { get; private set; }

        /// The player stand-in and tests set the input of the coming frames.
        public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) held.Add(key); else held.Remove(key); }
        public static void SetMouseButton(int button, bool isHeld) { buttons[button] = isHeld; }
        public static void SetMousePosition(Vector3 screenPosition) { mousePosition = screenPosition; }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void EndFrame() { heldBefore.Clear(); heldBefore.UnionWith(held); }
        internal static void Reset() {
            held.Clear(); heldBefore.Clear(); axes.Clear();
            Array.Clear(buttons, 0, buttons.Length);
            mousePosition = Vector3.zero;
        }
    }

    public static class Application {
        public static bool QuitRequested { get; internal set; }
        /// <summary>
        /// Only raises a flag that the player's read loop checks, whereas Unity closes the player.
        /// </summary>
        public static void Quit() { QuitRequested = true; }
    }

    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Both overloads do nothing here; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Screen {
        /// <summary>
        /// Width and height are fixed here; Unity reports the current window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Resources {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static string Normal(string path) { return path.Replace('\\', '/').Trim('/'); }

        /// The player stand-in registers the editor's assets under their Resources paths.
        public static void Register(string path, Object asset) {
            path = Normal(path);
            if (string.IsNullOrEmpty(asset.name)) asset.name = path.Substring(path.LastIndexOf('/') + 1);
            assets[path] = asset;
        }
        public static Object Load(string path) { return assets.TryGetValue(Normal(path), out var a) ? a : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static T[] LoadAll<T>(string path) where T : Object {
            var folder = Normal(path) + "/";
            return assets.Where(a => a.Key.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
                .Select(a => a.Value).OfType<T>().ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager {
        internal static Scene active = new Scene("");
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return active; }
        /// Takes effect at the start of the next frame, as in Unity.
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
        internal static void RaiseLoaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}
