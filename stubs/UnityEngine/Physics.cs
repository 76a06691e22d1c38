// Stands in for the Unity engine: physics holders; a raycast hits the live colliders (a mesh collider's triangles, with the texture coordinate there, a box collider's box), a Rigidbody's box collider entering or leaving a trigger box sends the trigger messages; no other physics runs.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }

        public Vector3 origin { get; set; }
        public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + _direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Vector2 textureCoord { get; set; }
        public Collider collider { get; set; }
    }

    public class Collider : Component
    {
        private bool _enabled = true;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        /// <summary>A trigger tells of a Rigidbody's collider entering and leaving it (OnTriggerEnter, OnTriggerExit).</summary>
        public bool isTrigger { get; set; }
    }

    /// <summary>Makes the colliders of its object and its children a body that triggers take note of; nothing is simulated.</summary>
    public class Rigidbody : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>The box in world space, as an axis-aligned box around its turned corners.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.zero, max = Vector3.zero;
                var toWorld = transform.localToWorldMatrix;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    var w = toWorld.MultiplyPoint3x4(corner);
                    min = i == 0 ? w : Vector3.Min(min, w);
                    max = i == 0 ? w : Vector3.Max(max, w);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public static class Physics
    {
        private static HashSet<KeyValuePair<BoxCollider, BoxCollider>> _inside = new HashSet<KeyValuePair<BoxCollider, BoxCollider>>();

        /// <summary>
        /// The frame's trigger messages, as the engine sends them after its physics step: where a
        /// Rigidbody's live box collider has come to overlap a live trigger box, both objects get
        /// OnTriggerEnter (each with the other's collider), where it has left it OnTriggerExit; a
        /// collider that is switched off, taken away or destroyed leaves without a message.
        /// </summary>
        internal static void SendTriggerMessages()
        {
            var live = UnityHost.Colliders.OfType<BoxCollider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToDictionary(c => c, c => c.bounds);
            var bodies = live.Keys.Where(c => c.GetComponentInParent<Rigidbody>() != null).ToList();
            var now = new HashSet<KeyValuePair<BoxCollider, BoxCollider>>();
            foreach (var trigger in live.Keys.Where(c => c.isTrigger))
            {
                foreach (var body in bodies.Where(c => c != trigger))
                {
                    Bounds a = live[trigger], b = live[body];
                    if (a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z)
                    {
                        now.Add(new KeyValuePair<BoxCollider, BoxCollider>(trigger, body));
                    }
                }
            }
            var entered = now.Where(pair => !_inside.Contains(pair)).ToList();
            var left = _inside.Where(pair => !now.Contains(pair) && live.ContainsKey(pair.Key) && live.ContainsKey(pair.Value)).ToList();
            _inside = now;
            foreach (var pair in left) Send(pair, "OnTriggerExit");
            foreach (var pair in entered) Send(pair, "OnTriggerEnter");
        }

        private static void Send(KeyValuePair<BoxCollider, BoxCollider> pair, string message)
        {
            Messages.Send(pair.Key.gameObject, message, pair.Value);
            Messages.Send(pair.Value.gameObject, message, pair.Key);
        }

        internal static void Reset() { _inside.Clear(); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, -1); }

        /// <summary>The nearest hit within maxDistance among the live, enabled colliders on the layers of layerMask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool any = false;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                float distance;
                Vector3 normal;
                Vector2 uv;
                if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 && Hit(collider, ray, out distance, out normal, out uv) && distance <= maxDistance)
                {
                    maxDistance = distance;
                    any = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = Vector3.Dot(normal, ray.direction) > 0f ? -normal : normal, textureCoord = uv, collider = collider };
                }
            }
            return any;
        }

        /// <summary>A mesh's hit gives the texture coordinate there, from its vertices' uv.</summary>
        private static bool Hit(Collider collider, Ray ray, out float distance, out Vector3 normal, out Vector2 textureCoord)
        {
            distance = Mathf.Infinity;
            normal = Vector3.zero;
            textureCoord = Vector2.zero;
            var meshCollider = collider as MeshCollider;
            if (meshCollider != null && meshCollider.sharedMesh != null)
            {
                var vertices = meshCollider.sharedMesh.vertices;
                var triangles = meshCollider.sharedMesh.triangles;
                var uvs = meshCollider.sharedMesh.uv;
                for (int i = 0; i + 2 < triangles.Length; i += 3)
                {
                    Vector3 a = collider.transform.TransformPoint(vertices[triangles[i]]);
                    Vector3 b = collider.transform.TransformPoint(vertices[triangles[i + 1]]);
                    Vector3 c = collider.transform.TransformPoint(vertices[triangles[i + 2]]);
                    float d, u, v;
                    if (HitTriangle(ray, a, b, c, out d, out u, out v) && d < distance)
                    {
                        distance = d;
                        normal = Vector3.Cross(b - a, c - a).normalized;
                        if (uvs.Length == vertices.Length)
                        {
                            textureCoord = uvs[triangles[i]] * (1f - u - v) + uvs[triangles[i + 1]] * u + uvs[triangles[i + 2]] * v;
                        }
                    }
                }
                return distance < Mathf.Infinity;
            }
            var box = collider as BoxCollider;
            return box != null && HitBox(ray, box.bounds, out distance, out normal);
        }

        /// <summary>Möller-Trumbore, from either side; u and v weigh b and c at the hit.</summary>
        private static bool HitTriangle(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float distance, out float u, out float v)
        {
            distance = 0f;
            u = v = 0f;
            Vector3 e1 = b - a, e2 = c - a;
            Vector3 p = Vector3.Cross(ray.direction, e2);
            float det = Vector3.Dot(e1, p);
            if (Mathf.Abs(det) < 1e-7f) return false;
            Vector3 t = ray.origin - a;
            u = Vector3.Dot(t, p) / det;
            if (u < 0f || u > 1f) return false;
            Vector3 q = Vector3.Cross(t, e1);
            v = Vector3.Dot(ray.direction, q) / det;
            if (v < 0f || u + v > 1f) return false;
            distance = Vector3.Dot(e2, q) / det;
            return distance >= 0f;
        }

        /// <summary>The slab test; the normal is that of the face the ray enters by.</summary>
        private static bool HitBox(Ray ray, Bounds bounds, out float distance, out Vector3 normal)
        {
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z }, direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { bounds.min.x, bounds.min.y, bounds.min.z }, max = { bounds.max.x, bounds.max.y, bounds.max.z };
            float near = 0f, far = Mathf.Infinity;
            int enter = -1;
            normal = Vector3.zero;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(direction[axis]) < 1e-7f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - origin[axis]) / direction[axis], t2 = (max[axis] - origin[axis]) / direction[axis];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > near)
                {
                    near = t1;
                    enter = axis;
                }
                far = Mathf.Min(far, t2);
                if (near > far) return false;
            }
            if (enter >= 0)
            {
                float side = -Mathf.Sign(direction[enter]);
                normal = enter == 0 ? new Vector3(side, 0f, 0f) : enter == 1 ? new Vector3(0f, side, 0f) : new Vector3(0f, 0f, side);
            }
            distance = near;
            return true;
        }
    }
}
