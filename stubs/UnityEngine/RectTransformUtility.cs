// Stand-in for Unity's UnityEngine.RectTransformUtility (the engine is not here); only what src/ calls.
// A screen point is taken through the camera (or straight, for no camera) onto the rect's plane.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            float d = Vector3.Dot(rect.position - ray.origin, normal) / denom;
            if (d < 0f) return false;
            worldPoint = ray.GetPoint(d);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
