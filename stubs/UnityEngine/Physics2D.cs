// Stand-in for Unity's 2D physics: colliders, bodies, queries and trigger messages (no solver), plus the 3D Rigidbody's spin.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    // Moved each fixed step by its velocity (and gravity when dynamic); nothing pushes it back.
    public class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] float m_GravityScale = 1;
        [SerializeField] float m_Mass = 1;
        [SerializeField] Vector2 m_Velocity;
        Vector2 force; // ForceMode2D.Force, applied at the next step

        public Rigidbody2D() { Physics2D.bodies.Add(this); }

        public RigidbodyType2D bodyType {
            get { return m_BodyType; }
            set { m_BodyType = value; if (value == RigidbodyType2D.Static) m_Velocity = Vector2.zero; }
        }
        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public float mass { get { return m_Mass; } set { m_Mass = Math.Max(1e-4f, value); } }
        public Vector2 velocity {
            get { return m_Velocity; }
            set { if (m_BodyType != RigidbodyType2D.Static) m_Velocity = value; }
        }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) m_Velocity += force / m_Mass;
            else this.force += force;
        }

        internal void Step(float dt)
        {
            // Only gravity and forces change the velocity. The body has no drag, angular velocity
            // or rotation, so unlike Unity's body it never turns.
            if (m_BodyType == RigidbodyType2D.Dynamic)
                m_Velocity += (Physics2D.gravity * m_GravityScale + force / m_Mass) * dt;
            force = Vector2.zero;
            if (m_BodyType != RigidbodyType2D.Static && (m_Velocity.x != 0 || m_Velocity.y != 0))
                transform.position += (Vector3)(m_Velocity * dt);
        }
    }

    // The 3D body, only as far as ExampleWheelController uses it: spin from torque (unit mass and inertia, no gravity).
    public class Rigidbody : Component
    {
        [SerializeField] float m_MaxAngularVelocity = 7;
        Vector3 spin, torque;

        public Rigidbody() { Physics2D.bodies3D.Add(this); }

        public float maxAngularVelocity { get { return m_MaxAngularVelocity; } set { m_MaxAngularVelocity = Math.Max(0, value); } }
        public Vector3 angularVelocity { get { return spin; } set { spin = value; } }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Vector3 t = transform.rotation * torque;
            if (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange) spin += t;
            else this.torque += t;
        }

        internal void Step(float dt)
        {
            // Spin is never damped here, while Unity's body loses some spin each step to angular
            // drag.
            spin += torque * dt;
            torque = Vector3.zero;
            if (spin.magnitude > m_MaxAngularVelocity) spin = spin.normalized * m_MaxAngularVelocity;
            float speed = spin.magnitude;
            if (speed > 0) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, spin / speed) * transform.rotation;
        }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        // Bookkeeping of Physics2D (runtime only).
        internal readonly int id = ++Physics2D.lastId;
        internal bool inGrid, mobile, hasShape;
        internal Physics2D.Shape last; // shape at the last refresh
        internal int cx0, cy0, cx1, cy1, stamp;

        public Collider2D() { Physics2D.fresh.Add(this); }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        // Shape for the given world position and scale; false if the collider has none of its own.
        internal virtual bool ShapeAt(Vector3 pos, Vector3 scale, out Physics2D.Shape s) { s = default; return false; }
        /// <summary>
        /// The offset is scaled per axis but never rotated, unlike Unity, which turns it with the
        /// transform.
        /// </summary>
        internal Vector2 Centre(Vector3 pos, Vector3 scale) => new Vector2(pos.x + m_Offset.x * scale.x, pos.y + m_Offset.y * scale.y);
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = new Vector2(1, 1);

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override bool ShapeAt(Vector3 pos, Vector3 scale, out Physics2D.Shape s)
        {
            // The transform's rotation is ignored, so the box stays axis-aligned where Unity's box
            // would turn with the object.
            s = Physics2D.Shape.Box(Centre(pos, scale), new Vector2(Math.Abs(m_Size.x * scale.x) / 2, Math.Abs(m_Size.y * scale.y) / 2));
            return true;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override bool ShapeAt(Vector3 pos, Vector3 scale, out Physics2D.Shape s)
        {
            s = Physics2D.Shape.Circle(Centre(pos, scale), m_Radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y)));
            return true;
        }
    }

    // Unity merges child colliders into it; here it has no shape of its own and the children keep theirs.
    public class CompositeCollider2D : Collider2D { }

    // The parameter type of OnCollisionEnter2D; never sent, as there is no solver to make contacts.
    public class Collision2D
    {
        readonly Collider2D other;
        internal Collision2D(Collider2D other) { this.other = other; }
        public Transform transform => other.transform;
    }

    /// <summary>
    /// Unity's hit also carries normal, fraction and rigidbody. This one has only collider, point,
    /// distance and transform.
    /// </summary>
    public struct RaycastHit2D
    {
        readonly Collider2D hit;
        readonly Vector2 at;
        readonly float dist;

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance) { hit = collider; at = point; dist = distance; }

        public Collider2D collider => hit;
        public Transform transform => hit != null ? hit.transform : null;
        public Vector2 point => at;
        public float distance => dist;

        public static implicit operator bool(RaycastHit2D h) => h.hit != null;
    }

    public static class Physics2D
    {
        // An axis-aligned box or a circle in world space.
        internal struct Shape
        {
            public Vector2 c, h; // centre, half extents
            public float r;
            public bool circle;

            public static Shape Box(Vector2 c, Vector2 h) => new Shape { c = c, h = h };
            public static Shape Circle(Vector2 c, float r) => new Shape { c = c, h = new Vector2(r, r), r = r, circle = true };
            public bool Same(in Shape o) => c.x == o.c.x && c.y == o.c.y && h.x == o.h.x && h.y == o.h.y && circle == o.circle;
        }

        internal const int DefaultRaycastLayers = ~(1 << 2); // every layer but "Ignore Raycast", as in Unity
        /// <summary>
        /// Gravity is fixed at Unity's default and cannot be set, unlike Unity's Physics2D.gravity.
        /// </summary>
        internal static readonly Vector2 gravity = new Vector2(0, -9.81f);
        const float Eps = 1e-4f, MaxRay = 1000f;

        internal static int lastId;
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Rigidbody> bodies3D = new List<Rigidbody>();
        // Colliders made since the last refresh; then either in the grid (still ones) or in `mobile` (moving ones).
        internal static readonly List<Collider2D> fresh = new List<Collider2D>();
        static readonly List<Collider2D> known = new List<Collider2D>(), mobile = new List<Collider2D>();
        static readonly Dictionary<long, List<Collider2D>> grid = new Dictionary<long, List<Collider2D>>();
        static int gx0 = int.MaxValue, gy0 = int.MaxValue, gx1 = int.MinValue, gy1 = int.MinValue; // occupied cells
        static int stamp, sweep;
        const int SweepEvery = 4; // a still collider is checked for movement every 4th step

        // Trigger pairs of the last step and this one, keyed by both ids, in the order found.
        static Dictionary<long, (Collider2D a, Collider2D b)> pairs = new Dictionary<long, (Collider2D, Collider2D)>();
        static Dictionary<long, (Collider2D a, Collider2D b)> nextPairs = new Dictionary<long, (Collider2D, Collider2D)>();
        static readonly List<long> order = new List<long>(), nextOrder = new List<long>();
        static readonly Dictionary<Collider2D, Rigidbody2D> activeBody = new Dictionary<Collider2D, Rigidbody2D>(ReferenceEqualityComparer.Instance);
        static readonly List<Collider2D> active = new List<Collider2D>(), scratch = new List<Collider2D>();

        // ---- the fixed step ----

        internal static void Simulate(float dt)
        {
            bodies.RemoveAll(b => b.destroyed || b.gameObject == null || b.gameObject.isAsset);
            foreach (var b in bodies.ToArray()) if (!b.destroyed && b.gameObject.IsLive) b.Step(dt);
            bodies3D.RemoveAll(b => b.destroyed || b.gameObject == null || b.gameObject.isAsset);
            foreach (var b in bodies3D.ToArray()) if (!b.destroyed && b.gameObject.IsLive) b.Step(dt);

            Refresh(true);
            FindActive();
            nextPairs.Clear();
            nextOrder.Clear();
            foreach (var a in active) {
                if (!Usable(a, out var sa)) continue;
                var bodyA = activeBody[a];
                Candidates(sa, scratch);
                foreach (var b in scratch) {
                    if (b == (object)a || !a.isTrigger && !b.isTrigger || !Usable(b, out var sb)) continue;
                    if (activeBody.TryGetValue(b, out var bodyB) && (bodyB == (object)bodyA || b.id < a.id)) continue;
                    if (!Overlap(sa, sb)) continue;
                    long key = a.id < b.id ? (long)a.id << 32 | (uint)b.id : (long)b.id << 32 | (uint)a.id;
                    if (nextPairs.ContainsKey(key)) continue;
                    nextPairs[key] = (a, b);
                    nextOrder.Add(key);
                }
            }
            var oldPairs = pairs;
            var oldOrder = order.ToArray();
            pairs = nextPairs;
            nextPairs = oldPairs;
            order.Clear();
            order.AddRange(nextOrder);
            foreach (var key in oldOrder)
                if (!pairs.ContainsKey(key)) Tell(oldPairs[key], "OnTriggerExit2D");
            foreach (var key in order)
                Tell(pairs[key], oldPairs.ContainsKey(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
        }

        // Colliders attached to a moving (non-static) body: the ones that can start trigger pairs.
        static void FindActive()
        {
            active.Clear();
            activeBody.Clear();
            foreach (var body in bodies) {
                if (body.destroyed || body.bodyType == RigidbodyType2D.Static || !body.gameObject.IsLive) continue;
                foreach (var c in body.gameObject.GetComponentsInChildren<Collider2D>()) {
                    if (BodyOf(c) != (object)body || activeBody.ContainsKey(c)) continue;
                    activeBody[c] = body;
                    active.Add(c);
                    if (!c.mobile && c.hasShape) MakeMobile(c);
                }
            }
        }

        // Both objects hear of the pair (and a body's object, when the collider sits below it).
        static void Tell((Collider2D a, Collider2D b) pair, string message)
        {
            Deliver(pair.a, message, pair.b);
            Deliver(pair.b, message, pair.a);
        }

        static void Deliver(Collider2D c, string message, Collider2D other)
        {
            var go = c.gameObject;
            if (go == null || !go.IsLive) return;
            Engine.Send(go, message, other);
            var body = BodyOf(c);
            if (body != null && body.gameObject != go && body.gameObject.IsLive) Engine.Send(body.gameObject, message, other);
        }

        internal static Rigidbody2D BodyOf(Collider2D c)
        {
            if (c.gameObject == null) return null;
            for (var t = c.transform; !(t is null); t = t.parent) {
                var rb = t.gameObject.GetComponent<Rigidbody2D>();
                if (rb != null) return rb;
            }
            return null;
        }

        // ---- the grid of still colliders ----

        struct Pose { public Vector3 pos, scale; public Quaternion rot; }
        static readonly Dictionary<Transform, Pose> poses = new Dictionary<Transform, Pose>(ReferenceEqualityComparer.Instance);

        // World pose, worked out once per transform for a whole refresh.
        static Pose PoseOf(Transform t)
        {
            if (poses.TryGetValue(t, out var p)) return p;
            return poses[t] = Child(t.parent, t);
        }

        static Pose Child(Transform parent, Transform t)
        {
            if (parent is null) return new Pose { pos = t.localPosition, rot = t.localRotation, scale = t.localScale };
            var q = PoseOf(parent);
            return new Pose {
                pos = q.pos + q.rot * Vector3.Scale(q.scale, t.localPosition),
                rot = q.rot * t.localRotation,
                scale = Vector3.Scale(q.scale, t.localScale)
            };
        }

        // A collider's shape from the memo (its own transform is not stored: most are leaves such as tiles).
        static bool ShapeNow(Collider2D c, out Shape s)
        {
            var t = c.transform;
            var p = poses.TryGetValue(t, out var known) ? known : Child(t.parent, t);
            return c.ShapeAt(p.pos, p.scale, out s);
        }

        static bool Dead(Collider2D c) => c.destroyed || c.gameObject is null || c.gameObject.destroyed || c.gameObject.isAsset;

        // Places new colliders; with `full`, also drops dead ones and moves those that moved out of the grid.
        static void Refresh(bool full)
        {
            poses.Clear();
            foreach (var c in fresh) {
                if (Dead(c)) continue;
                known.Add(c);
                if (!(c.hasShape = ShapeNow(c, out c.last))) continue;
                Place(c);
            }
            fresh.Clear();
            if (!full) return;
            int n = 0;
            sweep++;
            for (int i = 0; i < known.Count; i++) {
                var c = known[i];
                if (Dead(c)) {
                    if (c.inGrid) Unplace(c);
                    c.mobile = false;
                    continue;
                }
                known[n++] = c;
                // A still collider is re-read only every fourth step, when (id + sweep) % 4 is 0;
                // for example, id 5 is re-read when sweep is 3, 7, 11. A collider moved through
                // its transform therefore keeps its old grid shape for up to three steps, whereas
                // Unity syncs moved transforms at every simulation step.
                if (c.mobile || !c.hasShape || (c.id + sweep) % SweepEvery != 0) continue;
                ShapeNow(c, out var s);
                if (!s.Same(c.last)) MakeMobile(c);
            }
            known.RemoveRange(n, known.Count - n);
            mobile.RemoveAll(c => !c.mobile);
        }

        static void MakeMobile(Collider2D c)
        {
            if (c.inGrid) Unplace(c);
            c.mobile = true;
            mobile.Add(c);
        }

        static int Cell(float v) => (int)Math.Floor(v + 0.5f); // cells are centred on whole numbers
        static long Key(int x, int y) => (long)x << 32 | (uint)y;

        static void Place(Collider2D c)
        {
            var s = c.last;
            c.cx0 = Cell(s.c.x - s.h.x + Eps); c.cx1 = Math.Max(c.cx0, Cell(s.c.x + s.h.x - Eps));
            c.cy0 = Cell(s.c.y - s.h.y + Eps); c.cy1 = Math.Max(c.cy0, Cell(s.c.y + s.h.y - Eps));
            if (c.cx1 - c.cx0 > 4000 || c.cy1 - c.cy0 > 4000) { c.mobile = true; mobile.Add(c); return; } // huge: test it always
            for (int x = c.cx0; x <= c.cx1; x++)
                for (int y = c.cy0; y <= c.cy1; y++) {
                    if (!grid.TryGetValue(Key(x, y), out var list)) grid[Key(x, y)] = list = new List<Collider2D>();
                    list.Add(c);
                }
            gx0 = Math.Min(gx0, c.cx0); gx1 = Math.Max(gx1, c.cx1);
            gy0 = Math.Min(gy0, c.cy0); gy1 = Math.Max(gy1, c.cy1);
            c.inGrid = true;
        }

        static void Unplace(Collider2D c)
        {
            for (int x = c.cx0; x <= c.cx1; x++)
                for (int y = c.cy0; y <= c.cy1; y++)
                    if (grid.TryGetValue(Key(x, y), out var list)) list.Remove(c);
            c.inGrid = false;
        }

        // Shape as it is now: from the grid for still colliders, from the transform for the others.
        static bool Usable(Collider2D c, out Shape s)
        {
            s = default;
            if (c.destroyed || !c.enabled || c.gameObject == null || !c.gameObject.IsLive) return false;
            if (c.inGrid) { s = c.last; return true; }
            var t = c.transform;
            return poses.TryGetValue(t, out var p) ? c.ShapeAt(p.pos, p.scale, out s) : c.ShapeAt(t.position, t.lossyScale, out s);
        }

        // Every collider that may touch the area around s: its grid cells, plus all moving and new colliders.
        static void Candidates(in Shape s, List<Collider2D> into)
        {
            into.Clear();
            stamp++;
            int x0 = Math.Max(gx0, Cell(s.c.x - s.h.x - Eps)), x1 = Math.Min(gx1, Cell(s.c.x + s.h.x + Eps));
            int y0 = Math.Max(gy0, Cell(s.c.y - s.h.y - Eps)), y1 = Math.Min(gy1, Cell(s.c.y + s.h.y + Eps));
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    if (grid.TryGetValue(Key(x, y), out var list)) Add(list, into);
            Add(mobile, into);
            Add(fresh, into);
        }

        static void Add(List<Collider2D> from, List<Collider2D> into)
        {
            foreach (var c in from)
                if (c.stamp != stamp) { c.stamp = stamp; into.Add(c); }
        }

        static void BeforeQuery()
        {
            if (fresh.Count > 64) Refresh(false);
            poses.Clear();
        }

        static bool Overlap(in Shape a, in Shape b)
        {
            if (a.circle && b.circle) {
                float rr = a.r + b.r - Eps;
                return rr > 0 && (a.c - b.c).sqrMagnitude < rr * rr;
            }
            if (a.circle) return CircleBox(a.c, a.r, b);
            if (b.circle) return CircleBox(b.c, b.r, a);
            return Math.Abs(a.c.x - b.c.x) < a.h.x + b.h.x - Eps && Math.Abs(a.c.y - b.c.y) < a.h.y + b.h.y - Eps;
        }

        static bool CircleBox(Vector2 p, float r, in Shape box)
        {
            float qx = Math.Abs(p.x - box.c.x) - box.h.x, qy = Math.Abs(p.y - box.c.y) - box.h.y;
            if (qx < -Eps && qy < -Eps) return true; // centre inside the box
            float dx = Math.Max(qx, 0), dy = Math.Max(qy, 0), rr = r - Eps;
            return rr > 0 && dx * dx + dy * dy < rr * rr;
        }

        static bool InMask(Collider2D c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

        // ---- queries ----

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
            => RaycastAll(origin, direction, distance, DefaultRaycastLayers);

        // Every collider the segment crosses, those holding the origin first (distance 0), nearest first.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            BeforeQuery();
            Vector2 d = direction.normalized;
            // Unity casts as far as asked, to infinity by default, but here the ray never goes
            // past 1000 units.
            float len = float.IsNaN(distance) ? 0 : Math.Clamp(distance, 0, MaxRay);
            if (d.sqrMagnitude == 0) len = 0;
            var found = new List<Collider2D>();
            stamp++;
            RayCells(origin, d, len, found);
            Add(mobile, found);
            Add(fresh, found);
            var hits = new List<(RaycastHit2D hit, int id)>();
            foreach (var c in found) {
                if (!Usable(c, out var s) || !InMask(c, layerMask)) continue;
                float t = s.circle ? RayCircle(origin, d, len, s) : RayBox(origin, d, len, s);
                if (t >= 0) hits.Add((new RaycastHit2D(c, origin + d * t, t), c.id));
            }
            hits.Sort((a, b) => a.hit.distance != b.hit.distance ? a.hit.distance.CompareTo(b.hit.distance) : a.id.CompareTo(b.id));
            var result = new RaycastHit2D[hits.Count];
            for (int i = 0; i < result.Length; i++) result[i] = hits[i].hit;
            return result;
        }

        // Distance along the ray to the box, 0 if it holds the origin, -1 if missed or only grazed.
        static float RayBox(Vector2 o, Vector2 d, float len, in Shape s)
        {
            float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
            if (!Slab(o.x, d.x, s.c.x - s.h.x, s.c.x + s.h.x, ref t0, ref t1)) return -1;
            if (!Slab(o.y, d.y, s.c.y - s.h.y, s.c.y + s.h.y, ref t0, ref t1)) return -1;
            float enter = Math.Max(t0, 0);
            return t1 > enter + Eps && enter <= len ? enter : -1;
        }

        // Narrows [t0, t1] to where the ray is between min and max on one axis; false if it never is.
        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return o > min + Eps && o < max - Eps;
            float a = (min - o) / d, b = (max - o) / d;
            t0 = Math.Max(t0, Math.Min(a, b));
            t1 = Math.Min(t1, Math.Max(a, b));
            return true;
        }

        static float RayCircle(Vector2 o, Vector2 d, float len, in Shape s)
        {
            Vector2 f = o - s.c;
            float c = f.sqrMagnitude - s.r * s.r;
            if (c < 0) return 0;
            float b = Vector2.Dot(f, d), disc = b * b - c;
            if (disc <= 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            return t < 0 || t > len ? -1 : t;
        }

        // Walks the grid cells that the segment passes through (cells span v-0.5..v+0.5 around whole numbers).
        static void RayCells(Vector2 o, Vector2 d, float len, List<Collider2D> into)
        {
            if (gx0 > gx1) return;
            float ox = o.x + 0.5f, oy = o.y + 0.5f, t0 = 0, t1 = len;
            if (!Clip(ox, d.x, gx0, gx1 + 1, ref t0, ref t1) || !Clip(oy, d.y, gy0, gy1 + 1, ref t0, ref t1) || t0 > t1) return;
            float px = ox + d.x * t0, py = oy + d.y * t0;
            int x = Math.Clamp((int)Math.Floor(px), gx0, gx1), y = Math.Clamp((int)Math.Floor(py), gy0, gy1);
            int sx = Math.Sign(d.x), sy = Math.Sign(d.y);
            float nextX = sx > 0 ? t0 + (x + 1 - px) / d.x : sx < 0 ? t0 + (x - px) / d.x : float.PositiveInfinity;
            float nextY = sy > 0 ? t0 + (y + 1 - py) / d.y : sy < 0 ? t0 + (y - py) / d.y : float.PositiveInfinity;
            float stepX = sx != 0 ? Math.Abs(1 / d.x) : 0, stepY = sy != 0 ? Math.Abs(1 / d.y) : 0;
            for (int guard = (gx1 - gx0) + (gy1 - gy0) + 4; guard > 0; guard--) {
                if (grid.TryGetValue(Key(x, y), out var list)) Add(list, into);
                if (nextX < nextY) {
                    if (nextX > t1) break;
                    x += sx; nextX += stepX;
                } else {
                    if (nextY > t1 || sy == 0) break;
                    y += sy; nextY += stepY;
                }
                if (x < gx0 || x > gx1 || y < gy0 || y > gy1) break;
            }
        }

        static bool Clip(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            t0 = Math.Max(t0, Math.Min(a, b));
            t1 = Math.Min(t1, Math.Max(a, b));
            return true;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
            => OverlapAll(Shape.Circle(point, Math.Max(0, radius)), DefaultRaycastLayers);

        // size is the full size of the box; the angle is ignored (boxes stay axis-aligned).
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle)
            => OverlapAll(Shape.Box(point, new Vector2(Math.Abs(size.x) / 2, Math.Abs(size.y) / 2)), DefaultRaycastLayers);

        static Collider2D[] OverlapAll(Shape area, int layerMask)
        {
            BeforeQuery();
            var found = new List<Collider2D>();
            Candidates(area, found);
            found.Sort((a, b) => a.id.CompareTo(b.id));
            var result = new List<Collider2D>();
            foreach (var c in found)
                if (Usable(c, out var s) && InMask(c, layerMask) && Overlap(area, s)) result.Add(c);
            return result.ToArray();
        }
    }
}
