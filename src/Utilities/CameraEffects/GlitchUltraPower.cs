/*
 * Drives a finisher aimed through the camera. Update, given deltaTime by its caller, raycasts for
 * an enemy. When one is found and no finisher is running, Update ramps Value up and calls
 * AffectBody, which freezes time, locks the view on the enemy's head and teleports the player
 * there. After a delay, ExplodeBody blows up the body and schedules a return flight to
 * RestingPlace, which ends with HoverMode set if the player's ULTRA flag is still on. When no
 * enemy is targeted, Value decays and any pickup, glass or bullet passed as objectInFront is
 * shattered or sliced. effectProgressCurrent is tweened by these steps and pushed to the camera
 * effect on every Update.
 */
using System;
using UnityEngine;
using Utilities.CameraEffects;
using DG.Tweening;
using Assets.Scripts.Utilities;

namespace Utilities.CameraEffects
{
    class GlitchUltraPower
    {
        /// <summary>
        /// Holds the most recently constructed instance; each construction replaces it.
        /// </summary>
        public static GlitchUltraPower Instance;
        

        public GlitchUltraPower(CameraEffectsInterpolator interpolator, PlayerHand playerHand, float acceleration = 0.25f, float decceleration = 5f)
        {
            this.Interpolator = interpolator;
            this.Acceleration = acceleration;
            this.Decceleration = decceleration;
            this.PlayerHand = playerHand;

            // The resting place is found by scene object name. If it is missing, ReturnOverPyramid
            // schedules nothing.
            this.RestingPlace = GameObject.Find("HoverOverPyramidSpot");

            Instance = this;
        }

        /// <summary>
        /// Acceleration and Decceleration are the rates at which Speed grows, in the rising and
        /// falling branches of Update respectively.
        /// </summary>
        public float Acceleration { get; set; }
        public float Decceleration { get; set; }
        public float Value { get; protected set; }
        public float Speed { get; protected set; }

        public CameraEffectsInterpolator Interpolator { get; protected set; }
        public PlayerHand PlayerHand { get; protected set; }

        /// <summary>
        /// While this is set, Update takes the decay branch, so no second finisher starts until
        /// ExplodeBody clears it.
        /// </summary>
        private BriraroAiBody currentlyAnnihilatedEnemy;

        public GameObject RestingPlace;

        /// <summary>
        /// When true, GetEnemy leaves the Environment layer out of its mask, so geometry no longer
        /// blocks the enemy ray. It is cleared when a finisher starts and set at the end of the
        /// return flight.
        /// </summary>
        public bool HoverMode = false;

        AudioSource UltraKillSound;
        AudioSource UltraKillFlightStartSound;
        AudioSource UltraKillFlightReturnSound;
        AudioSource UltraKillFlightEndSound;

        [HideInInspector]
        public float effectProgressCurrent = 0;

        /// <summary>
        /// Tracks which branch ran on the previous frame, so Speed restarts from 0 whenever the
        /// branch switches.
        /// </summary>
        protected bool WasObjectInFront = false;

        public virtual void Update(float deltaTime, GameObject objectInFront = null, Vector3? point = null)
        {
            var enemy = this.GetEnemy();

            if (enemy != null && this.currentlyAnnihilatedEnemy == null)
            {
                if (!this.WasObjectInFront)
                {
                    this.Speed = 0;
                }

                // For example, with Acceleration 0.25 and deltaTime 0.02, the first frame gives
                // Speed 0.005 and raises Value by 0.0001.
                this.Speed += this.Acceleration * deltaTime;

                this.Value += this.Speed * deltaTime;

                this.WasObjectInFront = true;

                this.Value = Mathf.Clamp01(this.Value);

                // The Value has just been clamped to at least 0, so AffectBody runs on the first
                // frame an enemy is seen; the ramp does not delay it.
                if (this.Value >= 0)
                {
                    this.AffectBody(enemy);
                }
            }
            else
            {
                if (this.WasObjectInFront)
                {
                    this.Speed = 0;
                }

                // For example, with Decceleration 5 and deltaTime 0.02, the first decay frame
                // gives Speed 0.1 and lowers Value by 0.002. Later frames accelerate the drop.
                this.Speed += this.Decceleration * deltaTime;

                this.Value -= this.Speed * deltaTime;

                this.WasObjectInFront = false;

                // Objects in front are only affected in this branch, that is, when no enemy is
                // targeted or a finisher is already running. Each Affect method does nothing for a
                // null component.
                if (objectInFront != null)
                {
                    var gunPickup = objectInFront.GetComponent<GunPickup>();
                    // Falls back to the parent, for pickups whose collider sits on a child object.
                    if (gunPickup == null && objectInFront.transform.parent != null)
                    {
                        gunPickup = objectInFront.transform.parent.GetComponent<GunPickup>();
                    }

                    this.AffectGunPickup(gunPickup);
                    // Without a hit point, the glass scatters from the world origin.
                    this.AffectGlass(objectInFront.GetComponent<BreakGlass>(), point == null ? Vector3.zero : point.Value);
                    this.AffectBullet(objectInFront.GetComponent<Bullet>());
                }
            }

            this.Value = Mathf.Clamp01(this.Value);

            // The current progress is pushed on every frame, including while tweens run during
            // frozen time.
            MonoBehaviourSingleton<CameraEffectsManager>.Instance["UltraPunchUpdateExternally"].SetTimeAndUpdate(effectProgressCurrent);
        }

