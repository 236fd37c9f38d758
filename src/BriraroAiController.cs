using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// An enemy's mind. Once it notices the player (in sight range, or alerted by a noise) it turns
/// and walks towards them and attacks with its weapon whenever they are within the weapon's
/// reach. An unarmed enemy goes for the nearest weapon lying around, or takes its fists. It can be
/// stunned for a while, which makes it drop its weapon, and killed. The body, the animator and the
/// effects follow it through the events below.
/// </summary>
public class BriraroAiController : BriraroAiControllerBase
{
    public delegate void AnimationEventDelegate();

    public event Action<BriraroAiWeapon> OnPickupWeapon;
    public event Action OnKill;
    public event Action OnStun;
    public event Action OnStunEnd;
    public event Action<Transform> OnGrab;
    public event Action<Transform> OnGrabEnd;
    public event Action<Pickup> OnDropWeapon;

    [Header("Parts")]
    public Transform Body;
    public BriraroAiBody enemyBody;
    public NavMeshAgent _agent;
    public BriraroAiAnimator _animator;
    public Transform _lookAtTarget;
    public Transform aimTarget;
    public Transform animationAimTarget;

    [Header("Weapons")]
    public BriraroAiWeapon weapon;
    public GameObject MeleeWeaponPrefab;
    public GameObject PistolWeaponPrefab;
    public bool canPickupWeapons = true;
    public float pickupReach = 1f;
    [HideInInspector]
    public GunPickup gunToPickup;

    [Header("Behaviour")]
    public bool civilian;
    public float sightRange = 15f;
    /// <summary>
    /// A gun fires only while the body faces the player within this angle and the aim has reached them.
    /// </summary>
    public float aimTolerance = 10f;
    public float BodyRotation;
    public float BodyRotationSpeed = 180f;
    public float LookSpeed = 5f;
    public float stunDuration = 2f;
    public int stunHitpoints = 1;

    [Header("State")]
    public bool IsAiming;
    public bool IsBrick;
    public bool IsInPunchAnim;
    public bool DeathInevitable;

    private bool alerted;
    private float alertTime = float.PositiveInfinity;
    private float stunEndTime = float.NegativeInfinity;
    private bool stunned;
    private Pickup lastDroppedWeapon;
    private Vector3 bodyFocus;
    private bool hasBodyFocus;
    private GameObject injectedSubTree;
    private bool scripted;

    public bool IsDead { get; private set; }

    public MovementType MovementType { get; private set; }

    private void Awake()
    {
        if (enemyBody == null)
        {
            enemyBody = GetComponentInChildren<BriraroAiBody>();
        }
        if (Body == null && enemyBody != null)
        {
            Body = enemyBody.transform;
        }
        if (_agent == null)
        {
            _agent = GetComponent<NavMeshAgent>();
        }
        if (_animator == null)
        {
            _animator = GetComponentInChildren<BriraroAiAnimator>();
        }
        if (aimTarget == null)
        {
            aimTarget = CreateMarker("AimTarget");
        }
        if (animationAimTarget == null)
        {
            animationAimTarget = CreateMarker("AnimationAimTarget");
        }
        BodyRotation = transform.rotation.eulerAngles.y;
    }

    private Transform CreateMarker(string markerName)
    {
        Transform marker = new GameObject(markerName).transform;
        marker.SetParent(transform, false);
        marker.localPosition = new Vector3(0f, 1.5f, 2f);
        return marker;
    }

    private void OnEnable()
    {
        if (!IsDead && BriraroAiManager.CURRENT != null)
        {
            BriraroAiManager.CURRENT.Register(this);
        }
    }

    private void OnDisable()
    {
        if (BriraroAiManager.CURRENT != null)
        {
            BriraroAiManager.CURRENT.Unregister(this);
        }
    }

    private void Start()
    {
        if (BriraroAiManager.CURRENT != null && !IsDead)
        {
            BriraroAiManager.CURRENT.Register(this);
        }
    }

    private void Update()
    {
        if (IsDead)
        {
            return;
        }
        Think();
        UpdateMovementAnimation();
    }

