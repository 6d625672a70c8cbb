// Stand-in for Unity's physics types UnityEngine.Physics, Ray, RaycastHit, Collider, BoxCollider, SphereCollider,
// Collider2D, Collision and Rigidbody (the engine is not here); only what src/ calls.
// Physics.Raycast really tests the enabled box and sphere colliders of active objects; nothing is simulated.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.GetComponent<Rigidbody>() : null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // Distance along the ray to this collider, or a negative number when it is missed.
        internal virtual float Intersect(Ray ray, out Vector3 normal) { normal = Vector3.zero; return -1f; }

        // Box test in the collider's own space (so rotation and scale count), from a local centre and size.
        internal float IntersectBox(Ray ray, Vector3 center, Vector3 size, out Vector3 normal)
        {
            normal = Vector3.zero;
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin) - center;
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float half = Mathf.Abs(size[i]) * 0.5f;
                if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < -half || o[i] > half) return -1f; continue; }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return -1f;
            }
            if (tmax < 0f) return -1f;
            float tHit = tmin >= 0f ? tmin : 0f;
            if (axis >= 0) { Vector3 n = Vector3.zero; n[axis] = sign; normal = t.TransformDirection(n).normalized; }
            // Parameter t is in units of the transformed direction (ray.direction has length 1 in the world).
            return tHit;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override float Intersect(Ray ray, out Vector3 normal) { return IntersectBox(ray, center, size, out normal); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        internal override float Intersect(Ray ray, out Vector3 normal)
        {
            normal = Vector3.zero;
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            Vector3 c = transform.TransformPoint(center);
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - r * r;
            float disc = b * b - q;
            if (disc < 0f) return -1f;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f) t = -b + Mathf.Sqrt(disc) < 0f ? -1f : 0f;
            if (t >= 0f) normal = (ray.GetPoint(t) - c).normalized;
            return t;
        }
    }

    // There are no 2D shapes in src/: the base collider covers no point.
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public virtual bool OverlapPoint(Vector2 point) { return false; }
    }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                var c = (Collider)o;
                if (!c.enabled || c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 n;
                float d = c.Intersect(ray, out n);
                if (d < 0f || d > maxDistance || d >= best) continue;
                best = d;
                hitInfo = new RaycastHit { m_Collider = c, point = ray.GetPoint(d), normal = n, distance = d };
            }
            return hitInfo.collider != null;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance);
        }
    }
}
