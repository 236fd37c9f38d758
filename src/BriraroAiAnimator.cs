/*
 * Drives an AI character's Mecanim animator and Final IK components from the state of its
 * controller, `mind`. Start subscribes to the controller's events for weapon pickup and drop,
 * kill, stun and grab, which switch weapon sockets, melee modes and grab targets. Each frame,
 * Update derives layer weights from the melee, melee-weapon, grab and weapon-alertness values.
 * LateUpdate then applies the body pose, a spine twist toward the aim target, grab IK, socket IK
 * and left-hand IK on top of the animated pose. Static AnimationVariants pools, shuffled by Init,
 * hand out pose variants across all instances. Kill turns the body into a ragdoll and schedules
 * its destruction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using RootMotion.FinalIK;
using UnityEngine;
using Utilities;
using MovementType = BriraroAiController.MovementType;

public class BriraroAiAnimator : MonoBehaviour
{
    public enum LODLevel
    {
        High,
        Medium,
        Low,
    }

    /// <summary>
    /// Cast to int for SetLayerWeight in Update, so each value must match the index of the same
    /// layer in the Animator Controller.
    /// </summary>
    public enum MechanimLayers
    {
        Base = 0,
        Gunfight = 1,
        GunfightPistol = 2,
        Shooting = 3,
        Melee = 4,
        Effects = 5,
        MeleeWeapon = 6,
        FullBodyOverride = 7,
    }

    /// <summary>
    /// Holds a permutation of the indices 0..amount-1 and writes them in turn to one float animator
    /// parameter. SetNextVariantAs can replace the next value once.
    /// </summary>
    public class AnimationVariants
    {
        private int[] variants;
        private int currentVariantIndex;
        private int nextVariantOverride;
        private bool overrideNextVariant;

        public AnimationVariants(string animatorParameter, int amount)
        {
            // Starts in identity order, e.g. amount 4 gives {0,1,2,3}, until Randomize or Copy
            // reorders it.
            variants = new int[amount];
            for (int i = 0; i < variants.Length; i++)
                variants[i] = i;
            currentVariantIndex = 0;

            ParameterName = animatorParameter;
        }

        public string ParameterName { get; private set; }

        public void Copy(AnimationVariants animationVariants)
        {
            // Copies only the overlapping prefix. Copying the 4-entry idle pool into the 7-entry
            // pistol-aim pool sets entries 0..3 and leaves 4..6 as they were.
            for (int i = 0; i < variants.Length && i < animationVariants.variants.Length; i++)
                variants[i] = animationVariants.variants[i];
        }

        public void Randomize()
        {
            // Seeding from the loaded level's name makes the shuffle repeat for the same level. It
            // also resets the global UnityEngine.Random state for every other caller.
            UnityEngine.Random.seed = Application.loadedLevelName.GetHashCode();
            List<int> variantsList = variants.ToList();

            // Draws entries from a shrinking copy of the list, so each index lands in the result
            // exactly once.
            for (int i = 0; i < variants.Length; i++)
            {
                // The integer overload's upper bound is exclusive, so each pick comes from
                // 0..Count-2; Range(0,0) returns 0 for the last remaining entry.
                int selectedVariant = UnityEngine.Random.Range(0, variantsList.Count() - 1);
                variants[i] = variantsList[selectedVariant];
                variantsList.RemoveAt(selectedVariant);
            }
        }

        /// <summary>
        /// An override is used once and does not advance the rotation. Otherwise the current entry
        /// is written and the index wraps, e.g. with 4 entries it runs 0,1,2,3,0.
        /// </summary>
        public void SetNextVariant(Animator animator)
        {
            if (overrideNextVariant)
            {
                animator.SetFloat(ParameterName, nextVariantOverride);
                overrideNextVariant = false;
            }
            else
            {
                animator.SetFloat(ParameterName, variants[currentVariantIndex]);
                currentVariantIndex = (currentVariantIndex + 1) % variants.Length;
            }
        }

        public void SetNextVariantAs(int variant)
        {
            overrideNextVariant = true;
            nextVariantOverride = variant;
        }
    }

    /// <summary>
    /// Static, so every animator draws from the same rotation: each instance's Start takes the next
    /// entry, spreading variants across characters in spawn order.
    /// </summary>
    private static AnimationVariants IdleVariants = new AnimationVariants("Idle", 4);
    private static AnimationVariants PistolAimVariants = new AnimationVariants("PistolAim", 7);
    private static AnimationVariants PunchVariants = new AnimationVariants("MeleeAttack", 4);
    private static AnimationVariants StunVariants = new AnimationVariants("StunVariant", 3);
    private static AnimationVariants GuardVariants = new AnimationVariants("GuardVariant", 2);
    private static AnimationVariants MeleeWeaponVariants = new AnimationVariants("MeleeWeaponHitVariant", 2);

    [Header("General")]
    public BriraroAiController mind;

    public Animator animator;
    public BriraroAiAnimator.LODLevel CurrentLOD;
    public BriraroAiPoser Poser;

    private BriraroAiBody body;

    [Header("IK")]
    public FullBodyBipedIK IKSolverX;

    public GrounderFBBIK IKGrounder;

    [Header("Body")]
    public Transform RightHand;

    public Transform Spine;
    public Transform Head;

    [Header("LookAt")]
    public Transform LookAt;

    public BriraroAiLookAtController LookAtIK;

    private WeaponSocket currentWeaponSocket;
    private BriraroAiWeapon weapon;

    private Transform leftHandMarker;

    private float gunIKWeight;

    [Header("Melee Weapon")]
    public Transform MeleeWeaponSocket;

    /// <summary>
    /// Left-hand IK for two-handed weapons. LateUpdate sets its weight from meleeWeaponLayerWeight
    /// and solves it toward leftHandMarker.
    /// </summary>
    public IK meleeWeaponIK;
    [ShowInDebug]
    public float meleeLayerWeight;
    [ShowInDebug]
    public float meleeWeaponLayerWeight;

    private float meleeIKWeight;

    [Header("Weapon")]
    public List<WeaponSocket> WeaponSockets = new List<WeaponSocket>();

    /// <summary>
    /// Seconds a newly picked weapon takes to lerp from its current local pose to the socket
    /// origin.
    /// </summary>
    public float weaponRotationTime = 1;
    [ShowInDebug]
    public Quaternion weaponBaseRotation = Quaternion.identity;
    [ShowInDebug]
    public Vector3 weaponBasePosition = Vector3.zero;

    [Header("Weapon Picking")]
    public Transform RightHandGrab;
    /// <summary>
    /// Detached copy of the last grab pose, so the hand IK can keep reaching for a point after the
    /// target is gone. Start unparents it, so OnDestroy must destroy it separately.
    /// </summary>
    public Transform RightHandGrabOld;
    private float grabIKWeight;

    [Header("Gunfight")]
    public Utilities.AnimationCurveEx GunfightLayerBlend = new Utilities.AnimationCurveEx();

    /// <summary>
    /// Maps the gunfight layer weight to the weapon socket's IK weight in LateUpdate.
    /// </summary>
    public AnimationCurve GunfightLayerToAimIK = new AnimationCurve();

    [Header("Debug")]
    public Transform DebugControllerDirection;

    public Transform DebugBodyDirection;
    public Transform DebugMovementDirection;
    public Transform DebugAimingDirection;

    private Vector3 smoothAgentVelocity;

    private Vector3 smoothGunForward;

    /// <summary>
    /// Eased toward effectLayerWeightTarget in Update. onStun sets the target to 1 and onStunEnd
    /// sets it to 0.
    /// </summary>
    private float effectLayerWeightNow;

    private float effectLayerWeightTarget;

    /// <summary>
    /// Picks which gunfight layer gets the weight: GunfightPistol for pistols and Uzis, Gunfight
    /// otherwise.
    /// </summary>
    private bool useGunfighPistolLayer;

    private float updateDirectionFrequency = 0.01f;
    private float updateDirectionTimer = -Mathf.Infinity;
    private Vector3 desiredView;
    private Vector3 desiredRotation;
    private Vector3 desiredAimTarget;
    private Vector3 oldView;
    private Vector3 oldRotation;
    private Vector3 oldAimTarget;
    private Vector3 currentAimTarget;

    private float oldSpeed;
    private float desiredSpeed;
    private float lastAngularSpeed;

    /// <summary>
    /// After a shot, the socket's aim IK weight follows ShootAimIKWeight over
    /// animAimIKWeightTotalTime seconds before it returns to 1.
    /// </summary>
    private bool animAimIKWeight = false;
    private float animAimIKWeightTotalTime = 0.25f;
    public AnimationCurve ShootAimIKWeight = new AnimationCurve();
    private float animAimIKWeightElapsedTime;

    private float aimBodyAngle;

    private float gunFightLayerWeight;

    /// <summary>
    /// The grab weight lerps from the old value to the desired one over grabLength seconds.
    /// </summary>
    private float grabIKWeightOld, grabIKWeightDesired;
    private float grabLength = 0.2f;
    private float grabTimeElapsed;

    private float weaponRotationElapsedTime;

    private bool weaponRotationAnim;

    public float GunFightLayerWeight
    {
        get { return gunFightLayerWeight; }
    }

    /// <summary>
    /// Rises or falls at aimingBlendSpeed per second, so 0 to 1 takes one second before it is
    /// scaled by the gunfight weight.
    /// </summary>
    private float aimingBlend;
    private const float aimingBlendSpeed = 1;

    public bool Guard
    {
        // Both accessors tolerate a missing animator: the getter returns false and the setter does
        // nothing.
        get { return animator != null && animator.GetBool("Guard"); }
        set
        {
            if (animator != null)
                animator.SetBool("Guard", value);
        }
    }

    /// <summary>
    /// -1 means "take the next pooled variant". Awake sets -1, so a value must be assigned after
    /// Awake and before Start to take effect.
    /// </summary>
    public int OverrideIdlePose { get; set; }

    public int OverridePistolAimPose { get; set; }

    public int OverridePunchAnim { get; set; }

    private float prevBodyRotation;

    private int frameCounter;

    /// <summary>
    /// Only instances that roll 0 run LookAtIK.UpdateIK in LateUpdate, about one character in
    /// three.
    /// </summary>
    private int randomID;

    /// <summary>
    /// Must run before any animator's Start reads the pools, or they hand out the unshuffled order.
    /// PistolAim copies Idle instead of shuffling so the first entries of both pools line up.
    /// </summary>
    public static void Init()
    {
        IdleVariants.Randomize();
        PistolAimVariants.Copy(IdleVariants);
        PunchVariants.Randomize();
        StunVariants.Randomize();
        GuardVariants.Randomize();
        MeleeWeaponVariants.Randomize();
    }

    private void Awake()
    {
        frameCounter = UnityEngine.Random.Range(0, 14);
        randomID = UnityEngine.Random.Range(0, 3);
        // Both overrides are reset here, so a value set earlier than Awake would be lost.
        OverrideIdlePose = -1;
        OverridePistolAimPose = -1;
        body = GetComponent<BriraroAiBody>();
        PrepareKillData();
    }

    private List<BriraroAiBodyPart> bodyParts = new List<BriraroAiBodyPart>();

    /// <summary>
    /// Collects limb BodyPart components once, so Kill can enable them without searching. Glass
    /// breakers are added here in a disabled state.
    /// </summary>
    private void PrepareKillData()
    {
        List<Collider> limbColliders = body.LimbColliders;

        // When no limb colliders are present yet, body.Setup() is asked to build the body data
        // before the scan.
        if (limbColliders.Count == 0)
        {
            body.Setup();
        }

        for (int collidersIndex = 0; collidersIndex < limbColliders.Count; collidersIndex++)
        {
            Collider limbCollider = limbColliders[collidersIndex];
            BriraroAiBodyPart bodyPart = limbCollider.GetComponent<BriraroAiBodyPart>();
            if (bodyPart != null)
            {
                if (bodyPart.AttachGlassBreaker)
                {
                    GlassBreaker glassBreaker = bodyPart.gameObject.AddComponent<GlassBreaker>();
                    glassBreaker.enabled = false;
                }
                bodyParts.Add(bodyPart);
            }
        }
    }

    public void SetNextPunchAnim()
    {
        PunchVariants.SetNextVariant(animator);
    }

    public void SetNextStunAnim()
    {
        StunVariants.SetNextVariant(animator);
    }

    /// <summary>
    /// Knives rotate through the pooled hit variants; any other melee weapon always uses variant 1.
    /// </summary>
    public void SetNextMeleeWeaponAnimation()
    {
        if (weapon.isKnife)
        {
            MeleeWeaponVariants.SetNextVariant(animator);
        }
        else
        {
            animator.SetFloat("MeleeWeaponHitVariant", 1.0f);
        }
    }

    /// <summary>
    /// Uses the distance from the tracked head to the avatar root as the player's height. For
    /// example, 1.0 m sets Height to 1 and 1.7 m sets it to 0.
    /// </summary>
    public void CheckPlayerHeight()
    {
        float playerHeight =
            (Vector3.Distance(VrTrackingSystem.Avatar.Head.position, VrTrackingSystem.Avatar.transform.position));
        if (playerHeight < 1.2f)
        {
            animator.SetFloat("Height", 1);
        }
        else
        {
            animator.SetFloat("Height", 0);
        }
    }

    private void Start()
    {
        mind.OnPickupWeapon += OnPickupWeapon;
        mind.OnKill += onKill;
        mind.OnStun += onStun;
        mind.OnStunEnd += onStunEnd;
        mind.OnGrab += onGrab;
        mind.OnGrabEnd += onGrabEnd;
        mind.OnDropWeapon += OnDropWeapon;
        // Until the first grab, this transform is the grab target, so UpdateFinalIK keeps copying
        // the character root into RightHandGrabOld.
        RightHandGrab = transform;
        RightHandGrabOld.SetParent(null);

        mind._lookAtTarget = LookAt;

        MeleeWeaponDamage = false;

        // Hands the controller to every state machine behaviour of the type on the animator.
        var animsScripts = animator.GetBehaviours<BriraroAiAnimationsScript>();
        foreach (var behaviour in animsScripts)
            behaviour.Controller = this.mind;

        // A non-negative OverrideIdlePose is written to both the idle and the pistol-aim
        // parameter, and neither pool advances. Punch, guard and stun always advance.
        if (OverrideIdlePose == -1)
        {
            IdleVariants.SetNextVariant(animator);
            PistolAimVariants.SetNextVariant(animator);
        }
        else
        {
            animator.SetFloat(IdleVariants.ParameterName, OverrideIdlePose);
            animator.SetFloat(PistolAimVariants.ParameterName, OverrideIdlePose);
        }
        PunchVariants.SetNextVariant(animator);
        GuardVariants.SetNextVariant(animator);

        StunVariants.SetNextVariant(animator);
    }

    /// <summary>
    /// Unsubscribes, because the controller can outlive this component and would otherwise call
    /// into a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        if (mind != null)
        {
            mind.OnPickupWeapon -= OnPickupWeapon;
            mind.OnKill -= onKill;
            mind.OnStun -= onStun;
            mind.OnStunEnd -= onStunEnd;
            mind.OnGrab -= onGrab;
            mind.OnGrabEnd -= onGrabEnd;
            mind.OnDropWeapon -= OnDropWeapon;
        }

        OnWeaponPickedEvent = null;

        // RightHandGrabOld was unparented in Start, so it is not destroyed along with this object.
        if (RightHandGrabOld != null && RightHandGrabOld.gameObject != null)
            Destroy(RightHandGrabOld.gameObject);
        if (Poser != null)
            Destroy(Poser);
    }

    private void OnDropWeapon(Pickup droppedWeapon)
    {
        // Only the references are cleared here. The socket is released later, when it reports that
        // its IK has been deactivated.
        weapon = null;
        leftHandMarker = null;
        if (currentWeaponSocket != null)
        {
            currentWeaponSocket.OnDropWeapon(droppedWeapon);
            // Nulling the socket is deferred to its IK-off callback, so LateUpdate keeps driving
            // its IK while it fades out.
            currentWeaponSocket.OnDeactiveIK = () => { currentWeaponSocket = null; };
        }
    }

    public void OnPickupWeapon(BriraroAiWeapon wpn)
    {
        // The cached weapon comes from the controller; the argument only chooses the branch.
        weapon = mind.weapon;
        if (wpn == null)
            return;
        // MeleeBriraroAiWeapon is checked before KatanaBriraroAiWeapon, so the order of these
        // branches matters.
        if (wpn is MeleeBriraroAiWeapon)
        {
            leftHandMarker = null;
            EnterMelee();
            ExitMeleeWeapon();

            // Fist-type melee weapons sit at the melee socket origin and use no left-hand IK.
            wpn.transform.SetParent(MeleeWeaponSocket);
            wpn.transform.localPosition = Vector3.zero;
            wpn.transform.localRotation = Quaternion.identity;
            meleeWeaponIK.gameObject.SetActive(false);
        }
        else if (wpn is KatanaBriraroAiWeapon)
        {
            leftHandMarker = null;
            ExitMelee();
            EnterMeleeWeapon();
            KatanaBriraroAiWeapon katanaBriraroAiWeapon = (KatanaBriraroAiWeapon)wpn;
            // The katana's left-hand grip is reassigned after the reset above, so the LateUpdate
            // left-hand IK follows it.
            leftHandMarker = katanaBriraroAiWeapon.LeftHandGrip;
            animator.SetFloat("OneHandedWeapon", katanaBriraroAiWeapon.IsOneHanded ? 1 : 0);
            meleeWeaponIK.gameObject.SetActive(true);
            // Lerps the katana from its current local pose into place over weaponRotationTime.
            StartWeaponRotationAnim();

            // This is 0 for MeleeWeaponBriraroAiWeapon and 1 for any other weapon reaching this
            // branch.
            animator.SetFloat("MeleeWeaponType", wpn is MeleeWeaponBriraroAiWeapon ? 0 : 1);
            SetNextMeleeWeaponAnimation();
        }
        else
        {
            meleeWeaponIK.gameObject.SetActive(false);
            leftHandMarker = null;
            // Guns supply their own left-hand target through a child named "LeftHandHandle".
            leftHandMarker = weapon.transform.FindChildRecursive("LeftHandHandle");
            WeaponType weaponType = WeaponSocket.CheckWeaponType(wpn);
            // The Weapon blend value is 0 for pistols and Uzis, 1 for machine guns and 2 for
            // shotguns. Any other type leaves both the value and the layer flag unchanged.
            switch (weaponType)
            {
                case WeaponType.Pistol:
                    animator.SetFloat("Weapon", 0f);
                    useGunfighPistolLayer = true;
                    break;
                case WeaponType.Uzi:
                    animator.SetFloat("Weapon", 0f);
                    useGunfighPistolLayer = true;
                    break;
                case WeaponType.Machinegun:
                    animator.SetFloat("Weapon", 1.0f);
                    useGunfighPistolLayer = false;
                    break;
                case WeaponType.Shotgun:
                    animator.SetFloat("Weapon", 2.0f);
                    useGunfighPistolLayer = false;
                    break;
            }

            ExitMelee();
            ExitMeleeWeapon();

            // The weapon is attached through the matching socket before that socket becomes
            // current, so LateUpdate drives its IK from the next frame on.
            var weaponSocket = GetWeaponSocket(weaponType);
            weaponSocket.AttachWeapon(wpn, leftHandMarker);
            currentWeaponSocket = weaponSocket;
            StartWeaponRotationAnim();
        }
    }

    /// <summary>
    /// Returns the first socket in list order whose type matches, or null when none does.
    /// </summary>
    public WeaponSocket GetWeaponSocket(WeaponType weaponType)
    {
        WeaponSocket result = null;
        for (int i = 0; i < WeaponSockets.Count; i++)
        {
            WeaponSocket weaponSocket = WeaponSockets[i];
            if (weaponSocket.WeaponType == weaponType)
            {
                result = weaponSocket;
                break;
            }
        }
        return result;
    }

    private void onKill()
    {
        Kill();
    }

    /// <summary>
    /// Also clears the controller's punch flag, since stopping the shot ends any punch animation.
    /// </summary>
    public void StopShooting()
    {
        animator.SetTrigger("StopShooting");
        mind.IsInPunchAnim = false;
    }

    private void onStun()
    {
        animator.SetTrigger("Stun");
        // Being stunned releases any grab: the hand IK fades out and the look target is restored.
        onGrabEnd(null);
        // Update eases the effect layer toward this value, and the aim blend restarts from zero.
        effectLayerWeightTarget = 1;
        aimingBlend = 0;
    }

    private void onStunEnd()
    {
        effectLayerWeightTarget = 0;
    }

    private void onGrab(Transform target)
    {
        // Repeating the same target is ignored, so the grab fade is not restarted.
        if (RightHandGrab == target)
            return;
        RightHandGrab = target;
        mind._lookAtTarget = target;
        StartGrabbing();
    }

    private void onGrabEnd(Transform target)
    {
        // Snapshots the last grab pose, so the hand IK fades out toward where the target was. The
        // argument is not used.
        if (RightHandGrabOld != null && RightHandGrab != null)
        {
            RightHandGrabOld.position = RightHandGrab.position;
            RightHandGrabOld.rotation = RightHandGrab.rotation;
        }
        StopGrabbing();
        RightHandGrab = null;
    }

    // Debug
    public void ForceAimTarget(Vector3 target)
    {
        currentAimTarget = target;
        oldAimTarget = target;
        desiredAimTarget = target;
        updateDirectionTimer = updateDirectionFrequency * 5;
    }

    protected Vector2[] directionBuffer = new Vector2[3];
    protected int directionBufferIndex;
    protected int directionBufferLength;

    /// <summary>
    /// Delays directions by three calls and smooths single-sample spikes. The first three calls
    /// return zero. After that, when the middle sample's angle from up is a local peak or dip, e.g.
    /// 10°, 40°, 12°, it is replaced by the mean of its neighbours. The oldest sample is returned
    /// and the new one is appended.
    /// </summary>
    public Vector2 GetCachedDirection(Vector2 direction)
    {
        Vector2 result = Vector2.zero;
        if (directionBufferLength != 3)
        {
            directionBuffer[directionBufferLength++] = direction;
        }
        else
        {
            float angle0 = Vector2.Angle(Vector2.up, directionBuffer[0].normalized);
            float angle1 = Vector2.Angle(Vector2.up, directionBuffer[1].normalized);
            float angle2 = Vector2.Angle(Vector2.up, directionBuffer[2].normalized);

            if ((angle0 < angle1 && angle2 < angle1) || (angle0 > angle1 && angle2 > angle1))
            {
                directionBuffer[1] = (directionBuffer[0] + directionBuffer[2]) / 2;
            }


            result = directionBuffer[0];
            directionBuffer[0] = directionBuffer[1];
            directionBuffer[1] = directionBuffer[2];
            directionBuffer[2] = direction;
        }
        return result;
    }

    public float directionInterpolationSpeed = 0.1f;
    public float speedInterpolationSpeed = 0.1f;
    protected Vector2 currentDirection = Vector2.zero;
    protected float currentSpeed = 0f;

    public AnimationCurve DirectionInterpolationCurve = new AnimationCurve();

    // Update movement
    public void UpdateMovement(Vector2 direction, float normalizedSpeed, int movement)
    {
        // Other movement states give an animation speed of 0, so the blend values decay toward
        // zero.
        animator.SetFloat("Speed", normalizedSpeed);
        animator.SetInteger("MovementState", movement);

        float animationSpeed = 0;
        switch (movement)
        {
            case 1: // Walk
                animationSpeed = WalkSpeedToAnimSpeed.Evaluate(normalizedSpeed);
                break;
            case 2: // Run
                animationSpeed = RunSpeedToAnimSpeed.Evaluate(normalizedSpeed);
                break;
        }

        // These are linear rates per second. At the default 0.1, a direction component takes 10 s
        // to go from 0 to 1.
        float directionDiff = directionInterpolationSpeed * Time.deltaTime;
        float speedDiff = speedInterpolationSpeed * Time.deltaTime;
        currentDirection.x = InterpolateToValue(currentDirection.x, directionDiff, direction.x);
        currentDirection.y = InterpolateToValue(currentDirection.y, directionDiff, direction.y);
        currentSpeed = InterpolateToValue(currentSpeed, speedDiff, animationSpeed);

        if (weapon is KatanaBriraroAiWeapon || weapon is MeleeBriraroAiWeapon)
        {
            // Backward animation causes upper body lags
            // Rotating back animation in XZ caused glossy artefacts
            // Using only stafe animation for backward movement
            if (currentDirection.y < 0 && !mind.IsBrick)
                currentDirection.y = 0f;
        }

        // Scaling by the eased speed keeps the blend at zero when the character is not moving,
        // whatever the direction.
        animator.SetFloat("AimMoveDirX", currentDirection.x * currentSpeed);
        animator.SetFloat("AimMoveDirY", currentDirection.y * currentSpeed);

        float directionAngle = Mathf.Atan2(currentDirection.y, currentDirection.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Steps toward the target by at most diff and never overshoots. For example, current 0.95,
    /// target 1 and diff 0.1 give 1.
    /// </summary>
    protected float InterpolateToValue(float currentValue, float diff, float targetValue)
    {
        float animationSpeed = 1f;

        if (currentValue < targetValue)
        {
            currentValue = Mathf.Min(currentValue + diff * animationSpeed, targetValue);
        }
        else if (currentValue > targetValue)
        {
            currentValue = Mathf.Max(currentValue - diff * animationSpeed, targetValue);
        }
        return currentValue;
    }

    public AnimationCurve WalkSpeedToAnimSpeed = new AnimationCurve();
    public AnimationCurve RunSpeedToAnimSpeed = new AnimationCurve();

    public void OnScenePaused()
    {
        // A speed of 0 freezes the animator without disabling it, so state and parameters survive
        // the pause.
        animator.speed = 0;
    }

    public void OnSceneResumed()
    {
        animator.speed = 1;
    }

    private bool toKill = false;

    private bool firstUpdate = true;

    private void Update()
    {
        // The first frame runs even while paused, so the initial pose is set up.
        if ((!firstUpdate) && OmniVRSubScene.Pause)
        {
            return;
        }

        // This is where teardown happens after Kill sets toKill or when the controller is gone:
        // the animator and IK components are removed and this component destroys itself.
        if (toKill || mind == null)
        {
            animator.enabled = false;
            DestroyImmediate(IKGrounder);
            DestroyImmediate(IKSolverX);
            Destroy(this);
            return;
        }

        // Catches a weapon the controller acquired without raising the pickup event. It runs the
        // full pickup path, then snaps the weapon to the socket origin.
        if (mind.weapon != null && weapon == null)
        {
            weapon = mind.weapon;
            OnPickupWeapon(weapon);
            weapon.transform.localRotation = weaponBaseRotation = Quaternion.identity;
            weapon.transform.localPosition = weaponBasePosition = Vector3.zero;
        }

        if (weapon != null)
        {
            animator.SetFloat("WeaponAlertness", weapon.GetWeaponAlertness());
        }



        // Exponential ease at a rate of 12 per second; at 60 fps each frame closes 20% of the
        // remaining gap.
        effectLayerWeightNow += (effectLayerWeightTarget - effectLayerWeightNow) * Time.deltaTime * 12.0f;

        // Applies bodyRotationValue over bodyRotationTime by adding each frame's increment to the
        // controller. Because the increment is prev minus new, BodyRotation changes by minus the
        // value in total: +90 for StartBodyRotationRight.
        if (useBodyRotation)
        {
            bodyRotationElapsedTime += Time.deltaTime;
            float newBodyRotation = 0;
            if (bodyRotationElapsedTime < bodyRotationTime)
            {
                newBodyRotation = (bodyRotationElapsedTime / bodyRotationTime) * bodyRotationValue;
            }
            else
            {
                newBodyRotation = bodyRotationValue;
                useBodyRotation = false;
            }
            mind.BodyRotation += prevBodyRotation - newBodyRotation;
            prevBodyRotation = newBodyRotation;
        }


        if (weapon != null)
        {
            UpdateWeaponRotationAnim();
            // Calculate layer weights
            if (animator.layerCount > 1)
            {
                // Disable melee attack when grabbing
                meleeLayerWeight *= (1.0f - grabIKWeight);

                // Calculate gunfight layer weight
                gunFightLayerWeight = (1 - meleeLayerWeight) * (1 - meleeWeaponLayerWeight);
                gunFightLayerWeight *= mind.weapon.GetWeaponAlertness();

                // Evaluate gunfight curve
                GunfightLayerBlend.Update();
                if (GunfightLayerBlend.State == Utilities.AnimationCurveEx.AnimationState.Updating)
                {
                    gunFightLayerWeight = GunfightLayerBlend.Value;
                }

                // Disable gunfight pose when grabbing
                gunFightLayerWeight *= (1.0f - (grabIKWeight >= 0.5f ? 1 : grabIKWeight * 2.0f));


                // Set mechanim layers
                animator.SetLayerWeight((int)MechanimLayers.Effects, effectLayerWeightNow);

                if (!useGunfighPistolLayer)
                {
                    animator.SetLayerWeight((int)MechanimLayers.Gunfight, gunFightLayerWeight); // my next animation
                    animator.SetLayerWeight((int)MechanimLayers.GunfightPistol, 0);
                }
                else
                {
                    animator.SetLayerWeight((int)MechanimLayers.GunfightPistol, gunFightLayerWeight);
                    animator.SetLayerWeight((int)MechanimLayers.Gunfight, 0);                         // my next animation
                }

                animator.SetLayerWeight((int)MechanimLayers.Shooting, gunFightLayerWeight);
                animator.SetLayerWeight((int)MechanimLayers.Melee, meleeLayerWeight); // my next animation
                animator.SetLayerWeight((int)MechanimLayers.MeleeWeapon, meleeWeaponLayerWeight); // my next animation
            }

            if (weapon.ShootHappened)
            {
                // The flag is consumed here, so each shot is handled once.
                weapon.ShootHappened = false;

                // Only the shotgun, the katana or the melee state fire the Shoot trigger. This is
                // skipped during any grab, so the hand IK is not disturbed.
                if (weapon is ShotGunBriraroAiWeapon || weapon is KatanaBriraroAiWeapon || animator.GetBool("IsMelee"))
                {
                    if (grabIKWeight < 0.01f)
                    {
                        animAimIKWeight = true;
                        animAimIKWeightElapsedTime = 0;

                        animator.SetTrigger("Shoot");
                    }
                }
            }

            // The aim IK ramp applies only to socketed guns outside melee. It ends by pinning the
            // weight at 1.
            if (animAimIKWeight && currentWeaponSocket != null && !animator.GetBool("IsMelee"))
            {
                if (animAimIKWeightElapsedTime >= animAimIKWeightTotalTime)
                {
                    currentWeaponSocket.AimIK.GetIKSolver().SetIKPositionWeight(1);
                    animAimIKWeight = false;
                }
                else
                {
                    currentWeaponSocket.AimIK.GetIKSolver().SetIKPositionWeight(ShootAimIKWeight.Evaluate(animAimIKWeightElapsedTime / animAimIKWeightTotalTime));
                }

                animAimIKWeightElapsedTime += Time.deltaTime;

            }
        }
    }

    public void KillDirectional(Vector3 force)
    {
        // Normalizing to length 1000 gives every directional kill the same push strength. A zero
        // vector stays zero.
        force = force.normalized * 1000;
        Kill();
        // Kill runs first so the limbs are already non-kinematic. The force then acts on the
        // head's first rigidbody for half a second.
        ConstantForce headForce = GetComponent<BodyMeshCutter>().GetBodyPart(BodyMeshCutter.BodyPart.Head).RigidBodies[0].gameObject.AddComponent<ConstantForce>();
        headForce.force = force;
        Destroy(headForce, 0.5f);
    }

    /// <summary>
    /// The IK shutdown and weight resets run on every call. The ragdoll, layer change and
    /// destruction run only on the first call, guarded by toKill.
    /// </summary>
    public void Kill(float killTime = 5.0f)
    {
        if (IKSolverX != null)
        {
            IKSolverX.GetIKSolver().IKPositionWeight = 0;
            IKSolverX.solver.leftHandEffector.positionWeight = 0;
            IKSolverX.solver.leftHandEffector.rotationWeight = 0;
            IKSolverX.solver.rightHandEffector.positionWeight = 0;
            IKSolverX.solver.rightHandEffector.rotationWeight = 0;
            IKSolverX.enabled = false;
            Destroy(IKSolverX);
        }

        if (IKGrounder != null)
        {
            IKGrounder.enabled = false;
            Destroy(IKGrounder);
        }

        if (body != null)
        {
            body.beingKilled = true;
        }
        

        if (meleeWeaponIK != null)
        {
            meleeWeaponIK.GetIKSolver().IKPositionWeight = meleeWeaponLayerWeight = 0;
        }

        if (toKill)
            return;

        List<Rigidbody> limbRigidBodies = body.LimbRigidbodies;
        for (int rigidBodiesIndex = 0; rigidBodiesIndex < limbRigidBodies.Count; rigidBodiesIndex++)
        {
            Rigidbody limbRigidBody = limbRigidBodies[rigidBodiesIndex];
            // Releases the limbs to physics so the body falls as a ragdoll.
            limbRigidBody.isKinematic = false;
        }

        ChangeLayerToDead();

        for (int bodyPartIndex = 0; bodyPartIndex < bodyParts.Count; bodyPartIndex++)
        {
            bodyParts[bodyPartIndex].enabled = true;
        }

        toKill = true;
        // Disabled at once so the animator stops overwriting the ragdoll's bones. Update completes
        // the teardown on its next run.
        animator.enabled = false;

        if (currentWeaponSocket)
        {
            currentWeaponSocket.OnKill();
        }
        if (LookAtIK != null)
        {
            LookAtIK.OnKill();
        }
        // The whole character is destroyed killTime seconds later, 5 by default.
        Destroy(gameObject, killTime);
    }

    private void LateUpdate()
    {
        if (this.transform == null)
            return;

        if ((!OmniVRSubScene.Pause) || firstUpdate)
        {
            // The controller's aiming flag is consumed each frame, so it must be raised every
            // frame to keep the blend rising.
            if (mind.IsAiming)
            {
                aimingBlend = Mathf.Clamp(aimingBlend + aimingBlendSpeed * Time.deltaTime, 0.0f, 1.0f);
                mind.IsAiming = false;
            }
            else
            {
                aimingBlend = Mathf.Clamp(aimingBlend - aimingBlendSpeed * Time.deltaTime, 0.0f, 1.0f);
            }

            aimingBlend *= gunFightLayerWeight;
        }

        if (currentWeaponSocket != null)
        {
            // Socket IK follows the gunfight layer through the curve, so aiming IK fades with the
            // pose.
            currentWeaponSocket.IKWeight = GunfightLayerToAimIK.Evaluate(gunFightLayerWeight);
            if (currentWeaponSocket.LeftHandIK != null && animator.GetBool("IsMelee"))
            {
                currentWeaponSocket.LeftHandIK.GetIKSolver().SetIKPositionWeight(1);
            }
        }



        if (!toKill)
        {
            // Snaps the root to the controller's body pose before the IK stages below use it.
            UpdateBodyRotation();
        }

        if (Poser != null)
        {
            Poser.UpdateBones();
        }

        Vector3 bodyRotation = mind.GetBodyRotation() * Vector3.forward;
        if (mind != null)
        {
            Vector3 aimPosition = mind.animationAimTarget.position - transform.position;
            aimPosition.y = 0.0f;
            aimPosition.Normalize();
            // Signed horizontal angle from the body's facing to the aim target; the cross
            // product's Y component picks the sign.
            aimBodyAngle = Vector3.Angle(bodyRotation.normalized, aimPosition.normalized) * Mathf.Sign(Vector3.Cross(aimPosition.normalized, bodyRotation.normalized).y);
        }


        // Turn flags are one-frame requests: TurnLeft or TurnRight must be called every frame and
        // only take effect while Idle.
        animator.SetBool("TurnLeft", false);
        animator.SetBool("TurnRight", false);
        if (mind.MovementType == MovementType.Idle)
        {
            if (turnRight)
            {
                animator.SetBool("TurnRight", true);
            }
            else if (turnLeft)
            {
                animator.SetBool("TurnLeft", true);
            }
        }
        turnRight = false;
        turnLeft = false;


        // Twists the already animated spine toward the aim target in proportion to the gunfight
        // weight. For example, an angle of 30° at weight 0.5 turns it 15°.
        Spine.RotateAround(Spine.transform.position, Vector3.up, -aimBodyAngle * gunFightLayerWeight);


        if (LookAtIK != null && randomID == 0)
        {
            LookAtIK.UpdateIK();
        }

        // Order matters: the grab weight is updated first, then the full-body IK uses it, then the
        // socket IK runs on the result.
        UpdateGrabbing();
        UpdateFinalIK();

        if (currentWeaponSocket != null)
        {
            currentWeaponSocket.UpdateIK();
        }

        // Fires the pickup callback every frame that the right hand bone is within 0.1 m of the
        // gun being picked up.
        if (grabIKWeight > 0 && mind.gunToPickup != null && OnWeaponPickedEvent != null)
        {
            float dist = Vector3.Distance(IKSolverX.solver.rightHandEffector.bone.position,
                mind.gunToPickup.transform.position);
            if (dist < 0.1f)
            {
                OnWeaponPickedEvent();
            }
        }

        if (weapon is GunBriraroAiWeapon)
        {
            ((GunBriraroAiWeapon)weapon).UpdateDeferredBulletSpawn();
        }

        // The solver is run manually at this point, after the other IK stages, with DoUpdate set
        // only around the call.
        meleeWeaponIK.GetIKSolver().IKPositionWeight = meleeWeaponLayerWeight;
        if (meleeWeaponLayerWeight > 0 || gunFightLayerWeight > 0)
        {
            if (leftHandMarker != null)
            {
                meleeWeaponIK.GetIKSolver().IKPosition = leftHandMarker.position;
                meleeWeaponIK.GetIKSolver().DoUpdate = true;
                meleeWeaponIK.GetIKSolver().Update();
                meleeWeaponIK.GetIKSolver().DoUpdate = false;
            }
        }

        // Cleared after the first full LateUpdate, so the pause checks apply from the next frame.
        firstUpdate = false;
    }

    private bool turnRight;
    private bool turnLeft;

    private bool mimicPlayer;
    private bool mimicPlayerFadout;
    private float mimicFadeOutElapsedTime;
    private Vector3 playerBaseRotation = Vector3.zero;
    private Vector3 playerRotationDiff = Vector3.zero;
    private float mimicFadeOutTime = 0.5f;

    public void TurnLeft()
    {
        turnLeft = true;
    }

    public void TurnRight()
    {
        turnRight = true;
    }

    /// <summary>
    /// Snaps layer weights to their final values for the held weapon, then runs Update twice and
    /// LateUpdate once so the pose settles immediately.
    /// </summary>
    public void SetWeaponPose()
    {
        if (weapon != null)
        {
            if (weapon is GunBriraroAiWeapon)
            {
                if (currentWeaponSocket != null)
                {
                    meleeLayerWeight = 0;
                    grabIKWeight = 0;
                    meleeWeaponLayerWeight = 0;
                    gunFightLayerWeight = 0;
                    GunfightLayerBlend.Stop();
                    currentWeaponSocket.IKWeight = 1;
                }
            }
            else if (weapon is KatanaBriraroAiWeapon)
            {
                meleeLayerWeight = 0;
                grabIKWeight = 0;
                meleeWeaponLayerWeight = 1;
                GunfightLayerBlend.Stop();
                gunFightLayerWeight = 0;
                updateDirectionTimer = 0;
            }
            else
            {
                meleeLayerWeight = 1;
                grabIKWeight = 0;
                meleeWeaponLayerWeight = 0;
                GunfightLayerBlend.Stop();
                gunFightLayerWeight = 0;
                updateDirectionTimer = 0;
            }

            updateDirectionTimer = 0;
            Update();
            updateDirectionTimer = 0;
            Update();
            LateUpdate();
        }
    }

    private void UpdateBodyRotation()
    {
        if (mind != null)
        {
            transform.position = mind.GetBodyPosition();
            transform.rotation = mind.GetBodyRotation();
        }
    }

    private void ChangeLayerToDead()
    {
        // Only child objects on the Enemies layer are moved to DeadEnemies; children on other
        // layers keep theirs, while the root is always moved.
        int aliveLayer = LayerMask.NameToLayer("Enemies");
        int deadLayer = LayerMask.NameToLayer("DeadEnemies");  
        gameObject.layer = deadLayer;
        for (int transfIndex = 0; transfIndex < transform.GetComponentsInChildren<Transform>().Length; transfIndex++)
        {
            Transform childrenTransform = transform.GetComponentsInChildren<Transform>()[transfIndex];
            if (childrenTransform.gameObject.layer == aliveLayer)
                childrenTransform.gameObject.layer = deadLayer;
        }

        body.SetMaterialToDead();
    }

    private void UpdateFinalIK()
    {
        // While a target exists, RightHandGrabOld mirrors it; once it is cleared, it keeps the
        // last pose for the fade-out.
        if (RightHandGrab != null)
        {
            RightHandGrabOld.position = RightHandGrab.position;
            RightHandGrabOld.rotation = RightHandGrab.rotation;
        }
        if (grabIKWeight > 0)
        {
            // Clearing the effector target makes the solver use the explicit position below, which
            // survives the loss of the grab target.
            IKSolverX.solver.rightHandEffector.target = null;
            IKSolverX.solver.rightHandEffector.position = RightHandGrabOld.position;
            IKSolverX.solver.rightHandEffector.positionWeight = grabIKWeight;
            IKSolverX.solver.rightArmMapping.maintainRotationWeight = 1.0f;
            IKSolverX.solver.DoUpdate = true;
            IKSolverX.solver.Update();
        }
        // Left false after the manual solve, so the solver only runs from this call while a grab
        // weight is active.
        IKSolverX.solver.DoUpdate = false;
    }

    public void StartGrabbing()
    {
        // The fade starts from the current weight, so a grab that interrupts a fade-out does not
        // jump.
        grabIKWeightOld = grabIKWeight;
        grabIKWeightDesired = 1;
        grabTimeElapsed = 0;
    }

    private void StartWeaponRotationAnim()
    {
        // Fist-type melee weapons skip the lerp because their pickup already places them at the
        // socket origin.
        if (!(weapon is MeleeBriraroAiWeapon))
        {
            weaponRotationAnim = true;
            weaponRotationElapsedTime = 0;
            weaponBaseRotation = weapon.transform.localRotation;
            weaponBasePosition = weapon.transform.localPosition;
        }
    }

    private void UpdateWeaponRotationAnim()
    {
        if (weaponRotationAnim)
        {
            weaponRotationElapsedTime += Time.deltaTime;
            if (weaponRotationElapsedTime < weaponRotationTime)
            {
                // Linear in time. With weaponRotationTime 1, at 0.5 s the weapon is halfway from
                // its start pose to the origin; at the end it snaps exactly.
                weapon.transform.localRotation = Quaternion.Lerp(weaponBaseRotation, Quaternion.identity, weaponRotationElapsedTime / weaponRotationTime);
                weapon.transform.localPosition = Vector3.Lerp(weaponBasePosition, Vector3.zero, weaponRotationElapsedTime / weaponRotationTime);
            }
            else
            {
                weapon.transform.localRotation = Quaternion.identity;
                weapon.transform.localPosition = Vector3.zero;
                weaponRotationAnim = false;
            }
        }
    }

    public void StopGrabbing()
    {
        grabIKWeightOld = grabIKWeight;
        grabIKWeightDesired = 0;
        grabTimeElapsed = 0;

        onGrabbingStopped();
    }

    public void UpdateGrabbing()
    {
        // Lerp clamps t, so the weight holds at its target after grabLength. For example, from 0
        // toward 1 at 0.1 s of 0.2 it is 0.5. Time does not advance while paused.
        grabIKWeight = Mathf.Lerp(grabIKWeightOld, grabIKWeightDesired, grabTimeElapsed / grabLength);
        if (!OmniVRSubScene.Pause)
        {
            grabTimeElapsed += Time.deltaTime;
        }

        // For a MeleeBriraroAiWeapon, the fist layer comes back as the grab fades out.
        if (grabIKWeightOld != 0 && grabIKWeightDesired == 0 && weapon is MeleeBriraroAiWeapon)
        {
            meleeLayerWeight = 1.0f - grabIKWeight;
        }
    }

    private Tweener meleeTweener;
    private Tweener meleeWeaponTweener;

    /// <summary>
    /// Killing the running tween without completing it lets the new 0.1 s linear tween start from
    /// the current weight, so reversing mid-fade does not jump.
    /// </summary>
    public void EnterMelee()
    {
        animator.SetBool("IsMelee", true);

        if (meleeTweener != null)
        {
            meleeTweener.Kill(false);
        }
        meleeTweener = DOTween.To(() => meleeLayerWeight, x => meleeLayerWeight = x,
            1, 0.1f).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal);
    }

    public void ExitMelee()
    {
        animator.SetBool("IsMelee", false);

        if (meleeTweener != null)
        {
            meleeTweener.Kill(false);
        }
        meleeTweener = DOTween.To(() => meleeLayerWeight, x => meleeLayerWeight = x,
            0, 0.1f).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal);
    }

    /// <summary>
    /// Same handling as EnterMelee, but for the melee-weapon layer; the IsMelee flag is not
    /// touched.
    /// </summary>
    public void EnterMeleeWeapon()
    {
        if (meleeWeaponTweener != null)
        {
            meleeWeaponTweener.Kill(false);
        }
        meleeWeaponTweener = DOTween.To(() => meleeWeaponLayerWeight, x => meleeWeaponLayerWeight = x,
            1, 0.1f).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal);
    }

    public void ExitMeleeWeapon()
    {
        if (meleeWeaponTweener != null)
        {
            meleeWeaponTweener.Kill(false);
        }
        meleeWeaponTweener = DOTween.To(() => meleeWeaponLayerWeight, x => meleeWeaponLayerWeight = x,
            0, 0.1f).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal);
    }

    // ---------- Melee Weapon ANIMATION EVENTS -----------

    public bool MeleeWeaponDamage { get; private set; }

    /// <summary>
    /// Called by animation events to open and close the damage window. Start resets this flag.
    /// </summary>
    public void MeleeWeaponDamageStart()
    {
        MeleeWeaponDamage = true;
    }

    public void MeleeWeaponDamageEnd()
    {
        MeleeWeaponDamage = false;
    }

    // ---------- Melee ANIMATION EVENTS -----------

    public bool MeleeDamage { get; private set; }

    public void MeleeDamageStart()
    {
        MeleeDamage = true;
    }

    public void MeleeDamageEnd()
    {
        MeleeDamage = false;
    }

    /// <summary>
    /// Invoked from LateUpdate when the hand reaches the gun; cleared in OnDestroy.
    /// </summary>
    public BriraroAiController.AnimationEventDelegate OnWeaponPickedEvent;

    //---------- LookAt ------------------------
    private void onGrabbingStopped()
    {
        // Restores the default look target that onGrab replaced.
        mind._lookAtTarget = LookAt;
    }

    // ---------- BODY ROTATION ANIMATION EVENTS -----------
    protected bool useBodyRotation;
    protected float bodyRotationElapsedTime = 0;
    protected float bodyRotationTime = 0.5f;
    protected float bodyRotationValue = 0;

    public void StartBodyRotationRight()
    {
        // The negative value becomes a +90 change in BodyRotation through the sign used in Update.
        bodyRotationValue = -90.0f;
        StartBodyRotation();
    }

    public void StartBodyRotationLeft()
    {
        bodyRotationValue = 90.0f;
        StartBodyRotation();
    }

    /// <summary>
    /// Resets the accumulated increment. Calling this mid-rotation restarts the rotation without
    /// undoing the part already applied.
    /// </summary>
    public void StartBodyRotation()
    {
        useBodyRotation = true;
        prevBodyRotation = 0;
        bodyRotationElapsedTime = 0;
    }

    public void StopBodyRotation()
    {
        useBodyRotation = false;
    }


    /// <summary>
    /// Counter-clockwise 2D rotation, computed in double precision. For example, (1,0) rotated by
    /// 90 degrees gives about (0,1).
    /// </summary>
    public static Vector2 RotateBy(Vector2 v, float a, bool bUseRadians = false)
    {
        if (!bUseRadians)
            a *= Mathf.Deg2Rad;

        double ca = System.Math.Cos(a), sa = System.Math.Sin(a);
        double rx = v.x * ca - v.y * sa;
        return new Vector2((float)rx, (float)(v.x * sa + v.y * ca));
    }


    public void Reset()
    {
        // Unity also calls Reset in the editor, so the body runs only in play mode. There it
        // clears the movement blend and disables the socket's IK.
        if (Application.isPlaying)
        {
            LookAtIK.ForceInstantLook();
            if (currentWeaponSocket != null)
            {
                currentWeaponSocket.IKWeight = 0;
                currentWeaponSocket.enabled = false;
            }
            currentDirection = Vector2.up;
            currentSpeed = 0;
            animator.SetFloat("AimMoveDirX", 0);
            animator.SetFloat("AimMoveDirY", 0);
            animator.SetInteger("MovementState", (int)MovementType.Idle);
        }
    }

    public Transform GetMuzzleTransform()
    {
        // Returns null when no gun is held.
        GunBriraroAiWeapon gun = weapon as GunBriraroAiWeapon;
        if (gun != null)
        {
            return gun.bulletSpawnPoint;
        }

        return null;
    }
}
