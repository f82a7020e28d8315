// Stand-in for the Unity player's loop and input devices: reads typed commands from standard input, sets the input, runs frames, and answers.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityPlayer
{
    /// <summary>
    /// Reads commands line by line, turns each into held keys, mouse state, axis values or direct
    /// UI calls, and runs engine frames so their effects show; state prints the game's objects.
    /// </summary>
    public static class Program
    {
        const string Help = "commands: scene NAME | hold KEY [FRAMES] | press KEY | mouse BUTTON X Y [FRAMES] | scroll DELTA | click NAME"
            + " | toggle NAME on|off | slide NAME VALUE | hover NAME | leave NAME | wait SECONDS | state | quit";

        public static void Main()
        {
            Boot.Start();
            string line;
            while (!Application.QuitRequested && (line = Console.ReadLine()) != null && Execute(line)) { }
        }

        /// Runs one typed command; false for `quit`. Tests type their commands through it too.
        public static bool Execute(string line)
        {
            var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            if (w[0] == "quit") return false;
            try { Run(w); }
            catch (FormatException e) { Console.WriteLine($"error: {line.Trim()}: {e.Message}"); }
            catch (Exception e) { Engine.ReportException(e); }   // thrown by the game (a listener, say): logged as Unity's console would
            return true;
        }

        static void Run(string[] w)
        {
            string Arg(int i) => i < w.Length ? w[i] : throw new FormatException("missing argument");
            switch (w[0]) {
                case "scene": SceneManager.LoadScene(Arg(1)); Engine.RunFrame(); break;
                case "hold": Hold(Key(Arg(1)), w.Length > 2 ? Int(w[2]) : 1); break;
                case "press": Hold(Key(Arg(1)), 1); break;
                case "mouse": {
                    int button = Int(Arg(1));
                    if (button < 0 || button > 2) throw new FormatException("mouse button is 0, 1 or 2");
                    Input.SetMousePosition(new Vector3(Float(Arg(2)), Float(Arg(3)), 0));
                    Input.SetMouseButton(button, true);
                    Engine.RunFrames(w.Length > 4 ? Int(w[4]) : 1);
                    Input.SetMouseButton(button, false);
                    break;
                }
                case "scroll": Input.SetAxis("Mouse ScrollWheel", Float(Arg(1))); Engine.RunFrame(); Input.SetAxis("Mouse ScrollWheel", 0); break;
                // Invokes onClick directly after the interactability check, with no raycast, so a
                // button covered by another element still receives it, unlike a click in Unity.
                case "click": Act(Find<Button>(Arg(1)), b => { if (b.IsInteractable()) b.onClick.Invoke(); else Console.WriteLine($"error: {b.name} is not interactable"); }); break;
                case "toggle": {
                    bool on = Arg(2) == "on" ? true : Arg(2) == "off" ? false : throw new FormatException("toggle takes on or off");
                    Act(Find<Toggle>(Arg(1)), t => t.isOn = on);
                    break;
                }
                case "slide": { float v = Float(Arg(2)); Act(Find<Slider>(Arg(1)), s => s.value = v); break; }
                case "hover": Act(Pointed(Arg(1)), go => {
                        foreach (var h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData());
                        if (go.GetComponent<Collider2D>() != null) Engine.Send(go, "OnMouseEnter", null);   // as in Unity, only to an object with a collider
                    }); break;
                // Only pointer exit handlers are called here; Unity would also send OnMouseExit to
                // an object with a collider that the mouse leaves.
                case "leave": Act(Pointed(Arg(1)), go => {
                        foreach (var h in go.GetComponents<IPointerExitHandler>()) h.OnPointerExit(new PointerEventData());
                    }); break;
                case "wait": Engine.RunSeconds(Float(Arg(1))); break;
                case "state": State(); break;
                default: Console.WriteLine($"error: unknown command '{w[0]}'; {Help}"); break;
            }
        }

        static void Hold(KeyCode key, int frames)
        {
            Input.SetKey(key, true);
            Engine.RunFrames(Math.Max(1, frames));
            Input.SetKey(key, false);
            Engine.RunFrame();   // a frame with the key up, so that a key typed next goes down anew
        }

        // A command that acts runs one frame after it, so that its effect shows.
        static void Act<T>(T target, Action<T> act) where T : class
        {
            if (target == null) return;
            act(target);
            Engine.RunFrame();
        }

        // The active component of that object name (a UI name such as Start or Back), or an error line.
        static T Find<T>(string name) where T : Component
        {
            var found = Engine.Live<T>().FirstOrDefault(c => c.name == name && (!(c is Behaviour b) || b.enabled));
            if (found == null) Console.WriteLine($"error: no active {typeof(T).Name} named '{name}'");
            return found;
        }

        // The active object of that name, preferring one with pointer handlers.
        static GameObject Pointed(string name)
        {
            var all = Engine.Objects().Where(g => g.name == name && g.IsLive).ToList();
            var go = all.FirstOrDefault(g => g.GetComponents<IPointerEnterHandler>().Any() || g.GetComponents<IPointerExitHandler>().Any()) ?? all.FirstOrDefault();
            if (go == null) Console.WriteLine($"error: no active object named '{name}'");
            return go;
        }

        static KeyCode Key(string s) => Enum.TryParse(s, true, out KeyCode k) && Enum.IsDefined(typeof(KeyCode), k) ? k
            : throw new FormatException($"unknown key '{s}' (keys: {string.Join(", ", Enum.GetNames(typeof(KeyCode)))})");
        static int Int(string s) => int.Parse(s, CultureInfo.InvariantCulture);
        static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        static string Tile(Transform t) => $"({Mathf.RoundToInt(t.position.x)}, {Mathf.RoundToInt(t.position.y)})";
        static string Health(Entity e) => e.HealthBar != null ? $"{e.Health:0.##}/{e.HealthBar.MaxHealth:0.##}" : "-";

        // scene, time, pause; the player; each enemy; the screens open.
        static void State()
        {
            var ui = UIManager.Instance;
            Console.WriteLine($"scene {SceneManager.GetActiveScene().name} | time scale {Time.timeScale:0.###} | paused {(ui != null && ui.Paused ? "yes" : "no")}");
            var player = GameManager.Instance != null ? GameManager.Instance.Player : null;
            if (player != null) {
                var rune = player.GetComponent<PlayerController>().EquippedRune;
                var p = player.GetComponent<Player>();
                Console.WriteLine($"player {Tile(player.transform)} health {Health(p)} rune {(rune != null ? rune.RuneName + " (" + rune.Type + ")" : "none")}{(p.IsDead ? " dead" : "")}");
            }
            var gm = GameManager.Instance;
            if (gm != null && gm.MapGrid != null && player != null) {
                var pickups = Engine.Live<RunePickup>().Select(r => r.name.Replace("(Clone)", "") + " " + Tile(r.transform));
                Console.WriteLine($"map {gm.MapGrid.GetLength(0)}x{gm.MapGrid.GetLength(1)} | gates {Engine.Live<TutorialGate>().Count()}"
                    + $" | pickups {(pickups.Any() ? string.Join(", ", pickups) : "none")}");
            }
            foreach (var e in Engine.Live<Enemy>())
                Console.WriteLine($"enemy {e.name} {Tile(e.transform)} health {Health(e)}{(e.IsDead ? " dead" : "")}");
            var screens = Engine.Objects().Where(g => g.IsLive && g.transform.parent == null).Select(g => g.transform)
                .Where(t => Enum.TryParse(t.name.Replace("(Clone)", ""), out ScreenPrefab s) && s != ScreenPrefab.HealthBar && s != ScreenPrefab.DamageText)
                .Select(t => t.name.Replace("(Clone)", "") + (t.GetComponent<Journal>() is Journal j ? $" ({j.CurrentPage})" : ""));
            Console.WriteLine("screens " + (screens.Any() ? string.Join(", ", screens) : "none"));
        }
    }
}
