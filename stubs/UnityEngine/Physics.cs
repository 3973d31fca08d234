// Stand-in for the Unity engine, written for this project: not a renderer.
// Rays, colliders and Physics.Raycast against box and mesh colliders.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        /// <summary>
        /// Unity's Ray(origin, direction) constructor is public; here it is internal, though it
        /// normalizes the direction as Unity's does.
        /// </summary>
        internal Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
    }

    /// <summary>
    /// This stub gives only point, distance, transform and the two texture coordinates, while
    /// Unity's RaycastHit also has collider, normal, triangleIndex, barycentricCoordinate and more.
    /// </summary>
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;
        internal Vector2 m_UV, m_UV2;

        public Vector3 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        // Only a MeshCollider hit has texture coordinates; otherwise they stay zero.
        public Vector2 textureCoord { get { return m_UV; } }
        public Vector2 textureCoord2 { get { return m_UV2; } }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        [field: SerializeField] public bool isTrigger { get; set; }

        // Fills hit with the nearest intersection within maxDistance, if any.
        internal virtual bool Intersect(Ray ray, float maxDistance, ref RaycastHit hit) { return false; }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = new Vector3(1f, 1f, 1f);

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        // Slab test in the box's local space; the map is affine, so the ray parameter stays the
        // world distance. A ray starting inside the box does not hit it.
        internal override bool Intersect(Ray ray, float maxDistance, ref RaycastHit hit)
        {
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin);
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z };
            float[] c = { m_Center.x, m_Center.y, m_Center.z }, s = { m_Size.x, m_Size.y, m_Size.z };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++) {
                float lo = c[i] - Math.Abs(s[i]) / 2f, hi = c[i] + Math.Abs(s[i]) / 2f;
                if (Math.Abs(da[i]) < 1e-12f) {
                    if (oa[i] < lo || oa[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - oa[i]) / da[i], t2 = (hi - oa[i]) / da[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmin > tmax || tmin < 0f || tmin > maxDistance) return false;
            hit = new RaycastHit { m_Collider = this, m_Distance = tmin, m_Point = ray.origin + Vector3.Mul(ray.direction, tmin) };
            return true;
        }
    }

    public class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
    }

    public sealed class MeshCollider : Collider
    {
        [SerializeField] Mesh m_Mesh;
        // Baked when sharedMesh is assigned, as the engine does: later mesh edits need a new
        // assignment (null, then the mesh) to be seen.
        [SerializeField] Vector3[] bakedVertices = new Vector3[0];
        [SerializeField] Vector2[] bakedUV = new Vector2[0], bakedUV2 = new Vector2[0];
        [SerializeField] int[] bakedTriangles = new int[0];

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set {
                m_Mesh = value;
                bool has = value != null;
                bakedVertices = has ? value.vertices : new Vector3[0];
                bakedUV = has ? value.uv : new Vector2[0];
                bakedUV2 = has ? value.uv2 : new Vector2[0];
                bakedTriangles = has ? value.triangles : new int[0];
            }
        }

        // Triangles in world space, both faces, nearest one; uv and uv2 by barycentric weights.
        internal override bool Intersect(Ray ray, float maxDistance, ref RaycastHit hit)
        {
            if (m_Mesh == null) return false;
            Transform t = transform;
            var world = new Vector3[bakedVertices.Length];
            for (int i = 0; i < world.Length; i++) world[i] = t.TransformPoint(bakedVertices[i]);
            bool found = false;
            float best = maxDistance;
            for (int i = 0; i + 2 < bakedTriangles.Length; i += 3) {
                int i0 = bakedTriangles[i], i1 = bakedTriangles[i + 1], i2 = bakedTriangles[i + 2];
                if (i0 >= world.Length || i1 >= world.Length || i2 >= world.Length) continue;
                if (!Triangle(ray, world[i0], world[i1], world[i2], out float dist, out float u, out float v) || dist > best) continue;
                best = dist;
                found = true;
                hit = new RaycastHit {
                    m_Collider = this, m_Distance = dist, m_Point = ray.origin + Vector3.Mul(ray.direction, dist),
                    m_UV = Interpolate(bakedUV, i0, i1, i2, u, v), m_UV2 = Interpolate(bakedUV2, i0, i1, i2, u, v),
                };
            }
            return found;
        }

        static bool Triangle(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float dist, out float u, out float v)
        {
            dist = u = v = 0f;
            Vector3 e1 = b - a, e2 = c - a;
            Vector3 p = Vector3.Cross(ray.direction, e2);
            float det = Vector3.Dot(e1, p);
            // Only a near-zero determinant is rejected, which means a ray parallel to the plane,
            // and its sign is never checked, so back faces are hit here too; Unity by default
            // (Physics.queriesHitBackfaces false) does not hit the back faces of a mesh collider.
            if (Math.Abs(det) < 1e-12f) return false;
            Vector3 s = ray.origin - a;
            u = Vector3.Dot(s, p) / det;
            if (u < 0f || u > 1f) return false;
            Vector3 q = Vector3.Cross(s, e1);
            v = Vector3.Dot(ray.direction, q) / det;
            if (v < 0f || u + v > 1f) return false;
            dist = Vector3.Dot(e2, q) / det;
            return dist >= 0f;
        }

        static Vector2 Interpolate(Vector2[] uv, int i0, int i1, int i2, float u, float v)
        {
            if (i0 >= uv.Length || i1 >= uv.Length || i2 >= uv.Length) return Vector2.zero;
            float w = 1f - u - v;
            return new Vector2(uv[i0].x * w + uv[i1].x * u + uv[i2].x * v, uv[i0].y * w + uv[i1].y * u + uv[i2].y * v);
        }
    }

    public static class Physics
    {
        // Every enabled collider on an active object whose layer is in layerMask; nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in Engine.All<Collider>()) {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit h = new RaycastHit();
                if (c.Intersect(ray, best, ref h) && (!found || h.m_Distance < best)) {
                    hitInfo = h;
                    best = h.m_Distance;
                    found = true;
                }
            }
            return found;
        }
    }
}
