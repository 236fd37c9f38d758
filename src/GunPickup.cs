using UnityEngine;

/// <summary>
/// A weapon lying in the world. The weapon itself (a Gun or a MeleeWeapon) sits on the pickup and
/// is held with it; in the desktop game picking it up instead gives the player's hand a weapon made
/// from gunPrefab, and an enemy picking it up wields enemyGunPrefab. A pickup thrown by the player
/// stuns the first enemy it hits, and it can be shattered into its shattered instance.
/// </summary>
public class GunPickup : Pickup
{
    private const float PickupAnimationTime = 0.3f;

    private const float ShatterSpeed = 3f;

    [Header("Gun pickup")]
    public GameObject gunPrefab;

    public Transform AttachmentPoint;

    public bool aerodynamic;

    public GameObject shatteredInstance;

    /// <summary>
    /// While set, the shattered instance is hidden whenever the pickup is enabled; a pickup whose
    /// visible model is its shattered instance (a damaged melee weapon) clears it.
    /// </summary>
    [HideInInspector]
    public bool deactivateShatteredInstance = true;

    public GameObject ShatterSoundPrefab;

    public AudioClip SFXPickup;

    public AudioClip SFXPickupUnscaled;

    public AudioClip SFXThrow;

    [Header("Enemies")]
    public GameObject enemyGunPrefab;

    public bool isKiller;

    public bool shattersOnEnemyHit;

    public bool unpickableByEnemy;

    public bool used;

    public bool GrabbedFromAliveEnemy;

    public int OwnerID;

    [HideInInspector]
    public Vector3 oldVelocity;

    /// <summary>
    /// Set on a weapon handed back to the world; its next pickup skips the pickup animation.
    /// </summary>
    [HideInInspector]
    public bool SkipOnWeaponPickupAnimationComplete;

    /// <summary>
    /// The body a pickup without a Rigidbody is given when it is picked up.
    /// </summary>
    public class RigidBodyDefinition
    {
        public float Mass = 1f;
        public float Drag;
        public float AngularDrag = 0.05f;
        public bool IsKinematic;
        public bool UseGravity = true;
    }

    public RigidBodyDefinition rigidBodyDefinition = new RigidBodyDefinition();

    private bool justThrownByPlayer;

    private bool shattered;

    private float pickupAnimationEndTime = -1f;

    private Rigidbody body;

    private Gun gun;

    private MeleeWeapon melee;

    public Gun Gun
    {
        get
        {
            if (gun == null)
            {
                gun = GetComponentInChildren<Gun>(true);
            }
            return gun;
        }
    }

    public MeleeWeapon Melee
    {
        get
        {
            if (melee == null)
            {
                melee = GetComponentInChildren<MeleeWeapon>(true);
            }
            return melee;
        }
    }

    public bool IsInPickupAnimation
    {
        get { return Time.unscaledTime < pickupAnimationEndTime; }
    }

    public bool stunsOnEnemyCollision
    {
        get { return justThrownByPlayer; }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (deactivateShatteredInstance && shatteredInstance != null)
        {
            shatteredInstance.SetActive(false);
        }
    }

    public virtual void Start()
    {
        body = GetComponent<Rigidbody>();
        oldVelocity = body != null ? body.velocity : Vector3.zero;
    }

    private void FixedUpdate()
    {
        if (body != null)
        {
            oldVelocity = body.velocity;
        }
    }

    /// <summary>
    /// Called with this pickup when a hand lets go of it.
    /// </summary>
    public System.Action<Pickup> onDrop;

    private void OnDropMessage(Vector3 velocity)
    {
        if (onDrop != null)
        {
            onDrop(this);
        }
    }

