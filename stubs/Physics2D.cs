// Stand-in for the Unity engine's 2D physics: bodies moved by velocity and gravity, colliders as
// boxes, solid push-out, trigger and collision messages, ray casts and layers. Plain, not the
// engine's solver.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public sealed class Rigidbody2D : Component {
        public Vector2 linearVelocity;
        public float gravityScale = 1;
        public bool simulated = true;
        public float linearVelocityX { get => linearVelocity.x; set => linearVelocity.x = value; }
    }

    public struct Bounds {
        public Vector3 min, max;
        public override string ToString() => $"{min}..{max}";
    }

    // Every collider is a box of a size and offset, placed, turned and scaled by its transform.
    public class Collider2D : Behaviour {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1), offset;

        public Bounds bounds {
            get {
                Vector3 c = transform.TransformPoint(offset), s = transform.lossyScale;
                var half = new Vector3(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2, 0);
                return new Bounds { min = c - half, max = c + half };
            }
        }

        internal Rigidbody2D body {
            get {
                for (Transform t = transform; t != null; t = t.parent) {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public bool IsTouchingLayers(int layerMask) =>
            Physics2D.Colliders().Any(c => c != this && (layerMask & 1 << c.gameObject.layer) != 0 && Physics2D.Touch(this, c));
    }

    public sealed class BoxCollider2D : Collider2D { }
    public sealed class EdgeCollider2D : Collider2D { }
    public sealed class PolygonCollider2D : Collider2D { }

    public sealed class Collision2D {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct LayerMask {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public override string ToString() => value.ToString();
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << System.Array.IndexOf(Engine.layers, n));
    }

    public static class Physics2D {
        private const float Gravity = -9.81f, Contact = 0.01f, Friction = 0.4f;
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // Colliders that take part: enabled, on active objects, not on a body taken out of the
        // simulation.
        internal static List<Collider2D> Colliders() => Engine.Live<Collider2D>().Where(c => c.enabled && c.body?.simulated != false).ToList();

        private static (float x, float y) Overlap(Bounds p, Bounds q) =>
            (System.Math.Min(p.max.x, q.max.x) - System.Math.Max(p.min.x, q.min.x), System.Math.Min(p.max.y, q.max.y) - System.Math.Max(p.min.y, q.min.y));

        // Boxes that overlap or lie within a hair of each other touch.
        internal static bool Touch(Collider2D a, Collider2D b) => Touch(a.bounds, b.bounds);

        private static bool Touch(Bounds a, Bounds b) {
            (float x, float y) = Overlap(a, b);
            return x >= -Contact && y >= -Contact;
        }

        internal static void Step(float dt) {
            foreach (Rigidbody2D rb in Engine.Live<Rigidbody2D>().Where(rb => rb.simulated).ToArray()) {
                rb.linearVelocity.y += Gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.linearVelocity * dt);
                List<Collider2D> all = Colliders();
                foreach (Collider2D a in all.Where(c => !c.isTrigger && c.body == rb)) {
                    foreach (Collider2D b in all.Where(c => !c.isTrigger && c.body != rb)) PushOut(rb, a, b);
                }
            }

            List<Collider2D> live = Colliders();
            Bounds[] box = live.Select(c => c.bounds).ToArray();
            Rigidbody2D[] bodies = live.Select(c => c.body).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++) {
                for (int j = i + 1; j < live.Count; j++) {
                    // A pair counts when one side has a body, and not two colliders of one body.
                    if ((bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && Touch(box[i], box[j])) now.Add((live[i], live[j]));
                }
            }
            foreach ((Collider2D a, Collider2D b) in now) {
                bool trigger = a.isTrigger || b.isTrigger, entered = !touching.Contains((a, b));
                if (trigger) Tell(a, b, entered ? "OnTriggerEnter2D" : "OnTriggerStay2D");
                else if (entered) Tell(a, b, "OnCollisionEnter2D");
            }
            foreach ((Collider2D a, Collider2D b) in touching.Where(p => !now.Contains(p)).ToArray()) {
                if (a.isTrigger || b.isTrigger) Tell(a, b, "OnTriggerExit2D");
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        // The solid box a of body rb leaves the solid box b along the shorter way out, and loses
        // the velocity into it; a body resting on another slows by friction.
        private static void PushOut(Rigidbody2D rb, Collider2D a, Collider2D b) {
            Bounds p = a.bounds, q = b.bounds;
            (float x, float y) = Overlap(p, q);
            if (x <= 0 || y <= 0) return;
            if (x < y) {
                float side = p.min.x + p.max.x < q.min.x + q.max.x ? -1 : 1;
                rb.transform.position += new Vector3(side * x, 0, 0);
                if (rb.linearVelocity.x * side < 0) rb.linearVelocity.x = 0;
            }
            else {
                float side = p.min.y + p.max.y < q.min.y + q.max.y ? -1 : 1;
                rb.transform.position += new Vector3(0, side * y, 0);
                if (rb.linearVelocity.y * side < 0) rb.linearVelocity.y = 0;
                if (side > 0) rb.linearVelocityX = Vector2.MoveTowards(new Vector2(rb.linearVelocityX, 0), Vector2.zero, Friction * -Gravity * rb.gravityScale * Time.deltaTime).x;
            }
        }

        // The message goes to the scripts on each collider's object, with the other collider.
        private static void Tell(Collider2D a, Collider2D b, string message) {
            foreach ((Collider2D self, Collider2D other) in new[] { (a, b), (b, a) }) {
                if (self.destroyed) continue;
                object arg = message == "OnCollisionEnter2D" ? new Collision2D { gameObject = other.gameObject } : other;
                foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToArray()) Engine.Send(m, message, arg);
            }
        }

        // The nearest collider on the mask's layers along the ray; one that holds the start counts.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
            Collider2D best = null;
            float bestT = float.MaxValue;
            foreach (Collider2D c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0)) {
                Bounds b = c.bounds;
                float lo = 0, hi = distance;
                foreach ((float o, float d, float min, float max) in new[] { (origin.x, direction.x, b.min.x, b.max.x), (origin.y, direction.y, b.min.y, b.max.y) }) {
                    if (d == 0) {
                        if (o < min || o > max) hi = -1;
                        continue;
                    }
                    float t1 = (min - o) / d, t2 = (max - o) / d;
                    lo = System.Math.Max(lo, System.Math.Min(t1, t2));
                    hi = System.Math.Min(hi, System.Math.Max(t1, t2));
                }
                if (lo <= hi && lo < bestT) {
                    best = c;
                    bestT = lo;
                }
            }
            return new RaycastHit2D { collider = best };
        }
    }
}
