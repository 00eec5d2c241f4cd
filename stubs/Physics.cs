// Stand-in for the engine's 2D physics: bodies under gravity, overlap tests between circles and
// boxes (scale applied, rotation ignored), and the trigger and collision messages. No collision
// response. Not the engine: written from the callers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public bool freezeRotation;
        Vector2 force;

        public void AddForce(Vector2 force) { this.force = new Vector2(this.force.x + force.x, this.force.y + force.y); }

        internal void Integrate(float dt)
        {
            // The force is added to velocity as an acceleration, as if mass were always 1, and
            // gravity is a fixed 9.81 downward times gravityScale; Unity divides force by the
            // body's mass and takes gravity from Physics2D.gravity.
            velocity = new Vector2(velocity.x + force.x * dt, velocity.y + (force.y - 9.81f * gravityScale) * dt);
            force = Vector2.zero;
            transform.position = transform.position + (Vector3)(velocity * dt);
            if (!freezeRotation)
            {
                transform.Rotate(0, 0, angularVelocity * dt);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector3 Center { get { Vector3 s = transform.lossyScale; return transform.position + new Vector3(offset.x * s.x, offset.y * s.y); } }
        internal Vector3 Scale { get { Vector3 s = transform.lossyScale; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 1); } }
        internal virtual Vector3 Extents { get { return Vector3.zero; } }

        public Bounds bounds { get { return new Bounds(Extents * 2); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius { get { return radius * Mathf.Max(Scale.x, Scale.y); } }
        internal override Vector3 Extents { get { return new Vector3(WorldRadius, WorldRadius); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector3 Extents { get { return new Vector3(size.x * Scale.x / 2, size.y * Scale.y / 2); } }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        /// <summary>
        /// Pairs can only be added until Reset, unlike Unity, whose optional third argument set to
        /// false makes the layers collide again.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignoredLayers.Add((layer1, layer2));
            ignoredLayers.Add((layer2, layer1));
        }

        internal static void Reset()
        {
            ignoredLayers.Clear();
            contacts.Clear();
        }

        /// <summary>
        /// Moves the bodies, then compares this step's overlaps with the last step's: a new one sends
        /// the enter message to both objects, a trigger overlap that ended sends the exit message.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                body.Integrate(dt);
            }
            List<Collider2D> colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
            Dictionary<Collider2D, Rigidbody2D> bodies = colliders.ToDictionary(c => c, c => c.GetComponentInParent<Rigidbody2D>());
            Dictionary<(Collider2D, Collider2D), bool> now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((bodies[a] is null && bodies[b] is null) || ReferenceEquals(bodies[a], bodies[b])
                        || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)) || !Overlap(a, b))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    now[(a, b)] = trigger;
                    if (!contacts.ContainsKey((a, b)))
                    {
                        Enter(a, b, trigger);
                        Enter(b, a, trigger);
                    }
                }
            }
            Dictionary<(Collider2D, Collider2D), bool> before = contacts;
            contacts = now;
            foreach (KeyValuePair<(Collider2D, Collider2D), bool> pair in before)
            {
                (Collider2D a, Collider2D b) = pair.Key;
                // Only trigger contacts get an exit message, and nothing is sent while a contact
                // lasts; Unity also sends OnCollisionExit2D and the Stay messages.
                if (pair.Value && !now.ContainsKey(pair.Key) && colliders.Contains(a) && colliders.Contains(b)
                    && !ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)))
                {
                    Engine.SendToObject(a.gameObject, "OnTriggerExit2D", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerExit2D", a);
                }
            }
        }

        static void Enter(Collider2D self, Collider2D other, bool trigger)
        {
            if (trigger)
            {
                Engine.SendToObject(self.gameObject, "OnTriggerEnter2D", other);
            }
            else
            {
                Engine.SendToObject(self.gameObject, "OnCollisionEnter2D", new Collision2D { collider = other });
            }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                return (ca.Center - cb.Center).magnitude < ca.WorldRadius + cb.WorldRadius;
            }
            if (b is CircleCollider2D)
            {
                return Overlap(b, a);
            }
            Vector3 da = a.Center - b.Center, eb = b.Extents;
            if (a is CircleCollider2D c)
            {
                float nx = Mathf.Clamp(da.x, -eb.x, eb.x) - da.x, ny = Mathf.Clamp(da.y, -eb.y, eb.y) - da.y;
                return nx * nx + ny * ny < c.WorldRadius * c.WorldRadius;
            }
            Vector3 ea = a.Extents;
            return Mathf.Abs(da.x) < ea.x + eb.x && Mathf.Abs(da.y) < ea.y + eb.y;
        }
    }
}
