// Stand-in for UnityEngine.Plane (engine math): the members the game's scripts call.
using System;

namespace UnityEngine
{
    // Points p on the plane satisfy Dot(normal, p) + distance == 0.
    public struct Plane
    {
        private Vector3 m_Normal;
        private float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public Vector3 normal
        {
            get { return m_Normal; }
            set { m_Normal = value; }
        }

        public float distance
        {
            get { return m_Distance; }
            set { m_Distance = value; }
        }
    }
}
