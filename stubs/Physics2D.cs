// Stand-in for UnityEngine's 2D physics: bodies move by their velocity, slowed by drag; axis-aligned
// boxes tell their objects of each contact (enter, stay, exit) without pushing back; Raycast with a
// zero direction is a point query.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = value;
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new(1, 1);
        public bool isTrigger;

        /// <summary>
        /// Rotation and scale of the object are ignored, unlike Unity, where the box turns and
        /// scales with its transform.
        /// </summary>
        internal bool Holds(Vector2 point, Vector2 extent = default)
        {
            var d = (Vector2)go.node.position - point;
            return MathF.Abs(d.x) < (size.x + extent.x) / 2 && MathF.Abs(d.y) < (size.y + extent.y) / 2;
        }
    }

    /// <summary>
    /// Only gameObject is set; Unity's Collision2D also carries contact points and colliders.
    /// </summary>
    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new();

        internal static List<BoxCollider2D> Colliders() => Engine.objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();

        /// <summary>
        /// direction is ignored even when nonzero, unlike Unity, which casts along it.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new() { collider = Colliders().LastOrDefault(c => c.Holds(origin)), point = origin };

        internal static void Step()
        {
            foreach (var rb in Engine.objects.Where(o => o.activeInHierarchy)
                .Select(o => o.GetComponent<Rigidbody2D>()).Where(rb => rb != null).ToList())
            {
                rb.velocity *= 1 / (1 + rb.drag * Time.deltaTime);
                rb.position += rb.velocity * Time.deltaTime;
            }
            var colliders = Colliders();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    if ((a.GetComponent<Rigidbody2D>() ?? b.GetComponent<Rigidbody2D>()) != null
                        && a.Holds(b.go.node.position, b.size) && now.Add((a, b)))
                        Touch(a, b, contacts.Contains((a, b)) ? "Stay" : "Enter");
                }
            foreach (var (a, b) in contacts.Except(now).ToList())
                Touch(a, b, "Exit");
            contacts = now;
        }

        static void Touch(BoxCollider2D a, BoxCollider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            string methodName = "On" + (trigger ? "Trigger" : "Collision") + phase + "2D";
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                if (!self.destroyed)
                    self.go.SendMessage(methodName, trigger ? other : new Collision2D { gameObject = other.go });
        }
    }
}