    private void Think()
    {
        if (scripted)
        {
            StopMoving();
            IsAiming = false;
            return;
        }
        if (stunned)
        {
            StopMoving();
            if (Time.time >= stunEndTime)
            {
                stunned = false;
                if (OnStunEnd != null)
                {
                    OnStunEnd();
                }
            }
            return;
        }

        Vector3 playerPosition;
        if (!TryGetPlayerPosition(out playerPosition))
        {
            StopMoving();
            return;
        }
        float playerDistance = FlatDistance(transform.position, playerPosition);
        if (!alerted && (playerDistance <= sightRange || Time.time >= alertTime))
        {
            alerted = true;
        }
        if (!alerted)
        {
            StopMoving();
            return;
        }

        UpdateAim(playerPosition);

        if (weapon == null)
        {
            UpdateUnarmed();
            return;
        }

        TurnBodyTowards(playerPosition);
        if (playerDistance > weapon.attackRange)
        {
            MoveTowards(playerPosition);
        }
        else
        {
            StopMoving();
            IsAiming = true;
            weapon.ForceMaxWeaponAlertness();
            if (!DeathInevitable && weapon.IsAttackReady() && IsAimedAt(playerPosition))
            {
                weapon.Attack(aimTarget.position);
            }
        }
    }

    private void UpdateUnarmed()
    {
        if (canPickupWeapons)
        {
            if (gunToPickup == null || gunToPickup.IsPickedUp || !gunToPickup.gameObject.activeInHierarchy)
            {
                gunToPickup = FindNearestWeaponPickup();
            }
            if (gunToPickup != null)
            {
                Vector3 pickupPosition = gunToPickup.transform.position;
                TurnBodyTowards(pickupPosition);
                if (FlatDistance(transform.position, pickupPosition) > pickupReach)
                {
                    MoveTowards(pickupPosition);
                }
                else
                {
                    GunPickup taken = gunToPickup;
                    if (OnGrab != null)
                    {
                        OnGrab(taken.transform);
                    }
                    PickupWeapon(taken.enemyGunPrefab, taken);
                    if (OnGrabEnd != null)
                    {
                        OnGrabEnd(taken.transform);
                    }
                    gunToPickup = null;
                    taken.gameObject.SetActive(false);
                    Destroy(taken.gameObject);
                }
                return;
            }
        }
        if (MeleeWeaponPrefab != null)
        {
            PickupWeapon(MeleeWeaponPrefab, null, true);
        }
        else
        {
            StopMoving();
        }
    }

    /// <summary>
    /// True when the body faces the point within aimTolerance and the aim has caught up with it.
    /// </summary>
    private bool IsAimedAt(Vector3 point)
    {
        Vector3 toPoint = point - transform.position;
        toPoint.y = 0f;
        Vector3 forward = GetBodyRotation() * Vector3.forward;
        return Vector3.Angle(forward, toPoint) <= aimTolerance && Vector3.Distance(aimTarget.position, point) <= 0.5f;
    }

    private GunPickup FindNearestWeaponPickup()
    {
        GunPickup nearest = null;
        float nearestDistance = float.PositiveInfinity;
        List<Pickup> pickups = Pickup.CurrentlyActivePickups;
        for (int i = 0; i < pickups.Count; i++)
        {
            GunPickup candidate = pickups[i] as GunPickup;
            if (candidate == null || candidate.IsPickedUp || candidate.unpickableByEnemy || candidate.enemyGunPrefab == null || !candidate.gameObject.activeInHierarchy)
            {
                continue;
            }
            float distance = Vector3.Distance(transform.position, candidate.transform.position);
            if (distance < nearestDistance && distance <= sightRange)
            {
                nearest = candidate;
                nearestDistance = distance;
            }
        }
        return nearest;
    }

    private bool TryGetPlayerPosition(out Vector3 position)
    {
        if (CameraManager.Instance != null && CameraManager.Instance.CurrentCamera != null)
        {
            position = CameraManager.Instance.CurrentCameraTransform.position;
            return true;
        }
        if (MonoBehaviourSingleton<PlayerActionsBase>.Instance != null)
        {
            position = MonoBehaviourSingleton<PlayerActionsBase>.Instance.transform.position;
            return true;
        }
        Camera mainCamera = Camera.main;
        if (mainCamera != null)
        {
            position = mainCamera.transform.position;
            return true;
        }
        position = Vector3.zero;
        return false;
    }

    private static float FlatDistance(Vector3 a, Vector3 b)
    {
        a.y = 0f;
        b.y = 0f;
        return Vector3.Distance(a, b);
    }

    private void UpdateAim(Vector3 playerPosition)
    {
        float blend = LookSpeed <= 0f ? 0f : Mathf.Clamp01(LookSpeed * Time.deltaTime);
        aimTarget.position = Vector3.Lerp(aimTarget.position, playerPosition, blend);
        animationAimTarget.position = Vector3.Lerp(animationAimTarget.position, aimTarget.position, blend);
        if (_animator != null && _lookAtTarget != null && _lookAtTarget == _animator.LookAt)
        {
            _lookAtTarget.position = aimTarget.position;
        }
    }

