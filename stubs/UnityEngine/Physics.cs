// Stand-in for the engine's physics (UnityEngine.Physics, colliders, Rigidbody, CharacterController): only as far as the game's
// results rest on it. Shapes are the colliders' world bounds (boxes); rigid bodies move by their velocity, and a falling one comes
// to rest on the solid collider under it; trigger and collision messages are sent when two colliders' bounds begin, stay or end
// to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        private const int DefaultRaycastLayers = ~(1 << 2);
        private static readonly HashSet<(Collider, Collider)> _ignored = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        internal static IEnumerable<Collider> Colliders()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled);
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
                _ignored.Add((collider1, collider2));
            else
                _ignored.Remove((collider1, collider2));
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] hits = Cast(new Ray(origin, direction), 0f, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray, 0f, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(new Ray(origin, direction), 0f, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = Cast(new Ray(origin, direction), radius, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(new Ray((point1 + point2) * 0.5f, direction), radius + (point1 - point2).magnitude * 0.5f, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
        {
            return Colliders().Where(c => InMask(c, layerMask) && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        private static bool InMask(Collider c, int layerMask)
        {
            return (layerMask & (1 << c.gameObject.layer)) != 0;
        }

        // Casts a ray, thickened by radius, against every enabled collider's bounds; nearest hit first.
        private static RaycastHit[] Cast(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && triggers == QueryTriggerInteraction.Ignore))
                    continue;
                Bounds b = c.bounds;
                b.Expand(radius * 2f);
                if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float distance) || distance > maxDistance)
                    continue;
                Vector3 point = ray.GetPoint(distance);
                hits.Add(new RaycastHit { point = point, distance = distance, normal = FaceNormal(b, point), collider = c });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        private static Vector3 FaceNormal(Bounds b, Vector3 point)
        {
            Vector3 d = point - b.center;
            Vector3 e = b.extents;
            float x = Mathf.Abs(d.x) / Mathf.Max(e.x, 1e-6f), y = Mathf.Abs(d.y) / Mathf.Max(e.y, 1e-6f), z = Mathf.Abs(d.z) / Mathf.Max(e.z, 1e-6f);
            if (x >= y && x >= z)
                return new Vector3(Mathf.Sign(d.x), 0f, 0f);
            if (y >= z)
                return new Vector3(0f, Mathf.Sign(d.y), 0f);
            return new Vector3(0f, 0f, Mathf.Sign(d.z));
        }

        // One fixed step: bodies move, then contacts begin, stay or end.
        internal static void Step(float dt)
        {
            var travelled = new Dictionary<Rigidbody, Vector3>();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.isKinematic || (body.constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition)
                    continue;
                if (body.useGravity)
                    body.velocity += gravity * dt;
                ConstantForce constantForce = body.GetComponent<ConstantForce>();
                if (constantForce != null && constantForce.enabled)
                    body.velocity += constantForce.force / body.mass * dt;
                if (body.velocity.y < 0f)
                    Land(body, dt);
                body.transform.position += body.velocity * dt;
                if (body.collisionDetectionMode != CollisionDetectionMode.Discrete)
                    travelled[body] = body.velocity * dt;
            }
            foreach (FixedJoint joint in Object.FindObjectsOfType<FixedJoint>())
                joint.Hold();
            Collider[] all = Colliders().ToArray();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.gameObject == b.gameObject || _ignored.Contains((a, b)) || _ignored.Contains((b, a)))
                        continue;
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null && !(a is CharacterController) && !(b is CharacterController))
                        continue;
                    if (SweptBounds(a, travelled).Intersects(SweptBounds(b, travelled)))
                        touching.Add((a, b));
                }
            foreach (var pair in touching)
                Contact(pair, _touching.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in _touching)
                if (!touching.Contains(pair) && pair.Item1 != null && pair.Item2 != null)
                    Contact(pair, "Exit");
            _touching = touching;
        }

        // A falling body that would pass the top of a solid collider under it in this step comes to rest on it.
        private static void Land(Rigidbody body, float dt)
        {
            Collider own = body.GetComponentsInChildren<Collider>().FirstOrDefault(c => c.enabled && !c.isTrigger);
            if (own == null)
                return;
            Bounds b = own.bounds;
            foreach (RaycastHit hit in RaycastAll(new Vector3(b.center.x, b.min.y + 0.01f, b.center.z), Vector3.down, -body.velocity.y * dt + 0.01f))
            {
                if (hit.collider.isTrigger || hit.collider.attachedRigidbody == body)
                    continue;
                body.transform.position += Vector3.down * (hit.distance - 0.01f);
                body.velocity = Vector3.zero;
                return;
            }
        }

        // A continuous body's collider covers the whole way it moved in the step, so a fast body meets thin ones.
        private static Bounds SweptBounds(Collider c, Dictionary<Rigidbody, Vector3> travelled)
        {
            Bounds bounds = c.bounds;
            Rigidbody body = c.attachedRigidbody;
            if (body != null && travelled.TryGetValue(body, out Vector3 step))
            {
                bounds.Encapsulate(bounds.min - step);
                bounds.Encapsulate(bounds.max - step);
            }
            return bounds;
        }

        private static void Contact((Collider a, Collider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            Notify(pair.a, pair.b, trigger, phase);
            Notify(pair.b, pair.a, trigger, phase);
        }

        private static void Notify(Collider self, Collider other, bool trigger, string phase)
        {
            object arg = trigger ? (object)other : new Collision { collider = other, relativeVelocity = Velocity(other) - Velocity(self), contacts = new[] { new ContactPoint { point = Overlap(self, other) } } };
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            foreach (MonoBehaviour b in self.gameObject.GetComponents<MonoBehaviour>())
                if (b.enabled && b.started)
                    b.CallMessage(message, arg);
        }

        // The middle of the box where the two colliders' bounds overlap.
        private static Vector3 Overlap(Collider a, Collider b)
        {
            return (Vector3.Max(a.bounds.min, b.bounds.min) + Vector3.Min(a.bounds.max, b.bounds.max)) * 0.5f;
        }

        private static Vector3 Velocity(Collider c)
        {
            return c.attachedRigidbody != null ? c.attachedRigidbody.velocity : Vector3.zero;
        }
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public Rigidbody rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return collider.attachedRigidbody; }
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;

        public PhysicMaterial material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get { return gameObject.GetComponentInParent<Rigidbody>(); }
        }

        // The shape's box in the collider's own space, before the transform.
        internal virtual Bounds LocalBox
        {
            get { return new Bounds(Vector3.zero, Vector3.one); }
        }

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                var world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                Vector3 e = local.extents;
                for (int i = 0; i < 8; i++)
                    world.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return world;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBox
        {
            get { return new Bounds(center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds LocalBox
        {
            get { return new Bounds(center, Vector3.one * radius * 2f); }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Bounds LocalBox
        {
            get { return new Bounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
        }
    }

    public class MeshCollider : Collider
    {
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public bool isGrounded;
        public Vector3 velocity;

        internal override Bounds LocalBox
        {
            get { return new Bounds(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
        }

        // Moves by motion; a downward move stops on the first solid collider below and the controller is then grounded.
        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            isGrounded = false;
            if (motion.y < 0f)
            {
                Vector3 feet = bounds.center - new Vector3(0f, bounds.extents.y, 0f);
                foreach (RaycastHit hit in Physics.RaycastAll(feet + Vector3.up * 0.01f, Vector3.down, -motion.y + 0.01f))
                {
                    if (hit.collider == this || hit.collider.isTrigger)
                        continue;
                    motion.y = -(hit.distance - 0.01f);
                    isGrounded = true;
                    break;
                }
            }
            transform.position = start + motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Below = 4
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    // Holds its object at the pose it had relative to the connected body when that was connected.
    public class FixedJoint : Component
    {
        private Rigidbody _connectedBody;
        private Vector3 _localPosition;
        private Quaternion _localRotation;
        public bool autoConfigureConnectedAnchor = true;

        public Rigidbody connectedBody
        {
            get { return _connectedBody; }
            set
            {
                _connectedBody = value;
                if (value == null)
                    return;
                _localPosition = value.transform.InverseTransformPoint(transform.position);
                _localRotation = Quaternion.Inverse(value.transform.rotation) * transform.rotation;
            }
        }

        internal void Hold()
        {
            if (_connectedBody == null)
                return;
            transform.position = _connectedBody.transform.TransformPoint(_localPosition);
            transform.rotation = _connectedBody.transform.rotation * _localRotation;
            Rigidbody body = GetComponent<Rigidbody>();
            if (body != null)
                body.velocity = _connectedBody.velocity;
        }
    }

    // Pushes the Rigidbody on the same object by force every physics step.
    public class ConstantForce : Behaviour
    {
        public Vector3 force;
    }

    public class PhysicMaterial : Object
    {
    }

    public struct SoftJointLimit
    {
        public float limit;
    }

    // Holds its limits; the stand-in physics bends no joints.
    public class CharacterJoint : Component
    {
        public SoftJointLimit swing1Limit;
        public SoftJointLimit swing2Limit;
        public SoftJointLimit lowTwistLimit;
        public SoftJointLimit highTwistLimit;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public bool freezeRotation;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public RigidbodyInterpolation interpolation;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Vector3 worldCenterOfMass
        {
            get { return transform.position; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
                return;
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force * Time.fixedDeltaTime / mass;
                    break;
                default:
                    velocity += force / mass;
                    break;
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 away = worldCenterOfMass - explosionPosition;
            float falloff = explosionRadius > 0f ? Mathf.Clamp01(1f - away.magnitude / explosionRadius) : 1f;
            AddForce((away.normalized + Vector3.up * upwardsModifier).normalized * explosionForce * falloff, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
        }
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyInterpolation
    {
        None,
        Interpolate
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous,
        ContinuousDynamic
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }
}
