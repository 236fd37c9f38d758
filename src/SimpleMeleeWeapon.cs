/*
 * Drives a held melee weapon made of a stack of shard chunks that are used up one at a time.
 * Pickup copies attack settings from a SimpleMeleeWeaponPickup, gathers the ShardsChunk components
 * under the shattered copy and makes the first one current. SetCurrentChunk then sets the
 * container's rest and strike poses and picks the crosshair. Each frame Update probes the
 * crosshair ray in test mode to highlight targets. Attack either throws, or raycasts for real and
 * plays a DOTween swing to the strike pose and back; for explode-mode chunks it blows up the front
 * chunk halfway through the swing, and the next chunk takes over until none remain.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

public class SimpleMeleeWeapon : ThrowableItemWeapon
{
    /// <summary>
    /// Pose driven by the swing tweens, with rotation as Euler degrees; TweenUpdate copies both
    /// onto Container on each tween step.
    /// </summary>
    public Vector3 CurrentRotation = Vector3.zero;
    public Vector3 CurrentPosition = Vector3.zero;

    /// <summary>
    /// Rest and strike poses of Container, in local space and Euler degrees, copied from the
    /// current chunk by SetCurrentChunk.
    /// </summary>
    protected Vector3 ContainerDefaultLocalPosition;
    protected Vector3 ContainerDefaultLocalRotation;
    protected Vector3 ContainerAttackLocalPosition;
    protected Vector3 ContainerAttackLocalRotation;

    /// <summary>
    /// Remaining chunks in use order, with index 0 the one in hand. ExplodeShatterChunk removes the
    /// front entry, and GetThrowawayGameObject compares this count with the pickup's own list to
    /// learn how many were spent.
    /// </summary>
    protected List<ShardsChunk> ShardsChunks = new List<ShardsChunk>();
    protected GameObject shatteredInstance;
    /// <summary>
    /// Set on the first explosion, so the intact mesh is hidden and the shattered copy shown only
    /// once.
    /// </summary>
    protected bool exploded;

    protected AudioClip shatterSoundClip;

    protected Material originalShardsMaterial;
    protected ShardsChunk currentChunk;

    /// <summary>
    /// Pending delayed explosion: ExplodeShatterChunkDelayed arms it and TweenUpdate counts time
    /// toward it.
    /// </summary>
    private Vector3 explosionOrigin = Vector3.zero;
    private bool explodeShatterChunk = false;
    private float timeToExplosion = 0f;

    /// <summary>
    /// Asks the next Update to disable the intact mesh renderer after a chunk with its own combined
    /// mesh becomes current.
    /// </summary>
    private bool forceHideOriginalMesh = false;


    public int AmmoCount { get; private set; }
    public float AttackRange { get; private set; }
    public float AttackDuration { get; private set; }
    public Vector3 PushDirection { get; private set; }

    public AudioClip SFXHit;

    public override void Pickup(GunPickup pickup, bool silent = false)
    {
        startRecordingOnPickup = false;
        base.Pickup(pickup, silent);

        // Pickups of any other type get only the base behaviour; everything below needs the melee
        // settings.
        var smWeaponPickup = pickup as SimpleMeleeWeaponPickup;
        if (!smWeaponPickup) return;

        // The shattered copy is found inside Container by the name of the pickup's shattered
        // object, so the two names must match.
        shatteredInstance = Container.FindChildRecursive(smWeaponPickup.shatteredInstance.name).gameObject;
        AttackRange = smWeaponPickup.attackRange;
        PushDirection = smWeaponPickup.PushDirection;
        AttackDuration = smWeaponPickup.attackDuration;
        attackDelay = smWeaponPickup.attackDelay;
        attackTimeShiftDurationAmount = smWeaponPickup.AttackTimeShiftDurationAmount;

        // The chunks are collected into ShardsChunks while the copy is briefly active, then it is
        // hidden again until a chunk needs it.
        shatteredInstance.SetActive(true);
        shatteredInstance.GetComponentsInChildren(true, ShardsChunks);
        shatteredInstance.SetActive(false);

        // Runs SetCurrentChunk on the first chunk, which fills the Container pose fields applied
        // just below, so this call must come first.
        PrepareShatterChunks(ShardsChunks);

        shatterSoundClip = smWeaponPickup.ShatterSoundPrefab.GetComponent<AudioSource>().clip;
        originalShardsMaterial = shatteredInstance.GetComponent<FracturedObject>().SplitMaterial;

        Container.localRotation = Quaternion.Euler(ContainerDefaultLocalRotation);
        Container.localPosition = ContainerDefaultLocalPosition;

        groundObject.gameObject.SetActive(false);
    }

    protected virtual void SetCurrentChunk(ShardsChunk shardsChunk)
    {
        currentChunk = shardsChunk;
        ContainerDefaultLocalPosition = currentChunk.ContainerDefaultPosition;
        ContainerDefaultLocalRotation = currentChunk.ContainerDefaultRotationEuler;
        ContainerAttackLocalPosition = currentChunk.ContainerAttackPosition;
        ContainerAttackLocalRotation = currentChunk.ContainerAttackRotationEuler;

        // Throw chunks get the gun crosshair, cutting chunks the katana one, and any other the
        // takedown one; Update reselects it every frame anyway.
        if (currentChunk.attackMode == ShardsChunk.AttackMode.Throw)
        {
            Crosshair2D.Instance.SetCrosshairType(CrosshairType.Gun, false);
        }
        else if (currentChunk.damageMode == ShardsChunk.DamageMode.Cut)
        {
            Crosshair2D.Instance.SetCrosshairType(CrosshairType.Katana, false);
        }
        else
        {
            Crosshair2D.Instance.SetCrosshairType(CrosshairType.Takedown, false);
        }

        // A chunk with a combined mesh is shown as the weapon itself, so the shattered copy is
        // activated and the intact mesh is hidden on the next Update.
        if (currentChunk.CombinedMesh != null)
        {
            forceHideOriginalMesh = true;
            shatteredInstance.SetActive(true);
            currentChunk.UseChunkAsMeleeWeapon();
        }
    }

    protected virtual ShardsChunk GetNextChunk()
    {
        // Returns the chunk after the one in hand, or null when one or none is left.
        if (ShardsChunks.Count > 1)
            return ShardsChunks[1];

        return null;
    }

    protected virtual void PrepareShatterChunks(List<ShardsChunk> shardsChunks)
    {
        // An empty list leaves currentChunk unset.
        if (shardsChunks.Count <= 0) return;

        for (int i = 0; i < shardsChunks.Count; i++)
        {
            var chunk = shardsChunks[i];
            chunk.SetAsMeleeWeapon(fovIndependentMaterial, false);
        }

        SetCurrentChunk(shardsChunks[0]);
    }

    /// <summary>
    /// Defers the explosion: TweenUpdate fires it once half of AttackDuration has passed, e.g.
    /// after 0.2 s when AttackDuration is 0.4. Calling again restarts the timer with the new
    /// origin.
    /// </summary>
    protected virtual void ExplodeShatterChunkDelayed(Vector3 origin)
    {
        explodeShatterChunk = true;
        timeToExplosion = 0f;
        explosionOrigin = origin;
    }

    protected virtual void ExplodeShatterChunk(Vector3 origin)
    {
        // The intact renderer is hidden and the shattered copy shown only on the first explosion.
        if (!exploded)
        {
            MeshRenderer meshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
            meshRenderer.enabled = false;
            shatteredInstance.SetActive(true);
            exploded = true;
        }

        ShardsChunks[0].Explode(origin, originalShardsMaterial);
        MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(shatterSoundClip, null, 0.2f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment, 128, false, false, true, true);

        // Dropping the exploded chunk moves the next one to index 0; when none are left the weapon
        // leaves the hand.
        ShardsChunks.Remove(ShardsChunks[0]);

        if (ShardsChunks.Count > 0)
        {
            SetCurrentChunk(ShardsChunks[0]);
            currentChunk.UseChunkAsMeleeWeapon();
        }
        else
        {
            HandManager.THIS.RemoveWeapon(true);
        }
    }

    protected override void Update()
    {
        base.Update();

        Vector3 hitpoint;
        bool takedown = false;
        // The test-mode raycast only highlights targets and never deals damage.
        if (isWeaponReady())
        {
            takedown = AttackWithRayCast(CameraManager.Instance.GetCrosshairRay(), true, out hitpoint);
        }
        // Takedown crosshair whenever a valid target is under the crosshair, otherwise the gun one
        // for throw chunks and none for the rest.
        if (takedown)
        {
            Crosshair2D.Instance.SetCrosshairType(CrosshairType.Takedown, false);
        }
        else if (currentChunk.attackMode == ShardsChunk.AttackMode.Throw)
        {
            Crosshair2D.Instance.SetCrosshairType(CrosshairType.Gun, false);
        }
        else
        {
            Crosshair2D.Instance.SetCrosshairType(CrosshairType.None, false);
        }

        if (forceHideOriginalMesh)
        {
            MeshRenderer meshRenderer = gameObject.GetComponentInChildren<MeshRenderer>();
            meshRenderer.enabled = false;

            forceHideOriginalMesh = false;
        }
    }

    public override void Attack(Ray ray, LayerMask mask)
    {
        // Throw chunks skip both the readiness check and the raycast.
        if (currentChunk.attackMode == ShardsChunk.AttackMode.Throw)
        {
            Throw();
            return;
        }

        Vector3 hitpoint;
        // The time shift, swing, sound and cooldown start only when the ray hits something
        // AttackWithRayCast accepts; a miss does nothing.
        if (isWeaponReady() && AttackWithRayCast(ray, false, out hitpoint))
        {
            TimeControl.GetNewSimplifiedTimeShifter(attackTimeShiftDurationAmount.x, attackTimeShiftDurationAmount.y);
            LaunchAttackAnimation();

            lastAttackTime = Time.time;
            MonoBehaviourSingleton<PlayerActionsBase>.Instance.ShakeGlowReaction(2f, 0.5f);
            AnalProbe.ActionListBuilder.Append("0");

            MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(SFXHit, null, 0.2f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment, 128, false, false, true, true);
            // The hit point becomes the explosion origin, fired midway through the swing by
            // TweenUpdate.
            if (currentChunk.attackMode == ShardsChunk.AttackMode.Explode)
            {
                ExplodeShatterChunkDelayed(hitpoint);
            }
        }
    }

    /// <summary>
    /// Casts the ray up to AttackRange against the enemy, glass and pickup layers, and handles the
    /// hit in order: a living enemy body part, then a gun pickup on the collider or a parent, then
    /// any glass. With test true it only fades in a highlight (nothing for glass); otherwise it
    /// applies the melee reaction, shatters the pickup or breaks the glass. Returns false on a miss
    /// or anything else.
    /// </summary>
    protected bool AttackWithRayCast(Ray ray, bool test, out Vector3 hitPoint)
    {
        int layerMask = 1 << LayerMask.NameToLayer("Enemies") | 1 << LayerMask.NameToLayer("Glass") | 1 << LayerMask.NameToLayer("Pickups");
        RaycastHit raycastHit = default(RaycastHit);
        Physics.Raycast(ray, out raycastHit, AttackRange, layerMask);
        // hitPoint is set before the null check, so on a miss it holds the point of an empty hit.
        hitPoint = raycastHit.point;

        if (raycastHit.collider == null)
        {
            return false;
        }

        BriraroAiBodyPart briraroAiBodyPart = raycastHit.collider.gameObject.GetComponent<BriraroAiBodyPart>();
        if (briraroAiBodyPart == null)
        {
            // Colliders of custom enemy heads carry no body part themselves, so it is looked up
            // from the head.
            briraroAiBodyPart = CustomEnemyHead.GetBodyPartFromCustomHeadCollider(raycastHit.collider.gameObject);
        }
        if (briraroAiBodyPart != null && !briraroAiBodyPart.GetBody().controller.IsDead)
        {
            if (!test)
            {
                // PushDirection is stored in camera space and turned into a world vector here.
                briraroAiBodyPart.MeleeeAttackReaction(currentChunk.damageMode, Camera.main.transform.TransformVector(PushDirection));
            }
            else
            {
                briraroAiBodyPart.GetBody().AvailablePickupEffectFadeIn();
            }

            return true;
        }

        var gunPickup = raycastHit.collider.gameObject.GetComponent<GunPickup>();
        if (gunPickup == null)
        {
            gunPickup = raycastHit.collider.gameObject.GetComponentInParent<GunPickup>();
        }
        if (gunPickup != null)
        {
            if (!test)
            {
                gunPickup.Shatter(raycastHit.point);
            }
            else
            {
                gunPickup.AvailablePickupEffectFadeIn();
            }

            return true;
        }

        if (raycastHit.collider.gameObject.layer == LayerMask.NameToLayer("Glass"))
        {
            BreakGlass breakGlass = raycastHit.collider.gameObject.GetComponent<BreakGlass>();
            if (breakGlass && !test)
            {
                breakGlass.Break();
                // Scatter uses PushDirection times 10 as given, without the camera transform
                // applied to enemies.
                breakGlass.GetComponent<BreakGlass>().InitRadialScattering(raycastHit.point, PushDirection * 10f);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Tweens CurrentPosition and CurrentRotation together to the strike pose over AttackDuration;
    /// on completion SwingReturnAnimation takes them back.
    /// </summary>
    protected override void LaunchAttackAnimation()
    {
        // Clearing first stops any running swing or return so two sequences never fight over the
        // pose.
        ClearAnimationTweens();

        var attackSequence = DOTween.Sequence();
        attackSequence.OnComplete(SwingReturnAnimation);
        attackSequence.OnUpdate(TweenUpdate);

        attackSequence.Append(DOTween.To(delegate
        {
            return CurrentPosition;
        }, delegate (Vector3 x)
        {
            CurrentPosition = x;
        }, ContainerAttackLocalPosition, AttackDuration));

        attackSequence.Join(DOTween.To(delegate
        {
            return CurrentRotation;
        }, delegate (Vector3 x)
        {
            CurrentRotation = x;
        }, ContainerAttackLocalRotation, AttackDuration));

        animationTweens.Add(attackSequence);
    }

    protected virtual void SwingReturnAnimation()
    {
        ClearAnimationTweens();

        var returnSequence = DOTween.Sequence();
        // The return takes what is left of attackDelay, e.g. attackDelay 1 and AttackDuration 0.4
        // give 0.6 s.
        var returnDuration = attackDelay - AttackDuration;

        returnSequence.OnUpdate(TweenUpdate);

        returnSequence.Append(DOTween.To(delegate
        {
            return CurrentPosition;
        }, delegate (Vector3 x)
        {
            CurrentPosition = x;
        }, ContainerDefaultLocalPosition, returnDuration));

        returnSequence.Join(DOTween.To(delegate
        {
            return CurrentRotation;
        }, delegate (Vector3 x)
        {
            CurrentRotation = x;
        }, ContainerDefaultLocalRotation, returnDuration));

        animationTweens.Add(returnSequence);
    }

    /// <summary>
    /// Called on every step of both sequences, and it is also what advances the delayed explosion
    /// timer, so that timer only runs while a swing or return plays.
    /// </summary>
    protected virtual void TweenUpdate()
    {
        Container.localRotation = Quaternion.Euler(CurrentRotation);
        Container.localPosition = CurrentPosition;

        if (explodeShatterChunk)
        {
            timeToExplosion += Time.deltaTime;
            if (timeToExplosion >= (AttackDuration * 0.5f))
            {
                ExplodeShatterChunk(explosionOrigin);
                explodeShatterChunk = false;
            }
        }
    }

    public override Pickup GetThrowawayGameObject()
    {
        // Returns null once every chunk is spent, leaving nothing on the ground.
        if (ShardsChunks.Count == 0) return null;

        groundObject.gameObject.SetActive(true);

        var meleeWeaponPickup = groundObject.GetComponent<SimpleMeleeWeaponPickup>();
        // A count mismatch means chunks were spent: the ground copy hides its intact mesh, shows
        // its shattered copy, disables as many leading chunks as were spent (e.g. 5 on the pickup
        // and 3 left here disable the first 2), and readies the rest to be thrown with their own
        // colliders.
        if (meleeWeaponPickup.ShardsChunks.Count != ShardsChunks.Count)
        {
            meleeWeaponPickup.GetMeshRenderer().enabled = false;
            meleeWeaponPickup.shatteredInstance.SetActive(true);
            meleeWeaponPickup.deactivateShatteredInstance = false;

            var usedChunkCount = meleeWeaponPickup.ShardsChunks.Count - ShardsChunks.Count;
            for (int i = 0; i < usedChunkCount; i++)
            {
                meleeWeaponPickup.ShardsChunks[i].gameObject.SetActive(false);
            }

            meleeWeaponPickup.ShardsChunks.RemoveRange(0, usedChunkCount);

            for (int i = 0; i < meleeWeaponPickup.ShardsChunks.Count; i++)
            {
                var chunk = meleeWeaponPickup.ShardsChunks[i];
                chunk.PrepareToThrow();
            }

            meleeWeaponPickup.UseChunksColliders = true;

            meleeWeaponPickup.IsDamaged = true;
        }

        // Lethality of the thrown pickup comes from the throw damage mode of the chunk currently
        // in hand.
        meleeWeaponPickup.isKiller = currentChunk.thorwDamageMode == ShardsChunk.DamageMode.Kill;
        meleeWeaponPickup.used = true;
        meleeWeaponPickup.OwnerID = 0;
        meleeWeaponPickup.SkipOnWeaponPickupAnimationComplete = true;
        return groundObject;
    }
}
