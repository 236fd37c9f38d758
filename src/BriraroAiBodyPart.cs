/*
 * Turns trigger hits, collisions and direct attack calls on one ragdoll body part into kill, stun,
 * shatter or cut outcomes on the owning BriraroAiBody. Bolt and KatanaThrow triggers are handled
 * at once. OnCollisionEnter stores the first collision, and FixedUpdate passes it to
 * HandleCollision, which sorts it into environment pinning, bullet, melee-weapon or thrown-gun
 * reactions. Most reactions shatter pieces through BodyPartMeshCutter, push this part or the
 * pieces with a ConstantForce that is destroyed after a short delay, then call Kill and
 * ResetVelocities on the body. The hitByBolt flag links a bolt hit to a later environment contact
 * that pins the part with a FixedJoint.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reacts to hits on one ragdoll body part and forwards kill, stun and explode requests to the
/// owning BriraroAiBody.
/// </summary>
public class BriraroAiBodyPart : MonoBehaviour
{
    public GameObject KatanaSnap;
    /// <summary>
    /// Cutter for this part. Its PartId, IsArmored and Parent decide which reaction branch runs,
    /// and its RemoveBodyPart returns the detached pieces that the reactions then push.
    /// </summary>
    public BodyPartMeshCutter BodyPartMeshCutter;
    /// <summary>
    /// Makes environment shattering certain while the body is dying, sends headshot commentary on
    /// bullet kills, and selects the decapitation branch of KatanaAttackReaction.
    /// </summary>
    public bool isHead;
    /// <summary>
    /// When false, bullet, melee, explosion and Shatter-mode hits still push and kill the body but
    /// leave this part's mesh whole.
    /// </summary>
    public bool RemoveBodyPartOnBulletCollision = true;
    [HideInInspector]
    public bool AttachGlassBreaker = true;
    /// <summary>
    /// Every reaction dereferences this body, so a part with no BriraroAiBody on itself or above it
    /// throws on its first hit.
    /// </summary>
    private BriraroAiBody _body;
    private GameObject enemyGroundImpactParticlesPrefab;
    public bool ForceValid;
    public MaterialSwitchEffect MaterialSwitchEffect;
    [HideInInspector]
    public CustomEnemyHead CustomHead;
    /// <summary>
    /// Cached for the impulse in JumpedOnAttackReaction.
    /// </summary>
    Rigidbody partRigidbody;
    /// <summary>
    /// Set by a Bolt trigger hit and cleared by the next environment collision handled in
    /// HandleCollision, which then pins the part where it landed.
    /// </summary>
    bool hitByBolt = false;

    private void Awake()
    {
        partRigidbody = GetComponent<Rigidbody>();

        // A BriraroAiBody on this object wins; otherwise the nearest one up the hierarchy is used.
        _body = gameObject.GetComponent<BriraroAiBody>();
        if (_body == null)
        {
            _body = gameObject.GetComponentInParent<BriraroAiBody>();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // The Bolt and KatanaThrow checks are separate ifs, so one collider carrying both
        // components gets both reactions.
        Bolt bolt = other.gameObject.GetComponent<Bolt>();
        if (bolt != null)
        {
            // Example: a bolt moving at (0, 0, 20) normalizes to (0, 0, 1), giving a steady push
            // of (0, 0, 5000) until the component is destroyed one second later.
            Vector3 force = bolt.GetVelocity().normalized * 5000f;

            bolt.AttachKatanaToBodyPart(gameObject);

            // An existing ConstantForce is reused, so a second hit within the second overwrites
            // the push instead of adding another component.
            ConstantForce constantForceComponent = gameObject.GetComponent<ConstantForce>();
            if (constantForceComponent == null)
            {
                constantForceComponent = gameObject.AddComponent<ConstantForce>();
            }
            constantForceComponent.force = force;

            Destroy(constantForceComponent, 1f);

            // Lets the next environment collision pin this part to the surface through
            // HandleCollision.
            hitByBolt = true;

            _body.Kill(GetComponent<Collider>(), null);
            _body.ResetVelocities();
        }

        KatanaThrow katana = other.gameObject.GetComponent<KatanaThrow>();
        // Katanas dropped by enemies, and katanas moving at 0.1 or slower, are ignored.
        if (katana != null && !katana.DroppedByEnemy && katana.GetVelocity().magnitude > 0.1f)
        {
            Vector3 force = katana.GetVelocity().normalized * 250f;

            // A torso hit cuts the body at the hips through KatanaAttackReaction and slows the
            // katana. Any other part shatters.
            if (BodyPartMeshCutter.PartId == BodyMeshCutter.BodyPart.Torso)
            {
                KatanaAttackReaction(katana.GetVelocity().normalized);
                katana.KatanaPickup.SlowDown();
            }
            else
            {
                // shatter hit body part
                List<GameObject> bodyPieces = BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, !_body.controller.IsCivilian());

                // Each piece gets one twenty-fifth of the push. For example, 250 along the
                // katana's direction becomes 10 per piece for one second.
                for (int i = 0; i < bodyPieces.Count; i++)
                {
                    var bodyPart = bodyPieces[i];
                    var constantForce = bodyPart.GetComponent<ConstantForce>();
                    if (constantForce == null)
                    {
                        constantForce = bodyPart.AddComponent<ConstantForce>();
                    }

                    constantForce.force = (force) / 25f;
                    Destroy(constantForce, 1f);
                }
            }

            // affect ragdoll
            var thisBodyConstantForce = gameObject.GetComponent<ConstantForce>();
            // The part itself takes the full 250 push, so the ragdoll is knocked along the
            // katana's path.
            if (thisBodyConstantForce == null)
            {
                thisBodyConstantForce = gameObject.AddComponent<ConstantForce>();
            }
            thisBodyConstantForce.force = force;
            Destroy(thisBodyConstantForce, 1f);

            _body.Kill(GetComponent<Collider>(), null);
            _body.ResetVelocities();
        }

    }

    void FixedUpdate()
    {
        // At most one stored collision is handled per physics step, and clearing it afterwards
        // lets OnCollisionEnter store the next one.
        if (collisionToBeHandled != null)
        {
            HandleCollision(collisionToBeHandled);
            collisionToBeHandled = null;
        }
    }

    /// <summary>
    /// Collision waiting for the next FixedUpdate. Null means nothing is pending.
    /// </summary>
    Collision collisionToBeHandled;

    void OnCollisionEnter(Collision col)
    {
        // Only the first collision since the last FixedUpdate is kept. Later ones in the same step
        // never reach HandleCollision, although they still run the dying-body checks below.
        if (collisionToBeHandled == null)
        {
            collisionToBeHandled = col;
        }

        // While the body is being killed, Environment contact shatters this part in about 20% of
        // impacts (Random.value above 0.8), or every time for the head. Torso and shins are
        // excluded, and a crush sound plays. Every other Environment impact of a dying body falls
        // to the CutMode.None removal below.
        if (_body.beingKilled && 
            col.gameObject.layer == LayerMask.NameToLayer("Environment") &&
            (UnityEngine.Random.value > 0.8f || isHead) &&
            BodyPartMeshCutter.PartId != BodyMeshCutter.BodyPart.Torso &&
            BodyPartMeshCutter.PartId != BodyMeshCutter.BodyPart.LeftShin &&
            BodyPartMeshCutter.PartId != BodyMeshCutter.BodyPart.RightShin)
        {
            // shatter hit body part
            BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true);

            MonoBehaviourSingleton<AudioManager>.Instance.PlaySound(AudioManager.AudioClipsGameObjects["Sounds/crystal_crush"], transform.position);         
        }
        else if (_body.beingKilled && col.gameObject.layer == LayerMask.NameToLayer("Environment"))
        {
            BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.None, true);
        }

    }

    void OnCollisionStay(Collision col)
    {
    }


    public void HandleCollision(Collision col)
    {
        // Under the HeadshotOnly modifier, collisions on any part other than the head cause no
        // reaction at all.
        if (VRModifiers.Instance.HeadshotOnly && BodyPartMeshCutter.PartId != BodyMeshCutter.BodyPart.Head)
            return;

        // Read before any Kill below, so impact particles appear only when the body was alive
        // before this hit.
        bool wasDeadBeforeThisHit = _body.controller.IsDead;

        if (col.collider == null) return;

        // Environment contact does nothing unless a bolt hit came first. In that case this part is
        // jointed to the object it struck and handling ends.
        if (col.gameObject.layer == LayerMask.NameToLayer("Environment"))
        {
            if (!hitByBolt)
                return;
            hitByBolt = false;

            FixedJoint joint = gameObject.AddComponent<FixedJoint>();
            joint.autoConfigureConnectedAnchor = true;

            // The struck object gets a kinematic Rigidbody so the joint holds the part in place.
            // If attachTo is null, connectedBody stays null, and Unity then joins the joint to the
            // world.
            Rigidbody attachTo = col.gameObject.AddComponent<Rigidbody>();
            if (attachTo != null)
                attachTo.isKinematic = true;
            joint.connectedBody = attachTo;
            return;
        }
        else 
        { 
            // Bullets
            Bullet bullet = col.gameObject.GetComponent<Bullet>();
            // Any bullet hit ends with DestroyBullet and a return, so the melee and gun checks
            // below never see it.
            if (bullet != null)
            {
                // shot by bullet

                Vector3 force = bullet.GetPreservedVelocity().normalized * 650f;


                // An armored part loses its armor and stuns the body instead of dying. The stun is
                // skipped if the body is already stunned.
                if (BodyPartMeshCutter.IsArmored)
                {
                    BodyPartMeshCutter.Parent.BreakArmor(BodyPartMeshCutter.PartId);

                    if (!_body.controller.IsStunned())
                    {
                        // The stun direction comes from the bullet's Rigidbody velocity, not from
                        // its preserved velocity.
                        _body.Stun(col.gameObject.GetComponent<Rigidbody>().velocity.normalized);
                    }

                    Quaternion rotation = Quaternion.FromToRotation(Vector3.up, bullet.transform.forward * -1f);
                    // Particles spawn at the first contact point, pointing back along the bullet's
                    // path. This CopyTransform is never removed, so they follow the part.
                    GameObject hitPs = StaticParticles.InstantiateParticles(bullet.enemyImpactParticlesPrefab, col.contacts[0].point, rotation, transform);

                    // make hit particle follow the body part
                    CopyTransform copyTransform = hitPs.AddComponent<CopyTransform>();
                    copyTransform.Parent = gameObject;


                }
                else if (bullet is Rocket)
                {
                    // A rocket gives each of the parent's parts an independent 50% chance to
                    // shatter. With ten parts, about five shatter on average. This branch calls no
                    // Kill.
                    for (int bodyPartIndex = 0; bodyPartIndex < BodyPartMeshCutter.Parent.bodyPartMeshCutters.Count; bodyPartIndex++)
                    {
                        var bodyPart = BodyPartMeshCutter.Parent.bodyPartMeshCutters[bodyPartIndex];
                        bodyPart.Parent.ExplosionForce *= 1;

                        if (Random.value < 0.5f)
                        {
                            List<GameObject> bodyPieces = bodyPart.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, true);
                        }
                    }
                }
                else
                {
                    // different hit reaction for bodyparts different than Shin and Torso
                    if (RemoveBodyPartOnBulletCollision)
                    {
                        // Pieces get a hundredth of the bullet push. For example, 650 becomes 6.5,
                        // a drift rather than a throw.
                        List<GameObject> bodyPieces = BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, !_body.controller.IsCivilian());

                        for (int i = 0; i < bodyPieces.Count; i++)
                        {
                            var bodyPart = bodyPieces[i];
                            var constantForce = bodyPart.GetComponent<ConstantForce>();
                            if (constantForce == null)
                            {
                                constantForce = bodyPart.AddComponent<ConstantForce>();
                            }

                            constantForce.force = (force) / 100f;
                            Destroy(constantForce, 1f);
                        }
                    }
                    // affect ragdoll
                    var thisBodyConstantForce = gameObject.GetComponent<ConstantForce>();
                    if (thisBodyConstantForce == null)
                    {
                        thisBodyConstantForce = gameObject.AddComponent<ConstantForce>();
                    }
                    // The hit part takes the full 650 push along the bullet's path for one second.
                    thisBodyConstantForce.force = force;
                    Destroy(thisBodyConstantForce, 1f);

                    // Only this bullet path passes the bullet to Kill. Melee and gun kills pass
                    // just the collider.
                    _body.Kill(GetComponent<Collider>(), bullet);
                    _body.ResetVelocities();

                    // Headshot commentary fires only for plain bullets on an unarmored head, not
                    // for rockets or armor breaks.
                    if (isHead)
                    {
                        CommentaryManager.RegisterAction(CommentedAction.headshot);
                    }
                }

                // Civilians and bodies that were already dead get no impact particles.
                if (bullet.enemyImpactParticlesPrefab != null && !wasDeadBeforeThisHit && !_body.controller.IsCivilian())
                {
                    Quaternion rotation = Quaternion.FromToRotation(Vector3.up, bullet.transform.forward * -1f);
                    GameObject hitPs = StaticParticles.InstantiateParticles(bullet.enemyImpactParticlesPrefab, col.contacts[0].point, rotation, transform);

                    // make hit particle follow the body part
                    CopyTransform copyTransform = hitPs.AddComponent<CopyTransform>();
                    copyTransform.Parent = gameObject;
                    // The particle follows the part for only 0.25 s, then stays where it is.
                    Destroy(copyTransform, 0.25f);
                }


                bullet.DestroyBullet();
                return;
            }
        }
        // melee
        if (col.gameObject.layer == LayerMask.NameToLayer("MeleeWeapon"))
        {
            // A melee weapon needs a Rigidbody moving faster than 0.5 and a living body. The push
            // is 1000 along the weapon's motion, and the pieces get a hundredth of it, 10.
            Rigidbody rb = col.gameObject.GetComponent<Rigidbody>();
            if (rb != null)
            {
                if (rb.velocity.magnitude > 0.5f && !_body.controller.IsDead)
                {
                    Vector3 force = rb.velocity.normalized * 1000f;

                    // different hit reaction for bodyparts different than Shin and Torso
                    if (RemoveBodyPartOnBulletCollision)
                    {
                        List<GameObject> bodyPieces = BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, !_body.controller.IsCivilian());
                        
                        for (int i = 0; i < bodyPieces.Count; i++)
                        {
                            var bodyPart = bodyPieces[i];
                            var constantForce = bodyPart.GetComponent<ConstantForce>();
                            if (constantForce == null)
                            {
                                constantForce = bodyPart.AddComponent<ConstantForce>();
                            }

                            constantForce.force = (force)/100f;
                            Destroy(constantForce, 1f);
                        }

                    }
                    // affect ragdoll
                    var thisBodyConstantForce = gameObject.GetComponent<ConstantForce>();
                    if (thisBodyConstantForce == null)
                    {
                        thisBodyConstantForce = gameObject.AddComponent<ConstantForce>();
                    }
                    thisBodyConstantForce.force =  force;
                    Destroy(thisBodyConstantForce, 1f);

                    _body.Kill(GetComponent<Collider>());
                    _body.ResetVelocities();
                }
            }
        }

        // A thrown gun reacts only if it has a Rigidbody, is moving faster than 0.1, is flagged to
        // stun on enemy collision, and CanShatterWithBriraroAiBody accepts this body's transform
        // instance id.
        GunPickup gun = col.gameObject.GetComponent<GunPickup>();
        if (gun != null && gun.GetComponent<Rigidbody>() != null)
        {
            Vector3 velo = gun.GetComponent<Rigidbody>().velocity;

            if (velo.magnitude > 0.1f &&
                !_body.controller.IsDead &&
                gun.stunsOnEnemyCollision &&
                gun.CanShatterWithBriraroAiBody(_body.transform.GetInstanceID()))
            {
                gun.SetJustThrownByPlayer(false);

                if (!_body.controller.IsDead)
                {
                    // Civilians, killer guns, and bodies not yet stunned this frame take the
                    // hitpoint path. Anything else can only be stunned, and never twice in one
                    // frame.
                    if (_body.controller.IsCivilian() || !_body.stunnedThisFrame || gun.isKiller)
                    {
                        // hit by gun
                        if (_body.controller.ReduceAndGetStunHitpointCount() < 0 || gun.isKiller)
                        {
                            // The hitpoint count is reduced before isKiller is tested, so even a
                            // killer gun spends one. A kill is followed by a 100 impulse along the
                            // relative velocity at this part.
                            _body.Kill(GetComponent<Collider>());
                            GetComponent<Rigidbody>().AddForceAtPosition(col.relativeVelocity.normalized * 100f, transform.position, ForceMode.Impulse);
                        }
                        else if (!_body.stunnedThisFrame)
                        {
                            StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);

                            // Stun direction uses the gun's oldVelocity, not its current Rigidbody
                            // velocity.
                            _body.Stun(gun.oldVelocity);
                        }
                    }
                    // cannot stun twice on a single frame in any other case
                    else if(!_body.stunnedThisFrame)
                    {
                        StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);

                        _body.Stun(gun.oldVelocity);
                    }
                }

                // Guns flagged to shatter on enemy hits break after any accepted hit, whether it
                // killed or stunned.
                if (gun.shattersOnEnemyHit)
                {
                    gun.Shatter(false);
                }
            }
        }
    }

    public void TakeDownAttackReaction(Vector3 pushDirection)
    {
        // Takedowns kill once the reduced hitpoint count reaches zero or below, unlike the gun
        // path, which needs below zero. An armored part never dies this way and falls to the stun
        // branch.
        if (_body.controller.ReduceAndGetStunHitpointCount() <= 0 && !BodyPartMeshCutter.IsArmored)
        {
            if (TutorialManager.CURRENT != null)
            {
                TutorialManager.CURRENT.SetPlayerKnowledge("takedown", true);
            }

            _body.Kill();

            Debug.DrawRay(_body.head.transform.position, pushDirection.normalized*1f, Color.magenta, 10f);

            // push

            GameObject attachForceTo = gameObject;
            float blowUpProbability = 0f;
            // A hit on a shin or forearm pushes the thigh or upper arm above it and gives a 25%
            // chance of shattering. A head hit pushes the head with a 50% chance. Any other part
            // is pushed itself and never shatters.
            switch (BodyPartMeshCutter.PartId)
            {
                case BodyMeshCutter.BodyPart.LeftShin:
                    attachForceTo = BodyPartMeshCutter.Parent.GetBodyPart(BodyMeshCutter.BodyPart.LeftThigh).RigidBodies[0].gameObject;
                    blowUpProbability = 0.25f;
                    break;
                case BodyMeshCutter.BodyPart.RightShin:
                    attachForceTo = BodyPartMeshCutter.Parent.GetBodyPart(BodyMeshCutter.BodyPart.RightThigh).RigidBodies[0].gameObject;
                    blowUpProbability = 0.25f;
                    break;
                case BodyMeshCutter.BodyPart.LeftForearm:
                    attachForceTo = BodyPartMeshCutter.Parent.GetBodyPart(BodyMeshCutter.BodyPart.LeftUpperArm).RigidBodies[0].gameObject;
                    blowUpProbability = 0.25f;
                    break;
                case BodyMeshCutter.BodyPart.RightForearm:
                    attachForceTo = BodyPartMeshCutter.Parent.GetBodyPart(BodyMeshCutter.BodyPart.RightUpperArm).RigidBodies[0].gameObject;
                    blowUpProbability = 0.25f;
                    break;
                case BodyMeshCutter.BodyPart.Head:
                    blowUpProbability = 0.5f;
                    break;
            }

            if (Random.Range(0f, 1f) < blowUpProbability)
            {
                BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, true);
            }

            // move the body part parent
            var shinConstantForce = attachForceTo.GetComponent<ConstantForce>();
            if (shinConstantForce == null)
            {
                shinConstantForce = attachForceTo.AddComponent<ConstantForce>();
            }
            // A mostly forward vector with small random sideways and vertical jitter. As a Vector4
            // with w 0, the matrix applies only the camera's rotation and scale, so the push
            // points away from the camera.
            Vector3 forceDirection = new Vector3(Random.Range(-0.15f, 0.15f), Random.Range(-0.25f, 0.25f), 1f);
            forceDirection.Normalize();
            forceDirection = CameraManager.Instance.StandardCameraTransform.localToWorldMatrix * forceDirection;

            // 2500 for 0.1 s gives a short, hard shove rather than the one-second pushes used by
            // the other reactions.
            shinConstantForce.force = forceDirection * 2500f;
            Destroy(shinConstantForce, 0.1f);

            // Takedown particles are parented to this part and follow it through CopyTransform.
            GameObject takedownParticles = StaticParticles.InstantiateParticles(BodyPartMeshCutter.Parent.Particles, transform.position, transform.rotation, transform);
            CopyTransform copyTrans = takedownParticles.AddComponent<CopyTransform>();
            copyTrans.Parent = gameObject;
        }
        else
        {
            if (TutorialManager.CURRENT != null)
            {
                TutorialManager.CURRENT.SetPlayerKnowledge("takedown", true);
            }

            // A second stun in the same frame still calls Stun but skips the particle effect.
            if (!_body.stunnedThisFrame)
            {
                StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);
            }

            _body.Stun(pushDirection);
        }
    }

    public void ExploadReaction(Vector3 forceValue)
    {
        // The blast direction is kept but its strength is fixed at 50, so pieces get 0.5 and the
        // part gets 50 for one second.
        forceValue = forceValue.normalized * 50f;
        // different hit reaction for bodyparts different than Shin and Torso
        if (RemoveBodyPartOnBulletCollision)
        {
            List<GameObject> bodyPieces = BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, !_body.controller.IsCivilian());

            for (int i = 0; i < bodyPieces.Count; i++)
            {
                var bodyPart = bodyPieces[i];
                var constantForce = bodyPart.GetComponent<ConstantForce>();
                if (constantForce == null)
                {
                    constantForce = bodyPart.AddComponent<ConstantForce>();
                }

                constantForce.force = (forceValue) / 100f;
                Destroy(constantForce, 1f);
            }
        }

        // affect ragdoll
        var thisBodyConstantForce = gameObject.GetComponent<ConstantForce>();
        if (thisBodyConstantForce == null)
        {
            thisBodyConstantForce = gameObject.AddComponent<ConstantForce>();
        }

        thisBodyConstantForce.force = forceValue;
        Destroy(thisBodyConstantForce, 1f);
        // Kill here receives no collider or bullet.
        _body.Kill();
        _body.ResetVelocities();
    }

    public void MeleeeAttackReaction(ShardsChunk.DamageMode damageMode, Vector3 pushDirection)
    {
        if (VRModifiers.Instance.HeadshotOnly && BodyPartMeshCutter.PartId != BodyMeshCutter.BodyPart.Head)
            return;

        // Civilians cannot be stunned by melee. A Stun request is turned into a Kill.
        if (_body.controller.IsCivilian() && damageMode == ShardsChunk.DamageMode.Stun)
            damageMode = ShardsChunk.DamageMode.Kill;

        switch (damageMode)
        {
            case ShardsChunk.DamageMode.Kill:
                {
                    // An armored part loses its armor and stuns a body that is not already
                    // stunned, instead of dying.
                    if (BodyPartMeshCutter.IsArmored)
                    {
                        BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.BreakArmor, true, true);
                        if (!_body.controller.IsStunned())
                        {
                            _body.Stun(pushDirection);
                            StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);
                        }
                    }
                    else
                    {
                        _body.Kill();
                        // push
                        var constantForce = _body.head.gameObject.GetComponent<ConstantForce>();
                        if (constantForce == null)
                        {
                            constantForce = _body.head.gameObject.AddComponent<ConstantForce>();
                        }

                        // Example: pushDirection (1, 0, 0) plus down (0, -1, 0) normalizes to
                        // about (0.71, -0.71, 0). Times 2500, this drives the head forward and
                        // down for 0.5 s.
                        constantForce.force = (pushDirection.normalized + Vector3.down).normalized * 2500f;
                        Destroy(constantForce, 0.5f);
                    }
                    break;
                }
            case ShardsChunk.DamageMode.Stun:
                if (!_body.stunnedThisFrame)
                {
                    StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);
                }
                _body.Stun(pushDirection);
                break;
            case ShardsChunk.DamageMode.Shatter:
                {
                    if (BodyPartMeshCutter.IsArmored)
                    {
                        BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.BreakArmor, true, true);
                        if (!_body.controller.IsStunned())
                        {
                            _body.Stun(pushDirection);
                            StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);
                        }
                    }
                    else
                    {
                        // pushDirection is not normalized here, so the push scales with the
                        // caller's vector length.
                        Vector3 force = pushDirection * 150f;

                        if (RemoveBodyPartOnBulletCollision)
                        {
                            List<GameObject> bodyPieces = new List<GameObject>();

                            // Only the head actually shatters. For every other part the list stays
                            // empty and the piece loop does nothing.
                            if (BodyPartMeshCutter.PartId == BodyMeshCutter.BodyPart.Head)
                            {
                                bodyPieces = BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Shatter, true, !_body.controller.IsCivilian());
                            }

                            for (int i = 0; i < bodyPieces.Count; i++)
                            {
                                var bodyPart = bodyPieces[i];
                                var constantForce = bodyPart.GetComponent<ConstantForce>();
                                if (constantForce == null)
                                {
                                    constantForce = bodyPart.AddComponent<ConstantForce>();
                                }

                                constantForce.force = (force) / 25f;
                                Destroy(constantForce, 1f);
                            }
                        }

                        StaticParticles.InstantiateParticles(_body.stunImpactParticles, transform.position, transform.rotation);

                        // affect ragdoll
                        var thisBodyConstantForce = gameObject.GetComponent<ConstantForce>();
                        if (thisBodyConstantForce == null)
                        {
                            thisBodyConstantForce = gameObject.AddComponent<ConstantForce>();
                        }
                        thisBodyConstantForce.force = force;
                        var body = gameObject.GetComponent<Rigidbody>();
                        if(body != null)
                        {
                            // The high drag is never reset, so this part stays sluggish for the
                            // rest of the ragdoll's life.
                            body.drag = 5f;
                        }
                        Destroy(thisBodyConstantForce, 1f);

                        _body.Kill(GetComponent<Collider>());
                        _body.ResetVelocities();
                    }
                    break;
                }
            case ShardsChunk.DamageMode.Cut:
                {
                    // Cut mode skips the HeadshotOnly-adjusted armor logic and goes straight to
                    // the katana reaction.
                    KatanaAttackReaction(pushDirection);
                    break;
                }
        }
    }

    public void KatanaAttackReaction(Vector3 pushDirection)
    {
        // A head hit cuts off the head, then spins it and throws it along pushDirection.
        if (isHead)
        {
            BodyPartMeshCutter.RemoveBodyPart(BodyPartMeshCutter.CutMode.Cut, true, !_body.controller.IsCivilian());

            var body = GetComponent<Rigidbody>();
            body.AddTorque(Random.insideUnitSphere * 50f);
            body.AddForce(pushDirection * 10f, ForceMode.Impulse);
        }
        else
        {
            // Any hit below the head cuts at the hips, whichever part was struck. The torso gets
            // its HDR animation phase set, and a head still attached is pushed 1000 for 0.1 s.
            var hips = BodyPartMeshCutter.Parent.GetBodyPart(BodyMeshCutter.BodyPart.Hips);
            if (hips != null)
            {
                BodyPartMeshCutter.Parent.GetBodyPart(BodyMeshCutter.BodyPart.Hips).RemoveBodyPart(BodyPartMeshCutter.CutMode.Cut, true, !_body.controller.IsCivilian());
            }

            var torso = BodyPartMeshCutter.Parent.GetBodyPart(BodyMeshCutter.BodyPart.Torso);
            if (torso != null)
            {
                torso.SetHDRAnimPhase();
            }
            var head = BodyPartMeshCutter.Parent.GetBodyPart(BodyMeshCutter.BodyPart.Head);
            if (head != null && !head.IsCutOff())
            {
                ConstantForce constantForce = _body.head.gameObject.GetComponent<ConstantForce>();
                if (constantForce == null)
                {
                    constantForce = _body.head.gameObject.AddComponent<ConstantForce>();
                }

                constantForce.force = (pushDirection.normalized) * 1000f;
                Destroy(constantForce, .1f);
            }
        }


        // Both branches end with Kill, including when this runs from OnTriggerEnter, which calls
        // Kill again afterwards.
        _body.Kill();
    }

    public void JumpedOnAttackReaction(Vector3 pushDirection, Bullet bullet = null)
    {
        if (VRModifiers.Instance.HeadshotOnly && BodyPartMeshCutter.PartId != BodyMeshCutter.BodyPart.Head)
            return;

        _body.Kill(null, bullet);
        // An impulse of 100 along the push direction, applied at the part's own position.
        partRigidbody.AddForceAtPosition(pushDirection.normalized * 100f, transform.position, ForceMode.Impulse);
    }


    public void ExplodeParent()
    {
        _body.Explode();
    }

    public BriraroAiBody GetBody()
    {
        return _body;
    }
}
