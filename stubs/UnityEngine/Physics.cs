// Stand-in for Unity's physics types UnityEngine.Physics, Ray, RaycastHit, Collider, BoxCollider, SphereCollider,
// Collider2D, Collision and Rigidbody (the engine is not here); only what src/ calls.
// Physics.Raycast really tests the enabled box and sphere colliders of active objects; nothing is simulated.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } }
        public Vector3 direction { get { return m_Direction; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; internal set; }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // Distance along the ray to this collider, or a negative number when it is missed.
        internal virtual float Intersect(Ray ray) { return -1f; }

        // Box test in the collider's own space (so rotation and scale count), from a local centre and size.
        internal float IntersectBox(Ray ray, Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin) - center;
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = Mathf.Abs(size[i]) * 0.5f;
                if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < -half || o[i] > half) return -1f; continue; }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) tmin = t1;
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return -1f;
            }
            if (tmax < 0f) return -1f;
            // Parameter t is in units of the transformed direction (ray.direction has length 1 in the world).
            return tmin >= 0f ? tmin : 0f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override float Intersect(Ray ray) { return IntersectBox(ray, center, size); }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override float Intersect(Ray ray)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            Vector3 c = transform.position;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - r * r;
            float disc = b * b - q;
            if (disc < 0f) return -1f;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f) t = -b + Mathf.Sqrt(disc) < 0f ? -1f : 0f;
            return t;
        }
    }

    // There are no 2D shapes in src/: the base collider covers no point.
    public class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point) { return false; }
    }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = -5;    // all but "Ignore Raycast"

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || c.isTrigger || (DefaultRaycastLayers & (1 << c.gameObject.layer)) == 0) continue;
                float d = c.Intersect(ray);
                if (d < 0f || d > maxDistance || d >= best) continue;
                best = d;
                hitInfo = new RaycastHit { m_Collider = c, point = ray.GetPoint(d) };
            }
            return hitInfo.m_Collider != null;
        }
    }
}