    /// <summary>
    /// Hands the walk to the animator: the direction of travel relative to the body, the speed as a share of the
    /// agent's full speed, and the movement type.
    /// </summary>
    private void UpdateMovementAnimation()
    {
        if (_animator == null || _agent == null || _agent.speed <= 0f)
        {
            return;
        }
        Vector3 local = Quaternion.Inverse(GetBodyRotation()) * _agent.velocity;
        Vector2 direction = new Vector2(local.x, local.z);
        _animator.UpdateMovement(direction.normalized, direction.magnitude / _agent.speed, (int)MovementType);
    }

    private void TurnBodyTowards(Vector3 point)
    {
        bodyFocus = point;
        hasBodyFocus = true;
        float wantedRotation = YawTowards(point);
        float difference = Mathf.Repeat(wantedRotation - BodyRotation + 180f, 360f) - 180f;
        float step = BodyRotationSpeed * Time.deltaTime;
        BodyRotation += Mathf.Clamp(difference, -step, step);
        transform.rotation = GetBodyRotation();
    }

    private float YawTowards(Vector3 point)
    {
        Vector3 direction = point - transform.position;
        if (direction.x == 0f && direction.z == 0f)
        {
            return BodyRotation;
        }
        return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
    }

    private void MoveTowards(Vector3 point)
    {
        if (IsBrick || _agent == null || !_agent.enabled)
        {
            StopMoving();
            return;
        }
        _agent.SetDestination(point);
        MovementType = _agent.remainingDistance > _agent.stoppingDistance ? MovementType.Walk : MovementType.Idle;
    }

    private void StopMoving()
    {
        if (_agent != null && _agent.enabled)
        {
            _agent.ResetPath();
        }
        MovementType = MovementType.Idle;
    }

    public Vector3 GetBodyPosition()
    {
        return transform.position;
    }

    /// <summary>
    /// A scripted behaviour (the sub tree object, placed under the enemy and named after its slot) takes the place of
    /// the enemy's own choices from the next reevaluation: the enemy no longer walks, aims or attacks by itself.
    /// </summary>
    public void InjectSubTree(string slot, GameObject subTree)
    {
        injectedSubTree = Instantiate(subTree, transform);
        injectedSubTree.name = slot;
        injectedSubTree.SetActive(true);
    }

    public void ReevaluateBehaviourTreeNextFrame()
    {
        scripted = injectedSubTree != null;
    }

    public Quaternion GetBodyRotation()
    {
        return Quaternion.Euler(0f, BodyRotation, 0f);
    }

    public bool IsCivilian()
    {
        return civilian;
    }

    public bool IsStunned()
    {
        return stunned;
    }

    /// <summary>
    /// Takes one stun hitpoint and returns what is left; below zero the next hit should kill.
    /// </summary>
    public int ReduceAndGetStunHitpointCount()
    {
        stunHitpoints--;
        return stunHitpoints;
    }

    /// <summary>
    /// Hears a noise at the position: the enemy becomes alerted after the delay.
    /// </summary>
    public void Alert(Vector3 position, float delay)
    {
        alertTime = Mathf.Min(alertTime, Time.time + delay);
    }

    public void PickupWeapon(GameObject weaponPrefab, Pickup pickup, bool instant = false)
    {
        if (weaponPrefab == null || IsDead)
        {
            return;
        }
        if (weapon != null)
        {
            Destroy(weapon.gameObject);
            weapon = null;
        }
        Transform holder = Body != null ? Body : transform;
        GameObject weaponObject = Instantiate(weaponPrefab, holder);
        weaponObject.transform.localPosition = Vector3.zero;
        weaponObject.transform.localRotation = Quaternion.identity;
        weapon = weaponObject.GetComponent<BriraroAiWeapon>();
        GunPickup gunPickup = pickup as GunPickup;
        if (gunPickup != null)
        {
            gunPickup.OnEnemyPickup();
        }
        if (weapon != null && instant)
        {
            weapon.SetAttackReady();
        }
        if (OnPickupWeapon != null)
        {
            OnPickupWeapon(weapon);
        }
    }

