/*
 * A shotgun that fires a spread of pooled bullets and also works as a melee club. Fire spawns one
 * lead bullet and pelletsCount jittered pellets, all tagged with the same shot id. It stops them
 * from colliding with each other, plays the shot, and schedules the reload sound. Update measures
 * how fast the gun moves between frames, smooths that speed, and capsule-casts along the movement
 * for enemy body parts. Fast swings shatter the parts it finds, and every hit vibrates the holding
 * hand.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShotGun : Gun
{
    public AudioClip SFX_reload_1;
    private float vibratingTime;
    [RangeAttribute(4f, 20f)]
    public int pelletsCount = 12;
	protected override void Awake()
	{
		base.Awake();
        
	}

    /// <summary>
    /// Kill reports are ignored for this weapon.
    /// </summary>
    public override void ReportKill(int shotId = -1)
    {
    }
    static int ShotId;
    protected override void Fire(Ray ray, LayerMask mask, Gun weapon = null)
    {
        // The reset comes before use and the increment after, so the ids run 0 to 9 and then wrap.
        if (ShotId > 9)
        {
            ShotId = 0;
        }
        var bullets = new List<GameObject>();
        var startForward = muzzle.forward;
        // The lead bullet gets a tiny jitter of at most 1/35. Each pellet's jitter sphere has
        // radius 2/15 (about 0.13), which gives the spread.
        var bulletForward = startForward * 1.16f + UnityEngine.Random.insideUnitSphere / 35f;

        bullets.Add(SpawnPooledBullet(bulletForward, bulletPrefab, true, this, ShotId));
        
        for (int i = 0; i < pelletsCount; i++)
        {
            // bullet direction
            Vector3 bulletForwad = startForward + UnityEngine.Random.insideUnitSphere / 15f * 2;
            // instantiate pellet
            GameObject bullet = SpawnPooledBullet(bulletForwad, bulletPrefab, false, this, ShotId);

            bullets.Add(bullet);

        }
        IgnoreCollisions(bullets);

        MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(
              SFXAttack,
              null,
              0.6f,
              MonoBehaviourSingleton<AudioManager>.Instance.mixerGunshots);
        // The reload sound plays attackDelay seconds later, and is skipped if the gun has been
        // thrown by then.
        Invoke("playReloadSound", attackDelay);

        SpawnMuzzleFlash();
        Recoil();
        AnalProbe.ActionListBuilder.Append("4");
        ShotId++;
    }

    void playReloadSound()
    {
        if (state != WeaponState.Thrown)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(
                   SFX_reload_1,
                   null,
                   1f,
                   MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment,
                   128);
        }
    }



    float meleeOnTimer;

    public override void OnWeaponPickup()
    {
        // This blocks the melee check for two unscaled seconds, so the pickup motion itself does
        // not register as a swing.
        meleeOnTimer = 2;
        base.OnWeaponPickup();
    }

    Vector3 prevPos;
    int velocityDeltaIndex;

    List<float> velocityDelta = new List<float>(10);
    float SmoothVelocity(float v)
    {
        // The write index wraps at 9, so the buffer holds at most nine samples (indices 0 to 8).
        // The result is the mean of the samples stored so far. For example, inputs 4 and then 2
        // return 4 and then 3.
        if (velocityDeltaIndex == 9)
            velocityDeltaIndex = 0;

        if (velocityDelta.Count <= velocityDeltaIndex)
        {
            velocityDelta.Add(v);
        }
        else
        {
            velocityDelta[velocityDeltaIndex] = v;

        }
        float sum = 0;

        for (int i = 0; i < velocityDelta.Count; i++)
        {
            var sample = velocityDelta[i];
            sum += sample;
        }
        velocityDeltaIndex++;
        return sum / velocityDelta.Count;
    }

    [HeaderAttribute("CapsuleCastParameters")]
    public Transform CapsuleStart;
    public Transform CapsuleEnd;
    protected override void Update()
    {
        // don't collide at pickup moment due too huge velocity

        meleeOnTimer -= Time.unscaledDeltaTime;
        // While the timer is positive, the rest of the frame is skipped, including base.Update and
        // the prevPos update.
        if (meleeOnTimer > 0)
            return;

        var distance = Vector3.Distance(transform.position, prevPos);
        // This vector points from the current position back toward prevPos, and its normalized
        // form is what the shatter reaction receives.
        var forwardDirection = prevPos - transform.position;

        // This is speed in units per second. Zero distance over zero time gives NaN, which ends
        // the frame at the check below.
        var magnitude =  distance / Time.unscaledDeltaTime;
        magnitude = SmoothVelocity(magnitude);
        var movement = transform.position - prevPos;
        if (float.IsNaN(magnitude)) return;
        // sample around object with near gohst frame future sampling for forward object direction

        var hitParts = SampleObjectsInRange(magnitude, movement, 0.1f);
        foreach (var bodyPart in hitParts)
        {
            // Only swings smoothed above 2.5 units per second shatter a part, but every part that
            // is hit triggers vibration.
            if (magnitude > 2.5f)
                bodyPart.MeleeeAttackReaction(ShardsChunk.DamageMode.Shatter, forwardDirection.normalized);
            VrHapticSystem.SetVibration(GetComponentInParent<VrHandController>().Controller, "Punch", 1f);
        }
        prevPos = transform.position;
        base.Update();
    }
    void IgnoreCollisions(List<GameObject> bullets)
    {
        // Each pair is handled once, so 13 bullets (12 pellets plus the lead) give 78
        // IgnoreCollision calls.
        for (int i = 0; i < bullets.Count; i++)
        {
            for (int z = i + 1; z < bullets.Count; z++)
            {
                bullets[i].GetComponent<Collider>().enabled = true;
                bullets[z].GetComponent<Collider>().enabled = true;
                Physics.IgnoreCollision(bullets[i].GetComponent<Collider>(), bullets[z].GetComponent<Collider>());
            }
        }
    }


    protected override void SpeedupWeaponDraw()
    {
        // While the draw is being sped up it runs at 15 times speed, and LaunchDrawingAnimation
        // sets it back to 1.
        weaponDrawTimescale = 15;
    }

    protected override void LaunchNoAmmoAnimation()
    {
        GenericFireAnimation(0.1f, 0.5f);
    }
    protected override void LaunchDrawingAnimation(Vector3 finalPosition, Quaternion finalRotation)
    {

        // The previous draw tween is killed so two sequences never drive the transform at once.
        if (weaponDrawSequence != null)
        {
            weaponDrawSequence.Kill();
        }

        var cam = CameraManager.Instance.StandardCameraTransform;
        // The gun starts below and to the left of the camera, tilted, and eases back to its final
        // local pose with OutBack.
        transform.position = cam.position + cam.rotation * new Vector3(-0.35f, -0.2f, 0.65f);
        transform.rotation = cam.transform.rotation * Quaternion.Euler(10f, -30f, -30f);

        weaponDrawSequence = DOTween.Sequence();

        weaponDrawSequence.OnStart(OnWeaponDrawStart);
        weaponDrawSequence.OnUpdate(OnWeaponDrawUpdate);

        weaponDrawSequence.Append(transform.DOLocalMove(finalPosition, pickupDuration).SetEase(Ease.OutBack));
        weaponDrawSequence.Join(transform.DOLocalRotateQuaternion(finalRotation, pickupDuration).SetEase(Ease.OutBack));
        weaponDrawTimescale = 1;
        gameObject.SetActive(false);
    }

    BriraroAiBodyPart[] SampleObjectsInRange(float magnitude, Vector3 heading, float radius)
    {

        RaycastHit[] forwardMobs;
        var timeDelta = 120;
        // The cast reaches speed divided by 120, so 6 units per second sweeps 0.05 units ahead.
        var projectionSampling = magnitude / timeDelta;
        var npcMask = 1 << LayerMask.NameToLayer("Enemies") | 1 << LayerMask.NameToLayer("DeadEnemies");
        forwardMobs = Physics.CapsuleCastAll(CapsuleStart.position, CapsuleEnd.position, radius, heading.normalized, projectionSampling, npcMask);

        var bodyParts = new List<BriraroAiBodyPart>();
        foreach (var hit in forwardMobs)
        {
            // Hits on colliders without a BriraroAiBodyPart are dropped.
            var bodyPart = hit.collider.GetComponent<BriraroAiBodyPart>();
            if (bodyPart)
            {
                bodyParts.Add(bodyPart);
            }
        }
            return bodyParts.ToArray();
    }
}