        protected virtual bool AffectBullet(Bullet bullet)
        {
            if (bullet != null)
            {
                // The bullet is sliced along the world up axis.
                bullet.SliceInHalf(Vector3.up, 0);

                MonoBehaviourSingleton<PlayerActionsBase>.Instance.ShakeGlowReaction(0.5f);

                return true;
            }

            return false;
        }

        protected virtual bool AffectGunPickup(GunPickup gunPickup)
        {
            if (gunPickup != null)
            {
                MonoBehaviourSingleton<PlayerActionsBase>.Instance.ShakeGlowReaction(0.5f);

                gunPickup.Shatter(false);

                return true;
            }

            return false;
        }

        protected virtual bool AffectGlass(BreakGlass glass, Vector3 point)
        {
            if (glass != null)
            {
                glass.Break();
                // The scatter push follows the crosshair ray, scaled to a length of 20.
                glass.InitRadialScattering(point, CameraManager.Instance.GetCrosshairRay().direction * 20);

                MonoBehaviourSingleton<PlayerActionsBase>.Instance.ShakeGlowReaction(0.1f);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts a finisher only on a living enemy that has a controller, and returns true when
        /// one starts.
        /// </summary>
        protected virtual bool AffectBody(BriraroAiBody body)
        {
            if (body != null && body.controller != null && !body.controller.IsDead)
            {
                UltraKillFlightStartSound = MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["UltraKillFlightStart"], null, 0.4f,
                    MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, false, false);

                MonoBehaviourSingleton<PlayerControllerBase>.Instance.Stop();

                this.currentlyAnnihilatedEnemy = body;
                HoverMode = false;

                // Game time is frozen here. The progress tweens use SetUpdate(true), so they still
                // advance on unscaled time.
                TimeControl.forcedTimeScale = 0f;

                MonoBehaviourSingleton<CameraEffectsManager>.Instance["StaticPunch"].Play();

                // Cancelling a pending return keeps it from teleporting the player away in the
                // middle of the finisher.
                if (ReturnOverPyramidHandle != -1)
                {
                    MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Cancel(ReturnOverPyramidHandle);
                }

                MonoBehaviourSingleton<PlayerActionsBase>.Instance.KillsByJumping = false;

                PlayerActions.duration = 0.5f;

                LevelFlowControl.Instance.LockPlayerLookAt(body.head.transform, true, 0.4f);

                // The destination is half a unit back from the enemy's head along the camera's
                // forward direction.
                PlayerActions.Teleport(body.head.transform.position - CameraManager.Instance.StandardCameraTransform.forward * 0.5f, body.head.transform.position, false, Ease.InOutExpo);

                if (this.effectTween != null)
                    this.effectTween.Kill();

                // The tween target drops by 0.1 for each enemy: 3 enemies give 0.7, and 12 give
                // -0.2.
                var peacePos = 1 - (LevelFlowControl.Instance.GetCurrentEnemyCountWithSpawners() * 0.1f);

                // The tween lasts 0.5 × 0.75 = 0.375 seconds, the same delay after which
                // ExplodeBody is called below.
                this.effectTween = DOTween.To(() => effectProgressCurrent,
                    x => effectProgressCurrent = x,
                    peacePos,
                    PlayerActions.duration * 0.75f
                    ).SetEase(Ease.InOutBounce).SetUpdate(true);

                MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() =>
                {
                    ExplodeBody(body);
                    TimeControl.GetNewSimplifiedTimeShifter(0.5f, 1f);

                    LevelFlowControl.Instance.ReleasePlayerLookAt();
                    PlayerLookater.GetInstance().LookAtMePlayer(body.head.transform.position);

                }, PlayerActions.duration * 0.75f, true);

                return true;
            }

            return false;
        }

