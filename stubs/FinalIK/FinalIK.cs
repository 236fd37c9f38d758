// Stand-in for FinalIK (RootMotion.FinalIK): the IK components and their solvers hold their weights, targets and
// effector positions; no bones are solved. A solver's Update runs only while DoUpdate is set, and each component
// updates its solver once per frame in LateUpdate, as FinalIK does.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class IKSolver
    {
        public float IKPositionWeight = 1f;
        public Vector3 IKPosition;
        public bool DoUpdate = true;

        public void SetIKPositionWeight(float weight)
        {
            IKPositionWeight = Mathf.Clamp(weight, 0f, 1f);
        }

        public void Update()
        {
            if (!DoUpdate)
                return;
            OnUpdate();
        }

        protected virtual void OnUpdate()
        {
        }
    }

    public class IKEffector
    {
        public Transform bone;
        public Transform target;
        public Vector3 position;
        public float positionWeight;
        public float rotationWeight;
    }

    public class IKMappingLimb
    {
        public float maintainRotationWeight;
    }

    public class IKSolverFullBodyBiped : IKSolver
    {
        public IKEffector leftHandEffector = new IKEffector();
        public IKEffector rightHandEffector = new IKEffector();
        public IKMappingLimb rightArmMapping = new IKMappingLimb();

        // An effector with a target takes the target's position on every update.
        protected override void OnUpdate()
        {
            if (leftHandEffector.target != null)
                leftHandEffector.position = leftHandEffector.target.position;
            if (rightHandEffector.target != null)
                rightHandEffector.position = rightHandEffector.target.position;
        }
    }

    public abstract class IK : MonoBehaviour
    {
        public abstract IKSolver GetIKSolver();

        protected virtual void LateUpdate()
        {
            GetIKSolver().Update();
        }
    }

    public class FullBodyBipedIK : IK
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();

        public override IKSolver GetIKSolver()
        {
            return solver;
        }
    }

    public class AimIK : IK
    {
        public IKSolver solver = new IKSolver();

        public override IKSolver GetIKSolver()
        {
            return solver;
        }
    }

    public class LimbIK : IK
    {
        public IKSolver solver = new IKSolver();

        public override IKSolver GetIKSolver()
        {
            return solver;
        }
    }

    public class GrounderFBBIK : MonoBehaviour
    {
    }
}
