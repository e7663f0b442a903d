// Stand-in for Unity's 2D physics, minimal: bodies, box and circle colliders, pushes out and bounces, collision and trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float drag;
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool simulated = true;
        internal Vector2 force;

        public void AddForce(Vector2 f) { AddForce(f, ForceMode2D.Force); }
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Force) force += f;
            else velocity += f / mass;
        }
        /// <summary>
        /// Read-only here and taken from the transform, unlike Unity, where Rigidbody2D.position
        /// can also be set to move the body.
        /// </summary>
        public Vector2 position { get { return transform.position; } }
    }

    public sealed class PhysicsMaterial2D : Object
    {
        public float bounciness;
        public float friction = 0.4f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        internal Vector2 Center { get { Vector3 s = transform.lossyScale; return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y); } }
        public Bounds bounds { get { return new Bounds(Center, Extents * 2f); } }
        internal virtual Vector2 Extents { get { return Vector2.zero; } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Extents { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f); } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector2 Extents { get { float r = Radius; return new Vector2(r, r); } }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public ContactPoint2D[] contacts { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        const float Skin = 0.01f;

        static bool Dynamic(Rigidbody2D b) { return b != null && !b.isKinematic; }

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject go in Runtime.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Rigidbody2D rb && !rb.isKinematic && rb.simulated)
                    {
                        rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                        rb.velocity *= 1f / (1f + dt * rb.drag);
                        rb.transform.position += (Vector3)(rb.velocity * dt);
                    }
                    if (c is Rigidbody2D r) r.force = Vector2.zero;
                    // A collider is gathered even when its body has simulated turned off, so it
                    // still collides and sends messages here, unlike Unity, where a body that is
                    // not simulated takes its colliders out of the physics world.
                    if (c is Collider2D col && col.enabledFlag) colliders.Add(col);
                }
            }

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<Action> messages = new List<Action>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
                    bool wasTouching = touching.Contains((a, b));
                    if (!Overlap(a, b, wasTouching ? Skin : 0f, out Vector2 normal, out float depth)) continue;
                    now.Add((a, b));
                    if (trigger)
                    {
                        if (!wasTouching) messages.Add(() => { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); });
                        continue;
                    }
                    // normal points from b toward a; the lighter dynamic body is pushed out and bounced
                    Rigidbody2D moved = Dynamic(ra) && (!Dynamic(rb) || ra.mass <= rb.mass) ? ra : rb;
                    Vector2 n = moved == ra ? normal : -normal;
                    if (depth > 0) moved.transform.position += (Vector3)(n * depth);
                    float vn = Vector2.Dot(moved.velocity, n);
                    if (vn < 0)
                    {
                        float bounce = Math.Max(Bounciness(a), Bounciness(b));
                        // Only the velocity along the normal changes and the material's friction
                        // is never read, unlike Unity, which applies friction along the contact.
                        moved.velocity -= n * vn * (1f + bounce);
                    }
                    if (!wasTouching)
                    {
                        Vector2 point = (a.Center + b.Center) / 2f;
                        // The contact point is the midpoint of the two centres and
                        // relativeVelocity stays zero, whereas Unity reports points on the shapes
                        // and fills in the relative velocity.
                        Collision2D toA = new Collision2D { collider = b, otherCollider = a, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } };
                        Collision2D toB = new Collision2D { collider = a, otherCollider = b, contacts = new[] { new ContactPoint2D { point = point, normal = -normal } } };
                        messages.Add(() => { Send(a, "OnCollisionEnter2D", toA); Send(b, "OnCollisionEnter2D", toB); });
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in touching)
            {
                // Trigger pairs get no OnTriggerExit2D and no pair gets a Stay message in this
                // stub, while Unity sends OnTriggerExit2D, OnTriggerStay2D and OnCollisionStay2D.
                if (now.Contains((a, b)) || a.isTrigger || b.isTrigger) continue;
                if (a.destroyed || b.destroyed) continue;
                Collision2D toA = new Collision2D { collider = b, otherCollider = a, contacts = new ContactPoint2D[0] };
                Collision2D toB = new Collision2D { collider = a, otherCollider = b, contacts = new ContactPoint2D[0] };
                messages.Add(() => { Send(a, "OnCollisionExit2D", toA); Send(b, "OnCollisionExit2D", toB); });
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach (Action m in messages) m();
        }

        static float Bounciness(Collider2D c)
        {
            if (c.sharedMaterial != null) return c.sharedMaterial.bounciness;
            return 0f;
        }

        static void Send(Collider2D to, string message, object arg)
        {
            if (to.destroyed || !to.go.activeInHierarchy) return;
            foreach (Component c in to.go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.enabledFlag && !mb.destroyed) Runtime.Message(mb, message, arg);
            }
        }

        /// <summary>Overlap of two shapes (boxes axis-aligned); normal points from b toward a.</summary>
        static bool Overlap(Collider2D a, Collider2D b, float skin, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            depth = 0;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                Vector2 d = ca.Center - cb.Center;
                float r = ca.Radius + cb.Radius, m = d.magnitude;
                if (m >= r + skin) return false;
                normal = m > 1e-5f ? d / m : new Vector2(0, 1);
                depth = Math.Max(0, r - m);
                return true;
            }
            if (a is CircleCollider2D || b is CircleCollider2D)
            {
                bool flip = b is CircleCollider2D;
                CircleCollider2D c = (CircleCollider2D)(flip ? b : a);
                Collider2D box = flip ? a : b;
                Vector2 e = box.Extents, bc = box.Center, cc = c.Center;
                Vector2 closest = new Vector2(Mathf.Clamp(cc.x, bc.x - e.x, bc.x + e.x), Mathf.Clamp(cc.y, bc.y - e.y, bc.y + e.y));
                Vector2 d = cc - closest;
                float m = d.magnitude, r = c.Radius;
                if (m >= r + skin) return false;
                if (m > 1e-5f) { normal = d / m; depth = Math.Max(0, r - m); }
                else
                {
                    Vector2 rel = cc - bc;
                    float px = e.x - Math.Abs(rel.x), py = e.y - Math.Abs(rel.y);
                    if (px < py) { normal = new Vector2(Math.Sign(rel.x) == 0 ? 1 : Math.Sign(rel.x), 0); depth = px + r; }
                    else { normal = new Vector2(0, Math.Sign(rel.y) == 0 ? 1 : Math.Sign(rel.y)); depth = py + r; }
                }
                if (flip) normal = -normal;
                return true;
            }
            // Boxes are compared by axis-aligned extents, so a rotated box acts as unrotated,
            // unlike Unity, which tests the rotated shape.
            Vector2 ea = a.Extents, eb = b.Extents, delta = a.Center - b.Center;
            float ox = ea.x + eb.x - Math.Abs(delta.x), oy = ea.y + eb.y - Math.Abs(delta.y);
            if (ox <= -skin || oy <= -skin) return false;
            if (ox < oy) { normal = new Vector2(delta.x >= 0 ? 1 : -1, 0); depth = Math.Max(0, ox); }
            else { normal = new Vector2(0, delta.y >= 0 ? 1 : -1); depth = Math.Max(0, oy); }
            return true;
        }
    }
}