        protected virtual void ExplodeBody(BriraroAiBody body)
        {
            // The enemy is rechecked because it may have died during the delay. The finisher slot
            // is cleared in every case, so Update can target again.
            if (body != null && body.controller != null && !body.controller.IsDead)
            {
                UltraKillSound = MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["UltraKill"], null, 0.3f,
                    MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, false, false);

                // The pitch randomizer is attached to the object of this sound's AudioSource, so
                // it affects only this playback.
                var pitchRandomizer = UltraKillSound.gameObject.AddComponent<RandomizePitchOnStart>();

                pitchRandomizer.PitchRandomization = 0.7f;

                body.Explode(true);

                if (this.effectTween != null)
                    this.effectTween.Kill();

                float target = 0;

                this.effectTween = DOTween.To(() => effectProgressCurrent,
                        x => effectProgressCurrent = x,
                        target,
                        PlayerActions.duration * 0.75f
                ).SetEase(Ease.InOutBounce).SetUpdate(true);

                LevelFlowControl.Instance.ReleasePlayerLookAt();

                // Time runs at 0.2 speed until the return flight ends and freezes it again.
                TimeControl.forcedTimeScale = 0.2f;

                // send back

                ReturnOverPyramid(true);

                // Resets the camera effect to 0 at once, while the tween also heads to 0.
                MonoBehaviourSingleton<CameraEffectsManager>.Instance["UltraPunchUpdateExternally"].SetTimeAndUpdate(0);
            }

            this.currentlyAnnihilatedEnemy = null;
        }

        /// <summary>
        /// A value of -1 means no return flight has been scheduled.
        /// </summary>
        int ReturnOverPyramidHandle = -1;
        Tweener effectTween = null;

        /// <summary>
        /// Cancels any earlier return and schedules a new one to start after 1 second. The flight
        /// is skipped if the player's ULTRA flag is off by then.
        /// </summary>
        public void ReturnOverPyramid(bool withSound = true)
        {
            if (ReturnOverPyramidHandle != -1)
            {
                MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Cancel(ReturnOverPyramidHandle);
            }

            if (RestingPlace != null)
            {
                ReturnOverPyramidHandle = MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() =>
                {
                    if (!MonoBehaviourSingleton<PlayerActionsBase>.Instance.ULTRA)
                    {
                        return;
                    }

                    if (withSound)
                    {
                        UltraKillFlightReturnSound = MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["UltraKillFlightReturn"], null, 1,
                            MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, false, false);
                    }

                    MonoBehaviourSingleton<PlayerControllerBase>.Instance.Stop();

                    // With a duration of 0.75, the end sound starts 0.85 × 0.75 ≈ 0.64 seconds
                    // into the flight. At 0.75 seconds, time freezes, the view is released and
                    // HoverMode turns on.
                    PlayerActions.duration = 0.75f;

                    // The look target is 5 units ahead of the player along the camera's forward
                    // direction, read when this delayed call runs.
                    LevelFlowControl.Instance.LockPlayerLookAt(MonoBehaviourSingleton<PlayerActionsBase>.Instance.transform.position + CameraManager.Instance.StandardCameraTransform.forward * 5, false, 1);
                    PlayerActions.Teleport(RestingPlace.transform.position, MonoBehaviourSingleton<PlayerActionsBase>.Instance.transform.position + CameraManager.Instance.StandardCameraTransform.forward * 5, false, Ease.InExpo);

                    if (withSound)
                    {
                        MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() =>
                        {
                            // The return sound fades out over 0.2 seconds, just as the end sound
                            // starts.
                            var fadeout = UltraKillFlightReturnSound.gameObject.AddComponent<AudioFadeOutAndDestroy>();

                            fadeout.fadeoutTime = 0.2f;

                            UltraKillFlightEndSound = MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["UltraKillFlightEnd"], null, 0.2f,
                                MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, false, false);
                        }, PlayerActions.duration * 0.85f, true);
                    }

                    MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() =>
                    {
                        TimeControl.forcedTimeScale = 0f;
                        LevelFlowControl.Instance.ReleasePlayerLookAt();
                        PlayerLookater.GetInstance().LookAtMePlayer(MonoBehaviourSingleton<PlayerActionsBase>.Instance.transform.position + CameraManager.Instance.StandardCameraTransform.forward * 5);
                        HoverMode = true;

                    }, PlayerActions.duration, true);

                }, 1f, true);
            }
        }

        /// <summary>
        /// Casts a 40-unit ray from the current camera. It returns null when the ray hits nothing,
        /// hits environment first, or hits an enemy-layer collider without a BriraroAiBodyPart.
        /// </summary>
        protected BriraroAiBody GetEnemy()
        {
            BriraroAiBody target = null;

            // The layer index is turned into a single-bit mask, and Environment is OR-ed in below.
            LayerMask layerMask = 1 << LayerMask.NameToLayer("Enemies");

            if (!HoverMode)
            {
                layerMask |= 1 << LayerMask.NameToLayer("Environment");
            }

            RaycastHit raycastHit = default(RaycastHit);

            if (Physics.Raycast(CameraManager.Instance.CurrentCameraTransform.position, CameraManager.Instance.CurrentCameraTransform.forward, out raycastHit, 40f, layerMask))
            {
                if (raycastHit.collider.transform.gameObject.layer == LayerMask.NameToLayer("Enemies"))
                {
                    var bodyPart = raycastHit.collider.gameObject.GetComponent<BriraroAiBodyPart>();

                    if (bodyPart != null)
                    {
                        target = bodyPart.GetBody();
                    }
                }
            }

            return target;
        }
    }
}
