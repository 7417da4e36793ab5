// Stand-ins for UnityEngine's physics types: Physics2D, RaycastHit2D, Collider, Collider2D,
// Collision and Rigidbody. There is no simulation: bodies keep their velocities and flags, forces
// move nothing, and no trigger or collision message is sent. Physics2D.Raycast hits an active,
// enabled Collider2D whose box (its transform's lossyScale around transform.position, in x and y)
// holds the ray's origin.
using System;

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
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }

        public void AddForce(Vector3 force)
        {
        }

        public void AddTorque(Vector3 torque)
        {
        }
    }
}
