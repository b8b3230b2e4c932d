// Stand-in for the Unity engine: plain box physics with no rotation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1;
        /// <summary>
        /// Step never reads angularVelocity or centerOfMass, so bodies never turn here, unlike
        /// Unity's rigidbodies.
        /// </summary>
        public Vector3 velocity, angularVelocity, centerOfMass;
        internal Vector3 force;

        /// <summary>The force acts through the next physics step.</summary>
        public void AddForce(Vector3 force) => this.force += force;
    }

    /// <summary>An axis-aligned box of the given size about the object's position.</summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        public Bounds bounds => new Bounds(transform.position, size);
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        readonly Collider other;
        readonly Vector3 point;

        internal Collision(Collider other, Vector3 point)
        {
            this.other = other;
            this.point = point;
        }

        public GameObject gameObject => other.gameObject;
        public Transform transform => other.transform;
        /// <summary>
        /// The index is ignored and every call gives the one midpoint of the overlap; Unity's
        /// collisions may hold several contacts.
        /// </summary>
        public ContactPoint GetContact(int index) => new ContactPoint { point = point };
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static List<Collider> colliders = new List<Collider>();
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            ignored.Add((collider1, collider2));
            ignored.Add((collider2, collider1));
        }

        /// <summary>Hits the first solid box that does not hold the ray's origin.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            direction = direction.normalized;
            foreach (var c in colliders)
            {
                var b = c.bounds;
                // Trigger boxes are always skipped here, whereas Unity's Raycast hits triggers
                // under its default query settings.
                if (c.isTrigger || !c.gameObject.activeInHierarchy || b.Contains(origin))
                    continue;
                float near = 0, far = maxDistance;
                for (int k = 0; k < 3; k++)
                {
                    if (direction[k] == 0)
                    {
                        if (origin[k] < b.min[k] || origin[k] > b.max[k])
                            far = -1;
                        continue;
                    }
                    float t1 = (b.min[k] - origin[k]) / direction[k], t2 = (b.max[k] - origin[k]) / direction[k];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the bodies, then tells both sides of each new touch: OnTriggerEnter when either box
        /// is a trigger, else OnCollisionEnter. A resting touch is one touch.
        /// </summary>
        internal static void Step(List<Rigidbody> bodies)
        {
            float dt = Time.fixedDeltaTime;
            foreach (var body in bodies.Where(b => b.gameObject.activeInHierarchy))
            {
                // Gravity acts on every active body, with no drag and no way to turn it off as
                // Unity's useGravity does.
                body.velocity += (body.force / body.mass + gravity) * dt;
                body.force = Vector3.zero;
                body.transform.position += body.velocity * dt;
            }
            var now = new HashSet<(Collider, Collider)>();
            var touches = new List<(Collider, Collider, Vector3)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if (pair.Item1 && pair.Item2 && !ignored.Contains(pair) && Touch(pair.Item1, pair.Item2, out var point))
                    {
                        now.Add(pair);
                        if (!touching.Contains(pair))
                            touches.Add((pair.Item1, pair.Item2, point));
                    }
                }
            touching = now;
            // Only Enter messages are sent; Unity also sends Stay and Exit messages, which never
            // happen in this stub.
            foreach (var (a, b, point) in touches)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a, "OnTriggerEnter", b);
                    Tell(b, "OnTriggerEnter", a);
                }
                else
                {
                    Tell(a, "OnCollisionEnter", new Collision(b, point));
                    Tell(b, "OnCollisionEnter", new Collision(a, point));
                }
            }
        }

        static void Tell(Collider c, string message, object argument)
        {
            foreach (var b in c.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (b)
                    Engine.Send(b, message, argument);
        }

        /// <summary>
        /// Boxes touch when they overlap or lie within a hair of each other, and at least one has a
        /// body. Solid boxes are pushed apart along the axis of least overlap and lose their speed
        /// into each other along it.
        /// </summary>
        static bool Touch(Collider a, Collider b, out Vector3 point)
        {
            Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
            Bounds A = a.bounds, B = b.bounds;
            point = Vector3.zero;
            if (ra is null && rb is null)
                return false;
            int axis = 0;
            float least = float.MaxValue;
            for (int k = 0; k < 3; k++)
            {
                float overlap = A.extents[k] + B.extents[k] - Math.Abs(A.center[k] - B.center[k]);
                if (overlap < -0.01f)
                    return false;
                point[k] = (Math.Max(A.min[k], B.min[k]) + Math.Min(A.max[k], B.max[k])) / 2;
                if (overlap < least)
                    (least, axis) = (overlap, k);
            }
            if (least <= 0 || a.isTrigger || b.isTrigger)
                return true;
            float side = A.center[axis] >= B.center[axis] ? 1 : -1, shareA = ra is null ? 0 : rb is null ? 1 : 0.5f;
            Move(ra, side * least * shareA, axis);
            Move(rb, -side * least * (1 - shareA), axis);
            float va = ra is null ? 0 : ra.velocity[axis], vb = rb is null ? 0 : rb.velocity[axis];
            if ((va - vb) * side < 0)
            {
                float common = ra is null || rb is null ? 0 : (ra.mass * va + rb.mass * vb) / (ra.mass + rb.mass);
                Halt(ra, axis, common);
                Halt(rb, axis, common);
            }
            return true;
        }

        static void Move(Rigidbody body, float distance, int axis)
        {
            if (body is null)
                return;
            var p = body.transform.position;
            p[axis] += distance;
            body.transform.position = p;
        }

        static void Halt(Rigidbody body, int axis, float speed)
        {
            if (body is null)
                return;
            var v = body.velocity;
            v[axis] = speed;
            body.velocity = v;
        }
    }
}