    /// <summary>
    /// Lets go of the held weapon: what it leaves in the world (its pickup) is put where it was,
    /// and with force it is tossed forward and up.
    /// </summary>
    public void DropWeapon(bool spawnPickup, bool withForce)
    {
        if (weapon == null)
        {
            return;
        }
        BriraroAiWeapon dropped = weapon;
        weapon = null;
        Pickup droppedPickup = null;
        if (spawnPickup && dropped.pickupPrefab != null)
        {
            droppedPickup = Instantiate(dropped.pickupPrefab, dropped.transform.position, dropped.transform.rotation);
            droppedPickup.gameObject.SetActive(true);
            GunPickup gunPickup = droppedPickup as GunPickup;
            if (gunPickup != null)
            {
                gunPickup.DetachFromEnemy();
            }
            else
            {
                droppedPickup.transform.SetParent(Folders.Pickups, true);
            }
            Rigidbody pickupBody = droppedPickup.GetComponent<Rigidbody>();
            if (pickupBody != null && withForce)
            {
                pickupBody.isKinematic = false;
                pickupBody.velocity = transform.forward * 1.5f + Vector3.up * 2f;
            }
            lastDroppedWeapon = droppedPickup;
        }
        dropped.gameObject.SetActive(false);
        Destroy(dropped.gameObject);
        if (OnDropWeapon != null)
        {
            OnDropWeapon(droppedPickup);
        }
    }

    public void RemoveWeapon(bool withForce)
    {
        DropWeapon(true, withForce);
    }

    public Pickup GetLastDroppedWeapon()
    {
        return lastDroppedWeapon;
    }

    /// <summary>
    /// Lets go at once of a weapon the enemy is reaching for.
    /// </summary>
    public void InstantDetachPickups()
    {
        if (gunToPickup != null)
        {
            if (OnGrabEnd != null)
            {
                OnGrabEnd(gunToPickup.transform);
            }
            gunToPickup = null;
        }
    }

    public void InstantAimAtTarget(GameObject target)
    {
        if (target == null)
        {
            return;
        }
        aimTarget.position = target.transform.position;
        animationAimTarget.position = target.transform.position;
        BodyRotation = YawTowards(target.transform.position);
        transform.rotation = GetBodyRotation();
    }

    public void Stun(Vector3 direction = default(Vector3))
    {
        if (IsDead)
        {
            return;
        }
        stunned = true;
        stunEndTime = Time.time + stunDuration;
        alerted = true;
        DropWeapon(true, true);
        if (OnStun != null)
        {
            OnStun();
        }
    }

    public void Kill()
    {
        if (IsDead)
        {
            return;
        }
        IsDead = true;
        stunned = false;
        StopMoving();
        DropWeapon(true, true);
        InstantDetachPickups();
        if (OnKill != null)
        {
            OnKill();
        }
        if (enemyBody != null)
        {
            enemyBody.Kill();
        }
        if (BriraroAiManager.CURRENT != null)
        {
            BriraroAiManager.CURRENT.OnEnemyKilled(this);
        }
    }

    public void DisableBrickMode()
    {
        IsBrick = false;
    }

    public void SetBodyFocusToForward()
    {
        bodyFocus = transform.position + transform.forward;
        hasBodyFocus = true;
        BodyRotation = transform.rotation.eulerAngles.y;
    }

    public void RefreshAimTarget()
    {
        Vector3 playerPosition;
        if (TryGetPlayerPosition(out playerPosition))
        {
            aimTarget.position = playerPosition;
        }
    }

    public void ForceMaxWeaponAlertness()
    {
        alerted = true;
        if (weapon != null)
        {
            weapon.ForceMaxWeaponAlertness();
        }
    }

    public void StartLookingAt(Transform target)
    {
        _lookAtTarget = target;
    }

    public void StopLooking()
    {
        _lookAtTarget = null;
    }

    /// <summary>
    /// Turns the body at once to face the player, or the last point it was facing when there is
    /// no player.
    /// </summary>
    public void UpdateBodyFocus()
    {
        Vector3 playerPosition;
        if (TryGetPlayerPosition(out playerPosition))
        {
            bodyFocus = playerPosition;
            hasBodyFocus = true;
        }
        if (hasBodyFocus)
        {
            BodyRotation = YawTowards(bodyFocus);
            transform.rotation = GetBodyRotation();
        }
    }

    /// <summary>
    /// Puts a standing (brick) enemy's feet back on the ground below it.
    /// </summary>
    public void UpdateBrickGrounding()
    {
        int environmentLayer = LayerMask.NameToLayer("Environment");
        if (environmentLayer < 0)
        {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 10f, 1 << environmentLayer))
        {
            Vector3 position = transform.position;
            position.y = hit.point.y;
            transform.position = position;
        }
    }
}
