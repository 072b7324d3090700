// Stand-in for Unity's 2D physics (Unity engine), simple: Rigidbody2D integrates velocity, drag and forces;
// circle colliders, and boxes against circles, are checked for overlap each fixed step and send
// OnTriggerEnter2D/Stay2D/Exit2D and OnCollisionEnter2D/Exit2D to the scripts of both objects (no collision
// response); RaycastAll against circles.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStub;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, drag, angularDrag = 0.05f, mass = 1f, gravityScale = 1f;
        public RigidbodyType2D bodyType;
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal virtual float WorldRadius { get { return 0f; } }
        internal Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }
    }

    // A rectangle of its size around its offset, turned and scaled with its transform.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        // The rectangle's point nearest to p (p itself when inside).
        internal Vector2 Closest(Vector2 p)
        {
            Vector2 s = transform.lossyScale, right = transform.rotation * Vector3.right, up = transform.rotation * Vector3.up, d = p - WorldCenter;
            float halfX = size.x * Mathf.Abs(s.x) / 2f, halfY = size.y * Mathf.Abs(s.y) / 2f;
            return WorldCenter + right * Mathf.Clamp(Vector2.Dot(d, right), -halfX, halfX) + up * Mathf.Clamp(Vector2.Dot(d, up), -halfY, halfY);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static HashSet<Tuple<Collider2D, Collider2D>> s_contacts = new HashSet<Tuple<Collider2D, Collider2D>>();

        internal static void Reset() { s_contacts.Clear(); }

        static List<Collider2D> LiveColliders()
        {
            return Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
        }

        internal static void Simulate(float dt)
        {
            var live = Engine.LiveObjects().Where(g => g.activeInHierarchy).ToList();
            foreach (var rb in live.SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList())
            {
                if (rb.bodyType == RigidbodyType2D.Static) continue;
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    rb.velocity += gravity * rb.gravityScale * dt;
                    rb.velocity *= Mathf.Clamp01(1f - dt * rb.drag);
                    rb.angularVelocity *= Mathf.Clamp01(1f - dt * rb.angularDrag);
                }
                var t = rb.transform;
                t.position += (Vector3)(rb.velocity * dt);
                if (rb.angularVelocity != 0) t.rotation = Quaternion.Euler(0, 0, rb.angularVelocity * dt) * t.rotation;
            }

            // Bodies, centres and radii read once a step: the pairs below only compare them.
            var colliders = live.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var centers = colliders.Select(c => c.WorldCenter).ToList();
            var radii = colliders.Select(c => c.WorldRadius).ToList();
            var boxes = colliders.Select(c => c as BoxCollider2D).ToList();
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (ReferenceEquals(bodies[i], bodies[j])) continue;
                    // Two box colliders never count as touching here. Unity also finds overlaps
                    // between two boxes.
                    bool touching = boxes[i] == null && boxes[j] == null ? (centers[i] - centers[j]).magnitude <= radii[i] + radii[j]
                        : boxes[i] == null ? (boxes[j].Closest(centers[i]) - centers[i]).magnitude <= radii[i]
                        : boxes[j] == null && (boxes[i].Closest(centers[j]) - centers[j]).magnitude <= radii[j];
                    if (!touching) continue;
                    var key = Tuple.Create(a, b);
                    now.Add(key);
                    bool trigger = a.isTrigger || b.isTrigger;
                    // A touching pair that is not a trigger gets no OnCollisionStay2D on later
                    // steps here, while Unity sends that message on every step the contact lasts.
                    if (!s_contacts.Contains(key)) Contact(a, b, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger);
                    else if (trigger) Contact(a, b, "OnTriggerStay2D", true);
                }
            foreach (var gone in s_contacts.Where(k => !now.Contains(k)).ToList())
            {
                bool trigger = gone.Item1.isTrigger || gone.Item2.isTrigger;
                if (gone.Item1 && gone.Item2) Contact(gone.Item1, gone.Item2, trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", trigger);
            }
            s_contacts = now;
        }

        static void Contact(Collider2D a, Collider2D b, string message, bool trigger)
        {
            Tell(a, b, message, trigger);
            Tell(b, a, message, trigger);
        }
        static void Tell(Collider2D self, Collider2D other, string message, bool trigger)
        {
            object arg = trigger ? (object)other : new Collision2D { collider = other, otherCollider = self };
            var type = trigger ? typeof(Collider2D) : typeof(Collision2D);
            var targets = new List<GameObject> { self.gameObject };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb.isActiveAndEnabled) Engine.Send(mb, message, arg, type);
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            // Only circle colliders can be hit here, while Unity's RaycastAll hits every shape of
            // 2D collider.
            foreach (var c in LiveColliders().OfType<CircleCollider2D>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2 toCenter = c.WorldCenter - origin;
                float along = Vector2.Dot(toCenter, dir), r = c.WorldRadius;
                float d2 = toCenter.sqrMagnitude - along * along;
                if (d2 > r * r) continue;
                float enter = Mathf.Max(0f, along - Mathf.Sqrt(r * r - d2));
                if (enter > distance || along + r < 0) continue;
                hits.Add(new RaycastHit2D { collider = c, distance = enter, point = origin + dir * enter });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
