// Stand-in for Unity's physics queries and camera: box colliders, raycasts and a plain top-down projection.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;

        /// <summary>
        /// This is always the collider's own transform, whereas Unity gives the Rigidbody's
        /// transform when the collider belongs to one.
        /// </summary>
        public Transform transform => collider.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    // An axis-aligned box on the transform; tiles only turn in quarter turns.
    public class BoxCollider : Collider
    {
        /// <summary>
        /// This box has no center offset, unlike Unity's BoxCollider, so it always sits centred on
        /// the transform's position.
        /// </summary>
        public Vector3 size = Vector3.one;

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.position;
            Vector3 s = transform.lossyScale;
            Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            Vector3 turned = transform.rotation * half;
            Vector3 e = new Vector3(Math.Abs(turned.x), Math.Abs(turned.y), Math.Abs(turned.z));
            min = c - e;
            max = c + e;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// This mask is used when none is passed. Unity's default mask leaves out the Ignore
        /// Raycast layer, but here every layer is hit, layer 2 included.
        /// </summary>
        const int AllLayers = -1;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, AllLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, AllLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float best = float.MaxValue;
            foreach (GameObject go in Engine.objects)
            {
                if (go.destroyed || !go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0) continue;
                foreach (Component c in go.components)
                {
                    if (!(c is BoxCollider box) || !box.enabled || box.destroyed) continue;
                    box.Bounds(out Vector3 min, out Vector3 max);
                    float? t = Enter(ray, min, max);
                    if (t.HasValue && t.Value <= maxDistance && t.Value < best)
                    {
                        best = t.Value;
                        hitInfo = new RaycastHit { collider = box, distance = t.Value, point = ray.origin + ray.direction * t.Value };
                    }
                }
            }
            return hitInfo.collider != null;
        }

        // Distance at which the ray enters the box; none when the origin is inside or the ray misses.
        static float? Enter(Ray ray, Vector3 min, Vector3 max)
        {
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            bool inside = true;
            float near = float.MinValue, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (o[i] <= lo[i] || o[i] >= hi[i]) inside = false;
                if (d[i] == 0f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return null;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (inside || near > far || near < 0f) return null;
            return near;
        }
    }

    // Looks straight down; the screen centre lies under the camera and orthographicSize is half the screen's height in units.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (!go.destroyed && go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        Camera cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        float PixelsPerUnit => Screen.height / (2f * orthographicSize);

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = transform.position;
            Vector3 origin = new Vector3(p.x + (position.x - Screen.width / 2f) / PixelsPerUnit, p.y, p.z + (position.y - Screen.height / 2f) / PixelsPerUnit);
            return new Ray(origin, Vector3.down);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) * PixelsPerUnit + Screen.width / 2f, (position.z - p.z) * PixelsPerUnit + Screen.height / 2f, p.y - position.y);
        }
    }
}