    public virtual bool Pickup()
    {
        if (IsPickedUp || used)
        {
            return false;
        }

        IsPickedUp = true;
        OwnerID = 0;
        justThrownByPlayer = false;
        pickupAnimationEndTime = SkipOnWeaponPickupAnimationComplete ? Time.unscaledTime : Time.unscaledTime + PickupAnimationTime;
        SkipOnWeaponPickupAnimationComplete = false;
        if (GetComponent<Rigidbody>() == null)
        {
            Rigidbody createdBody = gameObject.AddComponent<Rigidbody>();
            createdBody.mass = rigidBodyDefinition.Mass;
            createdBody.drag = rigidBodyDefinition.Drag;
            createdBody.angularDrag = rigidBodyDefinition.AngularDrag;
            createdBody.isKinematic = rigidBodyDefinition.IsKinematic;
            createdBody.useGravity = rigidBodyDefinition.UseGravity;
            body = createdBody;
        }
        SendMessage("OnPickupMessage", null, SendMessageOptions.DontRequireReceiver);
        if (HandManager.THIS != null && gunPrefab != null)
        {
            HandManager.THIS.GiveWeapon(gunPrefab, this);
            gameObject.SetActive(false);
        }
        return true;
    }

    protected virtual int GetPickupLayer()
    {
        return LayerMask.NameToLayer("Pickups");
    }

    public virtual void OnEnemyPickup()
    {
        IsPickedUp = true;
        justThrownByPlayer = false;
        Rigidbody pickupBody = GetComponent<Rigidbody>();
        if (pickupBody != null)
        {
            pickupBody.isKinematic = true;
        }
    }

    public virtual void DetachFromEnemy()
    {
        IsPickedUp = false;
        transform.SetParent(Folders.Pickups, true);
        gameObject.layer = GetPickupLayer();
        Rigidbody pickupBody = GetComponent<Rigidbody>();
        if (pickupBody != null)
        {
            pickupBody.isKinematic = false;
        }
    }

    public virtual void EnableColliders()
    {
        foreach (Collider pickupCollider in GetComponents<Collider>())
        {
            pickupCollider.enabled = true;
        }
    }

    public void SetJustThrownByPlayer(bool justThrown)
    {
        justThrownByPlayer = justThrown;
        if (justThrown)
        {
            IsPickedUp = false;
        }
    }

    public bool CanShatterWithBriraroAiBody(int bodyInstanceId)
    {
        return bodyInstanceId != OwnerID;
    }

    /// <summary>
    /// Turns an instantiated copy of this pickup into the model a weapon holds: nothing on it
    /// collides or simulates, and nothing can pick it up.
    /// </summary>
    public void StripToUseAsAWeapon()
    {
        IsPickedUp = true;
        used = true;
        CurrentlyActivePickups.Remove(this);
        foreach (Collider pickupCollider in GetComponentsInChildren<Collider>(true))
        {
            pickupCollider.enabled = false;
        }
        foreach (Rigidbody pickupBody in GetComponentsInChildren<Rigidbody>(true))
        {
            pickupBody.isKinematic = true;
            pickupBody.useGravity = false;
        }
    }

    public void MakeInstantlyPickable()
    {
        used = false;
    }

    public void MakeUnpickable()
    {
        used = true;
    }

    public void Shatter(bool silent)
    {
        Shatter(transform.position, silent);
    }

    public void Shatter(Vector3 origin)
    {
        Shatter(origin, false);
    }

    private void Shatter(Vector3 origin, bool silent)
    {
        if (shattered)
        {
            return;
        }
        shattered = true;

        if (!silent)
        {
            GameObject shatterSound = ShatterSoundPrefab != null ? ShatterSoundPrefab : AudioManager.AudioClipsGameObjects["Sounds/crystal_crush"];
            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(shatterSound, transform.position);
        }
        ShatterInternal(origin);
    }

    protected virtual void ShatterInternal(Vector3 origin)
    {
        if (shatteredInstance != null)
        {
            Rigidbody pickupBody = GetComponent<Rigidbody>();
            Vector3 velocity = pickupBody != null ? pickupBody.velocity : Vector3.zero;
            shatteredInstance.transform.SetParent(null, true);
            shatteredInstance.SetActive(true);
            foreach (Rigidbody piece in shatteredInstance.GetComponentsInChildren<Rigidbody>())
            {
                Vector3 away = piece.position - origin;
                if (away.sqrMagnitude < 0.0001f)
                {
                    away = Random.onUnitSphere;
                }
                piece.isKinematic = false;
                piece.velocity = velocity + away.normalized * ShatterSpeed;
            }
        }

        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
