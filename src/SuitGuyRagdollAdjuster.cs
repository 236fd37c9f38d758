/*
 * On Start, retunes every Rigidbody in the ragdoll hierarchy: a fixed drag, the shared
 * RagdollMaterial, and per-bone collider sizes and joint limits chosen by the part of the
 * GameObject name after its first colon.
 */
using UnityEngine;

public class SuitGuyRagdollAdjuster : MonoBehaviour
{
    public bool AndThenITookAnArrowToTheKnee;
    public PhysicMaterial RagdollMaterial;
    private void Start()
    {

        var RagdollComponents = GetComponentsInChildren<Rigidbody>();

        foreach (Rigidbody Ragdoll in RagdollComponents)
        {


            CapsuleCollider C = Ragdoll.gameObject.GetComponent<CapsuleCollider>();
            BoxCollider B = Ragdoll.gameObject.GetComponent<BoxCollider>();
            SphereCollider S = Ragdoll.gameObject.GetComponent<SphereCollider>();
            CharacterJoint J = Ragdoll.gameObject.GetComponent<CharacterJoint>();
            Ragdoll.drag = Ragdoll.mass/10;

            // Every body ends with drag 6, whatever its mass.
            Ragdoll.drag = 6;
            Ragdoll.GetComponent<Collider>().material = RagdollMaterial;
           // Bone names need a colon, such as "prefix:LeftArm"; a name with none makes index 1
           // throw. Names matching no case keep their colliders unchanged, and each case assumes
           // its component exists: a capsule for limbs, sphere and joint for the head, box for the
           // spine, capsule and joint for the upper arms.
           switch (Ragdoll.gameObject.name.Split(':')[1])
            {
                case "Hips":
                    break;
                case "LeftUpLeg":
                    C.radius = 0.08f;
                    break;
                case "RightUpLeg":
                    C.radius = 0.08f;
                    break;
                case "LeftLeg":
                    C.radius = 0.06f;
                    C.height = 0.3f;
                    C.center = new Vector3(0, 0.26f, 0);
                    break;

                case "RightLeg":
                    C.radius = 0.06f;
                    C.height = 0.3f;
                    C.center = new Vector3(0, 0.26f, 0);
                    break;
                case "LeftArm":

                    C.radius = 0.06f;

                    // Limits are in degrees: swing1 is kept narrow at 10, swing2 allows 120, and
                    // twist runs from -180 to 20; the other SoftJointLimit fields stay at their
                    // defaults.
                    J.swing1Limit = new SoftJointLimit { limit = 10f };
                    J.swing2Limit = new SoftJointLimit { limit = 120f };
                    J.lowTwistLimit = new SoftJointLimit { limit = -180f };
                    J.highTwistLimit = new SoftJointLimit { limit = 20f };
                    break;
                case "RightArm":

                    C.radius = 0.06f;

                    J.swing1Limit = new SoftJointLimit { limit = 10f };
                    J.swing2Limit = new SoftJointLimit { limit = 120f };
                    J.lowTwistLimit = new SoftJointLimit { limit = -180f };
                    J.highTwistLimit = new SoftJointLimit { limit = 20f };
                    break;
                case "LeftForeArm":
                    C.radius = 0.043f;

                    C.center = new Vector3(0, 0.17f, 0);
                    C.height = 0.25f;
                    break;
                case "RightForeArm":
                    C.radius = 0.043f;

                    C.center = new Vector3(0, 0.17f, 0);
                    C.height = 0.25f;
                    break;
                case "Head":

                    S.radius = 0.122f;


                    
                    // The head swings up to 90 degrees on both axes; its twist limits are left as
                    // authored.
                    J.swing1Limit = new SoftJointLimit { limit = 90f };
                    J.swing2Limit = new SoftJointLimit { limit = 90f };
                    break;
                case "Spine":
                    // Spine box dimensions are in local units, centered 0.24 above the bone
                    // origin.
                    B.size = new Vector3(0.34f, 0.46f, 0.22f);
                    B.center = new Vector3(0, 0.24f, 0);
                    break;
            }
        }
    }
}
