// Stand-ins for UnityEngine's physics types: Physics2D, RaycastHit2D, Collider, Collider2D,
// Collision and Rigidbody. Physics2D.Raycast hits an active, enabled Collider2D whose box (its
// transform's lossyScale around transform.position, in x and y) holds the ray's origin. A minimal
// 3D step (Simulation) runs each frame: an active, non-kinematic body falls under gravity and moves
// by its velocity (a force adds force x fixedDeltaTime to it, as for a unit mass; torque turns
// nothing), and when a box of its colliders (lossyScale around position) comes to overlap another
// collider's box, both objects get OnTriggerEnter (either one a trigger) or OnCollisionEnter.
// Nothing is pushed apart.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (Collider2D c in Object.FindObjectsOfType(typeof(Collider2D)))
            {
                if (!c.enabled)
                {
                    continue;
                }
                Vector3 center = c.transform.position;
                Vector3 size = c.transform.lossyScale;
                if (Math.Abs(origin.x - center.x) <= Math.Abs(size.x) / 2f && Math.Abs(origin.y - center.y) <= Math.Abs(size.y) / 2f)
                {
                    return new RaycastHit2D(c, origin);
                }
            }
            return new RaycastHit2D();
        }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point)
        {
            this.collider = collider;
            this.point = point;
        }

        // Null when nothing was hit.
        public Collider2D collider { get; }
        public Vector2 point { get; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class Collision
    {
        // The host's part: a collision with that object (the engine never makes one here).
        public Collision(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }
    }

    public sealed class Rigidbody : Component
    {
        public Rigidbody()
        {
            Simulation.Add(this);
        }

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }

        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
            {
                velocity += force * Time.fixedDeltaTime;
            }
        }

        public void AddTorque(Vector3 torque)
        {
        }
    }

    internal static class Simulation
    {
        private static readonly Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
        private static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
        private static HashSet<(Collider, Collider)> s_Contacts = new HashSet<(Collider, Collider)>();
        private static bool s_Hooked;

        internal static void Add(Rigidbody body)
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                PlayerLoop.Updated += Step;
                PlayerLoop.Cleared += s_Bodies.Clear;
            }
            s_Bodies.Add(body);
        }

        private static void Step()
        {
            s_Bodies.RemoveAll(b => b.m_Destroyed);
            var contacts = new HashSet<(Collider, Collider)>();
            Object[] colliders = null;
            foreach (var body in s_Bodies.ToArray())
            {
                if (body.isKinematic || body.m_GameObject == null || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                body.velocity += s_Gravity * Time.deltaTime;
                body.transform.position += body.velocity * Time.deltaTime;
                colliders = colliders ?? Object.FindObjectsOfType(typeof(Collider));
                foreach (var a in body.GetComponents<Collider>())
                {
                    foreach (Collider b in colliders)
                    {
                        if (b.gameObject == a.gameObject || !Overlap(a.transform, b.transform) || contacts.Contains((b, a)))
                        {
                            continue;
                        }
                        contacts.Add((a, b));
                        if (!s_Contacts.Contains((a, b)) && !s_Contacts.Contains((b, a)))
                        {
                            Enter(a, b);
                        }
                    }
                }
            }
            s_Contacts = contacts;
        }

        private static bool Overlap(Transform a, Transform b)
        {
            Vector3 d = a.position - b.position;
            Vector3 size = a.lossyScale, other = b.lossyScale;
            return Math.Abs(d.x) * 2f <= Math.Abs(size.x) + Math.Abs(other.x) && Math.Abs(d.y) * 2f <= Math.Abs(size.y) + Math.Abs(other.y)
                && Math.Abs(d.z) * 2f <= Math.Abs(size.z) + Math.Abs(other.z);
        }

        private static void Enter(Collider a, Collider b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                a.gameObject.SendMessage("OnCollisionEnter", new Collision(b.gameObject), SendMessageOptions.DontRequireReceiver);
                b.gameObject.SendMessage("OnCollisionEnter", new Collision(a.gameObject), SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
