// A stand-in for the Unity engine: plain 2D physics. Bodies move by their velocities on each fixed step, slowed by
// their linear drag; there is no gravity and no contact solving: the example sends the contacts that Unity's physics would.
namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        RigidbodyType2D type;
        Vector2? moveTo;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public bool simulated { get; set; } = true;

        public RigidbodyType2D bodyType
        {
            get => type;
            set { type = value; if (value == RigidbodyType2D.Static) { velocity = Vector2.zero; angularVelocity = 0; } }
        }

        public void AddForce(Vector2 force)
        {
            if (type == RigidbodyType2D.Dynamic)
                velocity += force / mass * Time.fixedDeltaTime;
        }

        public void AddRelativeForce(Vector2 force) => AddForce(transform.rotation * force);

        public void AddTorque(float torque)
        {
            if (type == RigidbodyType2D.Dynamic)
                angularVelocity += torque / mass * Time.fixedDeltaTime;
        }

        public void MovePosition(Vector2 position) { moveTo = position; }

        public Vector2 GetPointVelocity(Vector2 point)
        {
            Vector2 r = point - (Vector2)transform.position;
            float w = angularVelocity * Mathf.Deg2Rad;
            return velocity + new Vector2(-w * r.y, w * r.x);
        }

        internal void Step(float dt)
        {
            if (!simulated || type == RigidbodyType2D.Static)
                return;
            if (type == RigidbodyType2D.Dynamic)
                velocity /= 1 + drag * dt;
            if (moveTo != null)
                transform.position = new Vector3(moveTo.Value.x, moveTo.Value.y, transform.position.z);
            else
                transform.position += (Vector3)(velocity * dt);
            moveTo = null;
            if (angularVelocity != 0)
                transform.rotation = transform.rotation * Quaternion.Euler(0, 0, angularVelocity * dt);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        internal Vector2 World(Vector2 local) => transform.TransformPoint(local);

        // distance along a unit ray to this shape, 0 from inside, or -1
        internal abstract float Ray(Vector2 origin, Vector2 dir);
        internal abstract bool Overlaps(Vector2 centre, float radius);
    }

    public abstract class PolygonShape : Collider2D
    {
        internal abstract Vector2[] Corners();

        internal bool Inside(Vector2 p, Vector2[] c)
        {
            bool inside = false;
            for (int i = 0, j = c.Length - 1; i < c.Length; j = i++)
                if ((c[i].y > p.y) != (c[j].y > p.y) && p.x < (c[j].x - c[i].x) * (p.y - c[i].y) / (c[j].y - c[i].y) + c[i].x)
                    inside = !inside;
            return inside;
        }

        internal override float Ray(Vector2 origin, Vector2 dir)
        {
            Vector2[] c = Corners().Select(World).ToArray();
            if (Inside(origin, c))
                return 0;
            float best = -1;
            for (int i = 0, j = c.Length - 1; i < c.Length; j = i++)
            {
                Vector2 e = c[i] - c[j], w = c[j] - origin;
                float den = dir.x * e.y - dir.y * e.x;
                if (Mathf.Abs(den) < 1e-9f)
                    continue;
                float t = (w.x * e.y - w.y * e.x) / den, s = (w.x * dir.y - w.y * dir.x) / den;
                if (t >= 0 && s >= 0 && s <= 1 && (best < 0 || t < best))
                    best = t;
            }
            return best;
        }

        internal override bool Overlaps(Vector2 centre, float radius)
        {
            Vector2[] c = Corners().Select(World).ToArray();
            if (Inside(centre, c))
                return true;
            for (int i = 0, j = c.Length - 1; i < c.Length; j = i++)
            {
                Vector2 e = c[i] - c[j];
                float s = Mathf.Clamp01(((centre.x - c[j].x) * e.x + (centre.y - c[j].y) * e.y) / (e.x * e.x + e.y * e.y));
                if (Vector2.Distance(c[j] + e * s, centre) <= radius)
                    return true;
            }
            return false;
        }
    }

    public class BoxCollider2D : PolygonShape
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2[] Corners()
        {
            float x = size.x / 2, y = size.y / 2;
            return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
        }
    }

    public class PolygonCollider2D : PolygonShape
    {
        public Vector2[] points { get; set; } = new Vector2[0];

        internal override Vector2[] Corners() => points;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        float WorldRadius => radius * Math.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));

        internal override float Ray(Vector2 origin, Vector2 dir)
        {
            Vector2 m = origin - World(Vector2.zero);
            float r = WorldRadius, b = m.x * dir.x + m.y * dir.y, c = m.x * m.x + m.y * m.y - r * r;
            if (c <= 0)
                return 0;
            float disc = b * b - c;
            if (b > 0 || disc < 0)
                return -1;
            return -b - (float)Math.Sqrt(disc);
        }

        internal override bool Overlaps(Vector2 centre, float radius) => Vector2.Distance(centre, World(Vector2.zero)) <= radius + WorldRadius;
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
    }

    // Built by the example for the contact messages it sends.
    public class Collision2D
    {
        public GameObject gameObject { get; }
        public Vector2 relativeVelocity { get; }
        public ContactPoint2D[] contacts { get; }

        public Collision2D(GameObject other, Vector2 relativeVelocity, Vector2 contactPoint)
        {
            gameObject = other;
            this.relativeVelocity = relativeVelocity;
            contacts = new[] { new ContactPoint2D { point = contactPoint } };
        }
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> Colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);

        /// <summary>
        /// The default mask of -1 takes in every layer here, unlike Unity, whose default leaves out
        /// the Ignore Raycast layer.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D best = new RaycastHit2D();
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t = c.Ray(origin, dir);
                if (t >= 0 && t <= distance && (best.collider == null || t < best.distance))
                    best = new RaycastHit2D { collider = c, distance = t, point = origin + dir * t };
            }
            return best;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = -1) =>
            Raycast(start, end - start, Vector2.Distance(start, end), layerMask);

        /// <summary>
        /// As with Raycast, -1 here includes the Ignore Raycast layer, which Unity's default mask
        /// leaves out.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            Colliders(layerMask).Where(c => c.Overlaps(point, radius)).ToArray();
    }
}
