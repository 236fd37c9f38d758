using UnityEngine;

/// <summary>
/// A fired bullet. It flies with the velocity it was launched with, breaks glass it passes
/// through, ends on a weapon lying or flying free (shattering it) and on the environment; body
/// parts read its velocity from before the impact and end it themselves. A bullet that killed its
/// target reports the kill to the gun that fired it, and a pooled bullet goes back to its pool
/// instead of being destroyed.
/// </summary>
public class Bullet : MonoBehaviour
{
    public GameObject enemyImpactParticlesPrefab;

    public GameObject slicedHalfPrefab;

    public AudioClip SFXSlice;

    public float lifetime = 10f;

    private const float SlicedHalfLifetime = 5f;

    private const float HighlightFadeTime = 0.2f;

    private Rigidbody body;

    private Vector3 preservedVelocity;

    private Gun weapon;

    private int shotId;

    private bool pooled;

    private bool ended;

    private float launchTime;

    private BriraroAiBodyPart hitBodyPart;

    private float highlightRequestTime = -1f;

    private float highlight;

    public void Launch(Vector3 velocity, Gun weapon, int shotId, bool pooled)
    {
        this.weapon = weapon;
        this.shotId = shotId;
        this.pooled = pooled;
        ended = false;
        hitBodyPart = null;
        launchTime = Time.time;

        body = GetComponent<Rigidbody>();
        if (body == null)
        {
            body = gameObject.AddComponent<Rigidbody>();
        }
        body.isKinematic = false;
        body.useGravity = false;
        body.velocity = velocity;
        preservedVelocity = velocity;

        Collider[] weaponColliders = weapon != null ? weapon.GetComponentsInChildren<Collider>(true) : new Collider[0];
        foreach (Collider bulletCollider in GetComponents<Collider>())
        {
            bulletCollider.enabled = true;
            for (int i = 0; i < weaponColliders.Length; i++)
            {
                Physics.IgnoreCollision(bulletCollider, weaponColliders[i]);
            }
        }
    }

    public Vector3 GetPreservedVelocity()
    {
        return preservedVelocity;
    }

    /// <summary>
    /// Marks the weapon that fired this bullet: the bullet passes through that weapon's colliders.
    /// </summary>
    public void SetParentWeaponId(GameObject parentWeapon)
    {
        foreach (Collider weaponCollider in parentWeapon.GetComponentsInChildren<Collider>(true))
        {
            foreach (Collider bulletCollider in GetComponents<Collider>())
            {
                Physics.IgnoreCollision(bulletCollider, weaponCollider);
            }
        }
    }

    public void DestroyBullet()
    {
        if (ended)
        {
            return;
        }
        ended = true;

        if (weapon != null && hitBodyPart != null && hitBodyPart.GetBody() != null && hitBodyPart.GetBody().controller.IsDead)
        {
            weapon.ReportKill(shotId);
        }

        if (pooled)
        {
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SliceInHalf(Vector3 cutNormal, float separationSpeed, bool playSound = false)
    {
        if (ended)
        {
            return;
        }

        if (slicedHalfPrefab != null)
        {
            Vector3 separation = cutNormal.normalized * separationSpeed;
            for (int side = -1; side <= 1; side += 2)
            {
                GameObject half = Instantiate(slicedHalfPrefab, transform.position, transform.rotation);
                Rigidbody halfBody = half.GetComponent<Rigidbody>();
                if (halfBody == null)
                {
                    halfBody = half.AddComponent<Rigidbody>();
                }
                halfBody.velocity = preservedVelocity + separation * side;
                Destroy(half, SlicedHalfLifetime);
            }
        }

        if (playSound && SFXSlice != null)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(SFXSlice, transform.position, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment);
        }

        DestroyBullet();
    }

    public void AvailablePickupEffectFadeIn()
    {
        highlightRequestTime = Time.unscaledTime;
    }

    private void FixedUpdate()
    {
        if (body != null && body.velocity.sqrMagnitude > 0f)
        {
            preservedVelocity = body.velocity;
        }
    }

    private void Update()
    {
        if (!ended && Time.time - launchTime > lifetime)
        {
            DestroyBullet();
            return;
        }

        float target = highlightRequestTime >= 0f && Time.unscaledTime - highlightRequestTime < HighlightFadeTime ? 1f : 0f;
        if (highlight != target)
        {
            highlight = target > highlight
                ? Mathf.Min(target, highlight + Time.unscaledDeltaTime / HighlightFadeTime)
                : Mathf.Max(target, highlight - Time.unscaledDeltaTime / HighlightFadeTime);
            foreach (Renderer bulletRenderer in GetComponentsInChildren<Renderer>())
            {
                bulletRenderer.material.SetFloat("_PickupHighlight", highlight);
            }
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        if (ended)
        {
            return;
        }

        BriraroAiBodyPart bodyPart = col.gameObject.GetComponent<BriraroAiBodyPart>();
        if (bodyPart != null)
        {
            hitBodyPart = bodyPart;
            return;
        }

        BreakGlass glass = col.gameObject.GetComponent<BreakGlass>();
        if (glass != null)
        {
            glass.Break();
            glass.InitRadialScattering(transform.position, preservedVelocity * 0.25f);
            return;
        }

        GunPickup pickup = col.gameObject.GetComponentInParent<GunPickup>();
        if (pickup != null && !pickup.IsPickedUp)
        {
            pickup.Shatter(transform.position);
            DestroyBullet();
            return;
        }

        if (col.gameObject.layer == LayerMask.NameToLayer("Environment"))
        {
            DestroyBullet();
        }
    }
}
