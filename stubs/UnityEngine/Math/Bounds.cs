// Stand-in for UnityEngine.Bounds (engine math): the members the game's scripts call.
using System;

namespace UnityEngine
{
    // An axis-aligned box given by its center and half-size (extents).
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        public Vector3 min
        {
            get { return m_Center - m_Extents; }
        }

        public Vector3 max
        {
            get { return m_Center + m_Extents; }
        }

        public void Expand(float amount)
        {
            m_Extents += Vector3.one * (amount * 0.5f);
        }

        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = Vector3.Min(min, point);
            Vector3 hi = Vector3.Max(max, point);
            m_Center = (lo + hi) * 0.5f;
            m_Extents = (hi - lo) * 0.5f;
        }

        public bool Contains(Vector3 point)
        {
            return ClosestPoint(point).Equals(point);
        }

        public Vector3 ClosestPoint(Vector3 point)
        {
            return Vector3.Max(min, Vector3.Min(max, point));
        }

        public bool Intersects(Bounds other)
        {
            return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y
                && min.z <= other.max.z && max.z >= other.min.z;
        }

        // Slab test. distance is where the ray enters the box; it is zero or negative when the
        // origin is already inside. Boxes entirely behind the origin are missed.
        public bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            Vector3 lo = m_Center - m_Extents;
            Vector3 hi = m_Center + m_Extents;
            float tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float la = axis == 0 ? lo.x : axis == 1 ? lo.y : lo.z;
                float ha = axis == 0 ? hi.x : axis == 1 ? hi.y : hi.z;
                if (Math.Abs(da) < 1e-12f)
                {
                    if (oa < la || oa > ha)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (la - oa) / da;
                float t2 = (ha - oa) / da;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                }
                if (t2 < tExit)
                {
                    tExit = t2;
                }
                if (tEnter > tExit || tExit < 0f)
                {
                    return false;
                }
            }
            distance = tEnter;
            return true;
        }
    }
}
