// Stand-in for the Unity engine, not Unity itself: plain physics. Rigidbodies move by their
// velocity each fixed step over a flat ground at y = 0; every collider is a sphere (its radius
// times the scale); contacts have no response, they only begin and end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public float radius = 0.5f;

        internal float worldRadius { get { return radius * transform.lossyScale; } }
    }

    public class CharacterController : Collider
    {
        /// <summary>Moves by the motion, resting on the ground.</summary>
        public void Move(Vector3 motion)
        {
            // Unlike Unity's CharacterController.Move, which stops at other colliders and returns
            // CollisionFlags, this stub passes through every collider, returns nothing and only
            // keeps the sphere's bottom at or above the ground.
            Vector3 p = transform.position + motion;
            p.y = MathF.Max(p.y, worldRadius);
            transform.position = p;
        }
    }

    public class Collision
    {
        public readonly GameObject gameObject;

        internal Collision(GameObject other) { gameObject = other; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            return Cast(ray.origin, ray.direction, Mathf.Infinity, out hit);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Cast(origin, direction.normalized, maxDistance, out RaycastHit hit);
        }

        /// <summary>The nearest sphere or the ground (no collider); spheres the ray starts in are passed.</summary>
        static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = maxDistance };
            bool found = false;
            // Unity has no built-in ground, but here the plane y = 0 counts as a hit, with a null
            // collider, for any ray heading down from at or above it.
            if (direction.y < 0 && origin.y >= 0 && -origin.y / direction.y <= maxDistance)
            {
                hit.distance = -origin.y / direction.y;
                found = true;
            }
            foreach (Collider c in Engine.Live<Collider>())
            {
                if (!c.enabled) continue;
                Vector3 m = origin - c.transform.position;
                float r = c.worldRadius, b = Vector3.Dot(m, direction), outside = m.sqrMagnitude - r * r;
                if (outside <= 0 || b * b - outside < 0) continue;
                float t = -b - MathF.Sqrt(b * b - outside);
                if (t < 0 || t > hit.distance) continue;
                hit.distance = t;
                hit.collider = c;
                found = true;
            }
            return found;
        }

        internal static void Simulate(float step)
        {
            foreach (Rigidbody body in Engine.Live<Rigidbody>())
            {
                body.velocity += gravity * step;
                body.velocity *= MathF.Max(0, 1 - body.drag * step);
                Vector3 p = body.transform.position + body.velocity * step;
                Collider c = body.GetComponent<Collider>();
                float bottom = c != null && c.enabled ? c.worldRadius : 0;
                if (p.y < bottom)
                {
                    p.y = bottom;
                    body.velocity.y = MathF.Max(body.velocity.y, 0);
                }
                body.transform.position = p;
            }

            List<Collider> colliders = Engine.Live<Collider>().FindAll(c => c.enabled);
            colliders.Sort((a, b) => a.id.CompareTo(b.id));
            int count = colliders.Count;
            bool[] moving = new bool[count];
            float[] radius = new float[count];
            for (int i = 0; i < count; i++)
            {
                moving[i] = colliders[i].GetComponent<Rigidbody>() != null;
                radius[i] = colliders[i].worldRadius;
            }
            List<(Collider, Collider)> begun = new List<(Collider, Collider)>();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < count; i++)
                for (int j = i + 1; j < count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!moving[i] && !moving[j] || a.gameObject == b.gameObject) continue;
                    if (Vector3.Distance(a.transform.position, b.transform.position) >= radius[i] + radius[j]) continue;
                    touching.Add((a, b));
                    if (!contacts.Contains((a, b))) begun.Add((a, b));
                }
            contacts.Clear();
            contacts.UnionWith(touching);
            foreach ((Collider a, Collider b) in begun)
            {
                Engine.Send(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject));
                Engine.Send(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject));
            }
        }
    }
}
