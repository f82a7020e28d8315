// Stand-in for Unity's 2D rendering (nothing is drawn): camera, renderers and visibility, sprites, materials, shaders, textures, particles.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// An orthographic camera centred on its transform's x and y, looking at the 1280x720 Screen.
    public class Camera : Behaviour {
        [SerializeField] float m_OrthographicSize = 5f;

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// The enabled Camera on the active object tagged "MainCamera", or null.
        public static Camera main {
            get {
                var go = GameObject.FindGameObjectWithTag("MainCamera");
                var cam = go != null ? go.GetComponent<Camera>() : null;
                return cam != null && cam.enabled ? cam : null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3((position.x - c.x + w) / (2 * w) * Screen.width,
                               (position.y - c.y + h) / (2 * h) * Screen.height, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return new Vector3(c.x + (position.x / Screen.width * 2 - 1) * w,
                               c.y + (position.y / Screen.height * 2 - 1) * h, c.z + position.z);
        }

        // True when a box centred at p with these half extents overlaps the camera's view rectangle.
        internal bool Sees(Vector3 p, Vector2 extents) {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * aspect;
            return Math.Abs(p.x - c.x) <= w + extents.x && Math.Abs(p.y - c.y) <= h + extents.y;
        }
    }

    public class Renderer : Component {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [SerializeField] int m_SortingOrder;
        bool visible;
        int seenPass;
        static int pass;
        static readonly List<Renderer> visibleNow = new List<Renderer>();

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public bool isVisible { get { return visible; } }
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }

        /// The renderer's own material: the first get copies the shared one and uses the copy from then on.
        /// A material this renderer copied before is returned as it is, even after being set back.
        public Material material {
            get {
                if (m_Material != null && m_Material.owner != this) {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    m_Material.owner = this;
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        // Half the size of what this renderer draws, in world units (a point when unknown).
        internal virtual Vector2 Extents() { return Vector2.zero; }

        /// isVisible from Camera.main's view rectangle, with OnBecameVisible / OnBecameInvisible on change.
        /// A renderer that left the scene (destroyed or inactive) turns invisible quietly.
        internal static void UpdateVisibility() {
            pass++;
            var cam = Camera.main;
            foreach (var r in Engine.Live<Renderer>()) {
                r.seenPass = pass;
                if (r.destroyed || !r.gameObject.activeInHierarchy) continue;
                bool now = cam != null && r.m_Enabled && cam.Sees(r.transform.position, r.Extents());
                if (now == r.visible) continue;
                r.visible = now;
                if (now) visibleNow.Add(r); else visibleNow.Remove(r);
                Engine.Send(r.gameObject, now ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
            for (int i = visibleNow.Count - 1; i >= 0; i--) {
                var r = visibleNow[i];
                if (r.seenPass == pass && !r.destroyed && r.gameObject.activeInHierarchy) continue;
                r.visible = false;
                visibleNow.RemoveAt(i);
            }
        }
    }

    public class SpriteRenderer : Renderer {
        static Material defaultMaterial;
        internal static Material DefaultMaterial {
            get { return defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" }); }
        }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public SpriteRenderer() { sharedMaterial = DefaultMaterial; }

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        internal override Vector2 Extents() {
            if (m_Sprite == null) return Vector2.zero;
            Vector3 s = transform.lossyScale;
            return new Vector2(m_Sprite.rect.width / m_Sprite.pixelsPerUnit * Math.Abs(s.x) / 2,
                               m_Sprite.rect.height / m_Sprite.pixelsPerUnit * Math.Abs(s.y) / 2);
        }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Sprite : Object {
        [SerializeField] Rect m_Rect;
        [SerializeField] float m_PixelsPerUnit = 128f;

        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

        /// A blank sprite of width x height pixels (rect = textureRect = (0, 0, width, height)); the game takes 128 pixels a unit.
        public static Sprite Create(string name, float width, float height, float pixelsPerUnit = 128f) {
            return new Sprite { name = name, m_Rect = new Rect(0, 0, width, height), m_PixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Shader : Object {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, Vector4> globals = new Dictionary<int, Vector4>();

        static Shader() { Register("Sprites/Default"); Register("UI/Default"); }
        Shader() { }

        /// The shader of that name: a built-in one ("Sprites/Default", "UI/Default") or one registered; null otherwise.
        public static Shader Find(string name) {
            return name != null && known.TryGetValue(name, out var s) ? s : null;
        }

        /// Makes a shader known to Find (the player stand-in's custom shaders); returns the existing one if already known.
        internal static Shader Register(string name) {
            if (!known.TryGetValue(name, out var s)) known[name] = s = new Shader { name = name };
            return s;
        }

        /// The same id for the same name for the whole run.
        public static int PropertyToID(string name) {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        public static Vector4 GetGlobalVector(string name) { return GetGlobalVector(PropertyToID(name)); }
        public static Vector4 GetGlobalVector(int nameID) { return globals.TryGetValue(nameID, out var v) ? v : Vector4.zero; }
        public static void SetGlobalVector(string name, Vector4 value) { SetGlobalVector(PropertyToID(name), value); }
        public static void SetGlobalVector(int nameID, Vector4 value) { globals[nameID] = value; }
        internal static void ClearGlobals() { globals.Clear(); }
    }

    public class Material : Object {
        Shader shaderField;
        Color colorField = Color.white;
        Dictionary<int, float> floats;
        internal Renderer owner;   // the renderer whose `material` get made this copy

        public Material(Shader shader) { shaderField = shader; }
        public Material(Material source) {
            name = source.name;
            shaderField = source.shaderField;
            colorField = source.colorField;
            if (source.floats != null) floats = new Dictionary<int, float>(source.floats);
        }

        public Shader shader { get { return shaderField; } set { shaderField = value; } }
        public Color color { get { return colorField; } set { colorField = value; } }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { (floats ?? (floats = new Dictionary<int, float>()))[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return floats != null && floats.TryGetValue(nameID, out var v) ? v : 0f; }

    }

    /// A texture in memory; GetPixel wraps coordinates outside it (Unity's default Repeat mode).
    public class Texture2D : Object {
        readonly int w, h;
        readonly Color[] pixels;

        public Texture2D(int width, int height) {
            w = Math.Max(1, width);
            h = Math.Max(1, height);
            pixels = new Color[w * h];   // every pixel starts clear
        }

        public int width { get { return w; } }
        public int height { get { return h; } }

        public Color GetPixel(int x, int y) { return pixels[Wrap(y, h) * w + Wrap(x, w)]; }
        public void SetPixel(int x, int y, Color color) {
            if (x >= 0 && x < w && y >= 0 && y < h) pixels[y * w + x] = color;
        }
        static int Wrap(int v, int n) { v %= n; return v < 0 ? v + n : v; }
    }

    /// Particles in the system's local space. Settings (public fields) are Unity's defaults; a prefab changes them.
    public class ParticleSystem : Component {
        public struct Particle {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
        }

        public float duration = 5f;        // seconds of emission per cycle
        public bool loop = true;           // start a new cycle at the end of duration
        public bool playOnAwake = true;    // starts playing at its first update unless Play or Stop came first
        public float startLifetime = 5f;   // seconds a particle lives
        public float startSpeed = 5f;      // units a second, in a random direction of the x-y plane
        public float emissionRate = 10f;   // particles a second while emitting
        public int maxParticles = 1000;

        enum State { Stopped, Playing, Stopping }
        State state;
        bool emitting, awoken;
        float time, owed;
        readonly List<Particle> particles = new List<Particle>();
        readonly System.Random rng = new System.Random(7);

        /// Playing: emitting, or past the end of a non-looping cycle with particles still alive.
        public bool isPlaying { get { return state == State.Playing; } }
        /// Stopped: not playing and every particle dead.
        public bool isStopped { get { return state == State.Stopped; } }
        public int particleCount { get { return particles.Count; } }

        public void Play() {
            awoken = true;
            if (state == State.Playing) return;
            state = State.Playing;
            emitting = true;
            time = 0;
            owed = 0;
        }

        /// Stops emitting; the system is stopped once its particles have died.
        public void Stop() {
            awoken = true;
            emitting = false;
            if (state == State.Playing) state = State.Stopping;
            Settle();
        }

        /// Emits count particles at once, playing or not.
        public void Emit(int count) {
            for (int i = 0; i < count && particles.Count < maxParticles; i++) {
                double a = rng.NextDouble() * 2 * Math.PI;
                particles.Add(new Particle {
                    position = Vector3.zero,
                    velocity = new Vector3((float)Math.Cos(a) * startSpeed, (float)Math.Sin(a) * startSpeed, 0),
                    remainingLifetime = startLifetime, startLifetime = startLifetime });
            }
            Settle();
        }

        /// Copies the live particles into the array (as many as fit); returns how many were copied.
        public int GetParticles(Particle[] array) {
            int n = Math.Min(particles.Count, array.Length);
            particles.CopyTo(0, array, 0, n);
            return n;
        }

        /// Replaces the live particles with the first size of the array.
        public void SetParticles(Particle[] array, int size) {
            particles.Clear();
            for (int i = 0; i < Math.Min(size, array.Length); i++) particles.Add(array[i]);
            Settle();
        }

        // Not emitting: playing on while particles live after a cycle's end, stopped once none are left.
        void Settle() {
            if (emitting) return;
            if (particles.Count == 0) state = State.Stopped;
            else if (state == State.Stopped) state = State.Stopping;
        }

        void Step(float dt) {
            if (!awoken) { awoken = true; if (playOnAwake) Play(); }
            if (dt <= 0) return;
            for (int i = 0; i < particles.Count; i++) {
                var p = particles[i];
                p.remainingLifetime -= dt;
                p.position += p.velocity * dt;
                particles[i] = p;
            }
            particles.RemoveAll(p => p.remainingLifetime <= 0);
            if (emitting) {
                time += dt;
                owed += emissionRate * dt;
                int n = (int)owed;
                owed -= n;
                Emit(n);
                if (time >= duration) {
                    if (loop && duration > 0) time %= duration;
                    else emitting = false;
                }
            }
            Settle();
        }

        /// Ages, moves and emits particles of every live system by dt (scaled time).
        internal static void UpdateAll(float dt) {
            foreach (var ps in Engine.Live<ParticleSystem>())
                if (!ps.destroyed) ps.Step(dt);
        }
    }
}
