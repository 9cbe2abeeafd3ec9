// Stand-in for the engine's physics (UnityEngine), kept plain: bodies move by their velocity (no
// gravity, no collision response); colliders are boxes of a given size around their object's
// position, not turned with it. Engine.RunFrame steps it and sends OnCollisionEnter/OnTriggerEnter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        /// <summary>
        /// An impulse on a body of mass 1 adds to its velocity.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // The mode is ignored and the body has no mass, so every call adds the force straight
            // to the velocity; in Unity an impulse changes the velocity by the force divided by
            // the body's mass.
            velocity = velocity + force;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>
        /// Set by the host when it builds the scene.
        /// </summary>
        public Vector3 size = new Vector3(1, 1, 1);

        public Bounds bounds
        {
            get { return new Bounds(transform.position, size); }
        }
    }

    public class Collision
    {
        internal Collision(Collider collider, Vector3 relativeVelocity)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; private set; }
        public Vector3 relativeVelocity { get; private set; }
    }

    public static class Physics
    {
        private static HashSet<Tuple<Collider, Collider>> _touching = new HashSet<Tuple<Collider, Collider>>();

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c =>
            {
                Bounds b = c.bounds;
                var closest = new Vector3(Math.Clamp(position.x, b.min.x, b.max.x), Math.Clamp(position.y, b.min.y, b.max.y), Math.Clamp(position.z, b.min.z, b.max.z));
                return Vector3.Distance(closest, position) <= radius;
            }).ToArray();
        }

        /// <summary>
        /// True when the ray, of any length, meets a collider's box.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // hitInfo is always left empty here, unlike Unity, which fills in the collider, point
            // and distance of the hit.
            hitInfo = new RaycastHit();
            return Colliders().Any(c => Hits(ray, c.bounds));
        }

        private static bool Hits(Ray ray, Bounds b)
        {
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
            float near = 0, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                        return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far;
        }

        private static List<Collider> Colliders()
        {
            return Engine.Components.OfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
        }

        /// <summary>
        /// Moves the bodies, then tells both sides of each pair that has just started to overlap, if
        /// one of them has a body that is not kinematic.
        /// </summary>
        internal static void Step()
        {
            foreach (var body in Engine.Components.OfType<Rigidbody>().Where(b => !b.isKinematic && b.gameObject.activeInHierarchy).ToList())
                body.transform.position = body.transform.position + body.velocity * Time.deltaTime;

            List<Collider> colliders = Colliders();
            Bounds[] boxes = colliders.Select(c => c.bounds).ToArray();
            var touching = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (!Overlap(boxes[i], boxes[j]))
                        continue;
                    var pair = Tuple.Create(colliders[i], colliders[j]);
                    touching.Add(pair);
                    if (!_touching.Contains(pair))
                        Contact(pair.Item1, pair.Item2);
                }
            _touching = touching;
        }

        private static void Contact(Collider a, Collider b)
        {
            Rigidbody bodyA = a.rigidbody, bodyB = b.rigidbody;
            if ((bodyA == null || bodyA.isKinematic) && (bodyB == null || bodyB.isKinematic))
                return;
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTriggerEnter", b);
                b.gameObject.SendMessage("OnTriggerEnter", a);
                return;
            }
            Vector3 velocityA = bodyA == null ? Vector3.zero : bodyA.velocity;
            Vector3 velocityB = bodyB == null ? Vector3.zero : bodyB.velocity;
            a.gameObject.SendMessage("OnCollisionEnter", new Collision(b, velocityA - velocityB));
            b.gameObject.SendMessage("OnCollisionEnter", new Collision(a, velocityB - velocityA));
        }

        internal static void Clear()
        {
            _touching.Clear();
        }
    }
}
