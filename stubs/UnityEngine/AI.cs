// Stand-in for UnityEngine.AI: there is no baked navigation mesh, so every point counts as on it and paths are straight lines;
// an agent walks its object straight toward its destination over the ground.
namespace UnityEngine.AI
{
    // A MonoBehaviour here only so that the frame loop updates it, as the engine updates its agents.
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public Vector3 velocity;

        private Vector3 destination;
        private bool hasPath;

        public float remainingDistance
        {
            get
            {
                if (!hasPath)
                    return 0f;
                Vector3 d = destination - transform.position;
                d.y = 0f;
                return d.magnitude;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        private void Update()
        {
            velocity = Vector3.zero;
            if (!hasPath || Time.deltaTime <= 0f)
                return;
            float remaining = remainingDistance;
            if (remaining <= stoppingDistance)
                return;
            Vector3 direction = destination - transform.position;
            direction.y = 0f;
            float step = Mathf.Min(speed * Time.deltaTime, remaining - stoppingDistance);
            transform.position += direction / remaining * step;
            velocity = direction / remaining * (step / Time.deltaTime);
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            return true;
        }
    }
}
