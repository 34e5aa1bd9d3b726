// Stand-in for the Unity engine's physics, which can't be had here: axis-aligned spheres and
// boxes that ignore rotation and scale, gravity, enter messages, and solid colliders that stop
// moving bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// The body on this object or the nearest parent, as the engine attaches colliders.
        /// </summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal Vector3 Center => transform.position;
        internal virtual Vector3 Extents => Vector3.zero;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 Extents => Vector3.one * radius;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Extents => size / 2f;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        /// <summary>
        /// Fixed here, unlike Unity's Physics.gravity, which scripts can read and change.
        /// </summary>
        private static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Engine.Find<Rigidbody>().Where(b => !b.isKinematic).ToList())
            {
                if (body.useGravity)
                {
                    body.velocity += gravity * dt;
                }
                body.transform.position += body.velocity * dt;
            }

            var items = Engine.Find<Collider>().Where(c => c.enabled)
                .Select(c => (collider: c, body: c.attachedRigidbody, min: c.Center - c.Extents, max: c.Center + c.Extents))
                .OrderBy(i => i.min.x).ToList();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < items.Count; i++)
            {
                for (int j = i + 1; j < items.Count && items[j].min.x <= items[i].max.x; j++)
                {
                    var a = items[i];
                    var b = items[j];
                    if ((a.body == null && b.body == null) || a.body == b.body || !Overlap(a.collider, b.collider))
                    {
                        continue;
                    }
                    var pair = a.collider.id < b.collider.id ? (a.collider, b.collider) : (b.collider, a.collider);
                    now.Add(pair);
                    if (!touching.Contains(pair))
                    {
                        entered.Add(pair);
                    }
                    if (!a.collider.isTrigger && !b.collider.isTrigger)
                    {
                        Separate(a.collider, a.body, b.collider, b.body);
                    }
                }
            }
            touching = now;

            foreach (var (a, b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendToAll(a.gameObject, "OnTriggerEnter", b);
                    Engine.SendToAll(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Engine.SendToAll(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
                    Engine.SendToAll(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
                }
            }
        }

        private static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                return Vector3.Distance(a.Center, b.Center) < sa.radius + sb.radius;
            }
            if (a is SphereCollider sphere)
            {
                return SphereBox(sphere, b);
            }
            if (b is SphereCollider other)
            {
                return SphereBox(other, a);
            }
            Vector3 d = a.Center - b.Center;
            Vector3 e = a.Extents + b.Extents;
            return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z;
        }

        private static bool SphereBox(SphereCollider sphere, Collider box)
        {
            Vector3 c = sphere.Center;
            Vector3 min = box.Center - box.Extents;
            Vector3 max = box.Center + box.Extents;
            var closest = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
            return Vector3.Distance(c, closest) < sphere.radius;
        }

        /// <summary>
        /// A moving body is pushed out of a collider without a body, or with a kinematic one, along
        /// the axis of least overlap, and its speed on that axis is zeroed.
        /// </summary>
        private static void Separate(Collider a, Rigidbody aBody, Collider b, Rigidbody bBody)
        {
            bool aMoves = aBody != null && !aBody.isKinematic;
            bool bMoves = bBody != null && !bBody.isKinematic;
            // Two moving bodies are left overlapping, unlike Unity, which pushes them apart as
            // well; two colliders that don't move aren't pushed either.
            if (aMoves == bMoves)
            {
                return;
            }
            Collider mover = aMoves ? a : b;
            Collider wall = aMoves ? b : a;
            Rigidbody body = aMoves ? aBody : bBody;
            Vector3 d = mover.Center - wall.Center;
            Vector3 e = mover.Extents + wall.Extents;
            float[] depth = { e.x - Math.Abs(d.x), e.y - Math.Abs(d.y), e.z - Math.Abs(d.z) };
            int axis = Array.IndexOf(depth, depth.Min());
            var push = new Vector3(axis == 0 ? Side(d.x) : 0, axis == 1 ? Side(d.y) : 0, axis == 2 ? Side(d.z) : 0);
            body.transform.position += push * depth[axis];
            Vector3 v = body.velocity;
            body.velocity = new Vector3(axis == 0 ? 0 : v.x, axis == 1 ? 0 : v.y, axis == 2 ? 0 : v.z);
        }

        private static float Side(float distance) => distance >= 0 ? 1 : -1;
    }
}
