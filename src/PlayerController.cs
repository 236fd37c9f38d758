/*
 * Moves the player's CharacterController each frame from input summed over all InControl devices,
 * handling grounding, ground and air movement, jumping, gravity, a drunk-walk variant, chain and
 * point constraints, and slow-motion time shifting. Update runs grounding first, then
 * UpdateMovement unless Stop has locked control, then a periodic velocity sample read through
 * GetEstimatedVelocity. isRaycastGrounded decides grounding with downward ray and sphere casts
 * against groundLayers and may snap the player onto the ground. UpdateMovement builds velocity in
 * the Forward child's frame, rotates it to world space, subtracts MovementOffset and hands the
 * step to controller.Move. Init must run before Update, since it resolves the controller, the
 * Forward child and both time shifters.
 */
using UnityEngine;
using System;
using Assets.Scripts.Utilities;
using Utilities.CameraEffects;
using InControl;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

[AddComponentMenu("SUPERHOT/Player/Player Controller")]
[RequireComponent(typeof(CharacterController))]
public class PlayerController : PlayerControllerBase
{
    protected CharacterController controller = null;
    protected CameraManager cameraManager = null;
    protected HandManager hand = null;
    protected Transform direction = null;
    
    public bool keyboardMode = true;
    public float topSpeed = 3.0f;
    public float airAcceleration = 0.2f;
    public float airDamping = 0.05f;

    public float jumpForce = 7f;
    /// <summary>
    /// For this many seconds after a jump, the airborne target speed is multiplied: 3 × 1.5 = 4.5
    /// instead of 3 with defaults.
    /// </summary>
    private float jumpSpeedupDuration = 0.5f;
    private float jumpSpeedupMultiplier = 1.5f;
    [HideInInspector]
    public Vector3 velocity = Vector3.zero;
    /// <summary>
    /// Set far in the past so every time-since-jump window (slow-motion delay, air speed-up,
    /// grounding suspension) is already closed at startup.
    /// </summary>
    private float lastJumpTime = -1999;
    /// <summary>
    /// Armed only while jump input is fully released; a ground jump needs it, so holding the button
    /// does not chain jumps on landing.
    /// </summary>
    private bool jumpUnclicked = true;
    private bool allowSlomoJump = true;
    public float jumpDuration = 0.2f;
    /// <summary>
    /// Airborne slow motion waits this long after the last jump, so a fresh jump does not slow time
    /// at once.
    /// </summary>
    private float noSlomoJumpTime = 0.12f;
    /// <summary>
    /// Also serves as a marker: the release branch only clears TimeControl.forcedTimeScale while it
    /// still equals this value.
    /// </summary>
    private float forcedTimescaleOnSlomoJump = 0.15f;
    private bool canAlterTimescale = true;
    public float skinWidth = 0.05f;

    public LayerMask groundLayers; //this is what we can touch to land on
    private float speedMultiplier = 1f;
    public Vector3 PositionOnGround;
    /// <summary>
    /// Vector3.zero switches the lock off; any other value constrains movement relative to that
    /// point.
    /// </summary>
    public Vector3 LockMovementTowardPoint = Vector3.zero;
    public bool JumpingEnabled = true;

    public bool ChainControlled = false;
    public Transform ChainOrigin;
    public Transform FirstChainLink;

    public bool BrokenControls = false;
    private bool InvertY = false;
    public bool cameraDollyMode = false;
    private bool lockControl = false;
    private bool pendingJump = false;

    private bool _inMotion = false;
    private InstantTimeShifter _movementTimeShifter = null;
    private InstantTimeShifter _jumpTimeShifter = null;

    public AudioSource FallingSoundSource = null;
    public float DrunkLookXScale = 15f;
    public float DrunkLookXFreq = 10f;
    protected float DrunkRandomX = 0.0f;
    protected float DrunkRandomY = 0.0f;
    public float DrunkRandomSpeed = 1.0f;
    public float DrunkLookYScale = 0.5f;
    public float DrunkLookYFreq = 50f;
    public float DrunkLookZFreq = 50f;
    public float DrunkLookZScale = 0.5f;
    protected float DrunkVelocityY = 0.0f;
    protected float DrunkY = 0.0f;


    private float flightTime = 0.0f;
    private float jumpingMaxVolume = 0.15f;
    private float jumpingFadeSpeed = 15f;
    private AudioSource jumpingSound = null;
    private float jumpingSoundCurrentVolume = 0f;
    private float jumpingSoundTargetVolume = 0f;

    //velocity estimation
    protected Vector3 prevPosition = Vector3.zero; //position - previous frame's position
    protected Vector3 estimatedVelocity = Vector3.zero;
    protected float timeSinceLastVelocityEstimation = 0f;
    protected float velocityEstimationFrequency = 0.25f;

    private bool groundedPreviousFrame = false;

    private Utilities.CameraEffects.CameraEffectsInterpolator jumpingInterpolator = null;

    private Vector3 topSphere;
    private Vector3 bottomSphere;

    #region init
    public override void Init()
    {
        controller = this.GetComponent<CharacterController>();
        cameraManager = GetComponent<CameraManager>();
        hand = GetComponent<HandManager>();

        PlayerControlled = false;

        // Movement is rotated by this child's rotation every frame, so it has to be present before
        // UpdateMovement runs.
        direction = transform.FindChild("Forward");
        if (direction == null)
        {
            Debug.LogWarning("Forward direction not found under the Player Controller!");
        }

        // Movement and airborne state each drive their own shifter; UpdateMovement writes both
        // CurrentTimeModifier values every frame.
        _movementTimeShifter = TimeControl.GetNewAsymmetricSmoothLinearInstantTimeShifter(0.025f, 0.5f);
        _jumpTimeShifter = TimeControl.GetNewAsymmetricSmoothLinearInstantTimeShifter(0.5f, 0.9f);

        PositionOnGround = this.transform.position;
        InvertY = (bool) SaveManager.Instance.GetValue("invertMouse", false);
        CameraLook.InvertY = InvertY;

        // The loop starts at volume 0 and keeps running; UpdateMovement fades it toward
        // jumpingSoundTargetVolume.
        jumpingSound = MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["JumpingLoop"], null, jumpingSoundCurrentVolume, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment, 128, false, true, true);
        jumpingSound.pitch = 0.25f;
    }

    public override Vector3 GetEstimatedVelocity()
    {
        return estimatedVelocity;
    }
	
    void Start () {
        prevPosition = transform.position;
    }
    #endregion
    #region update loop
    void Update ()
    {
        // Skips grounding, movement and velocity sampling for the frame, so prevPosition is not
        // refreshed either.
        if (MonoBehaviourSingleton<PlayerActionsBase>.Instance.WydmuszkaMode)
        {
            return;
        }

        //check if we're on the ground
        UpdateGrounding();

        if(!lockControl)
            UpdateMovement();

        // Guards the division below and leaves prevPosition untouched while time is stopped.
        if (Time.deltaTime != 0)
        {
            timeSinceLastVelocityEstimation += Time.deltaTime;
            if (timeSinceLastVelocityEstimation >= velocityEstimationFrequency)
            {
                // prevPosition is refreshed every frame, so this is the last frame's displacement
                // over its duration, taken once per 0.25 s: 0.05 units in 0.016 s gives about 3.1
                // units/s.
                estimatedVelocity = (transform.position - prevPosition)/Time.deltaTime;
                timeSinceLastVelocityEstimation = 0.0f;
            }
            prevPosition = transform.position;
        }
    }
    #endregion
    #region grounding code
    private void UpdateGrounding()
    {
        groundedPreviousFrame = IsGrounded;
        IsGrounded = isRaycastGrounded();
    }
    #endregion

    #region movement
    private void UpdateMovement()
    {
        // With POWER on, depth 0.2 shrinks the time modifiers and timeScale 5 multiplies ground
        // speed; otherwise both are 1. Example: topSpeed 3 walks at 15 with POWER.
        float depth = 0.2f;

        if (!MonoBehaviourSingleton<GameplayModifiers>.Instance.POWER)
            depth = 1f;

        float timeScale = (1f / depth);

        // The Jumping interpolator is looked up on the first call; play and stop toggling starts
        // from the next frame.
        if (jumpingInterpolator == null)
        {
            jumpingInterpolator = MonoBehaviourSingleton<Utilities.CameraEffects.CameraEffectsManager>.Instance["Jumping"];
        }
        else
        {
            if (!IsGrounded && jumpingInterpolator.State != InterpolatorState.Playing)
            {
                jumpingInterpolator.Play();
            }
            else if(IsGrounded && jumpingInterpolator.State == InterpolatorState.Playing)
            {
                jumpingInterpolator.Stop();
            }
        }

        if (IsGrounded && !groundedPreviousFrame)
        {
            MonoBehaviourSingleton<CameraEffectsManager>.Instance["LandingPunch"].Play();

            // Landing sounds need the falling loop to be running, which starts on the first
            // airborne frame when FallingSoundSource is set.
            if(FallingSoundSource != null && FallingSoundSource.isPlaying)
            {
                FallingSoundSource.Stop();
                float volume = 0.0f;

                // Volume by air time: 0.5 s or more gives 0.7 plus a shatter sound, 0.2 to 0.5 s
                // uses the time itself (0.3 s gives 0.3), shorter gives 0.01.
                if (flightTime >= 0.5f)
                {
                    volume = 0.7f;

                    var hitSound = MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["Sounds/shatterable_shatter"], null, 0.5f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment, 128, true);
                    MonoBehaviourSingleton<AudioManager>.Instance.FadeoutAndDestroy(hitSound.gameObject, 0.5f);
                }
                else if (flightTime >= 0.2f && flightTime < 0.5f)
                {
                    volume = Mathf.Clamp(flightTime, 0.01f, 0.5f);
                }
                else
                {
                    volume = 0.01f;
                }

                // No landing punch while an AppAsciiGame instance exists; the same check guards
                // the jump sound.
                if (AppAsciiGame.Instance == null)
                {
                    MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["LandingPunch"], null, volume, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment, 128, true).gameObject.AddComponent<RandomizePitchOnStart>();
                }

                flightTime = 0.0f;
            }
        }

        float horizontal = 0f;
        float vertical = 0f;

        float swap;
        // Input from every device is summed, so two devices pushing the same way add up before the
        // clamp below.
        for (int i = 0; i < InputManager.Devices.Count; i++)
        {
            InputDevice device = InputManager.Devices[i];

            // Non-keyboard sticks are squared keeping their sign, for finer control near the
            // centre: 0.5 becomes 0.25, −0.5 becomes −0.25; keyboard values pass through.
            horizontal +=
                (device.Name != "Keyboard/Mouse") ?
                Mathf.Pow(Mathf.Abs(device.LeftStickX), 2f) * Mathf.Sign(device.LeftStickX) :
                device.LeftStickX;
            vertical +=
                (device.Name != "Keyboard/Mouse") ?
                Mathf.Pow(Mathf.Abs(device.LeftStickY), 2f) * Mathf.Sign(device.LeftStickY) :
                device.LeftStickY;
        }

        if (BrokenControls) 
        {
            swap = vertical;
            vertical = horizontal;
            horizontal = swap;
        }

        // Without player control the input is zeroed, but gravity, air drift and the move itself
        // still run.
        if (!PlayerControlled)
        {
            horizontal = 0f;
            vertical = 0f;
        }

        float verticalVelocity = velocity.y;
        Vector2 inputVector = new Vector2(horizontal, vertical);
        // Diagonal keyboard input gives about 1.41 and is clamped to 1. This magnitude feeds only
        // the tutorial flag, the time modifier and the motion state; velocity uses the normalized
        // direction.
        float movementMagnitude = inputVector.magnitude;
        if (movementMagnitude > 0.1f)
        {
            TutorialManager.CURRENT.SetPlayerKnowledge("walking", true);
        }
        movementMagnitude = Mathf.Clamp(movementMagnitude, -1f, 1f);

        // Halves only the time modifier and motion-state input; walking speed is unchanged.
        if (cameraDollyMode)
        {
            movementMagnitude /= 2f;
        }

        bool btn = (InputManager.ActiveDevice.Button1.IsPressed || InputManager.ActiveDevice.LeftTrigger > 0.5f) && !MonoBehaviourSingleton<PlayerActionsBase>.Instance.BlockPlayerActions;

        // Re-arms jumping only on a full release; while actions are blocked the armed state is
        // left as it was.
        if (!InputManager.ActiveDevice.Button1.IsPressed && InputManager.ActiveDevice.LeftTrigger <= 0.5f && !MonoBehaviourSingleton<PlayerActionsBase>.Instance.BlockPlayerActions) 
        {
            this.jumpUnclicked = true;
        }

        // Holding jump in the air, more than noSlomoJumpTime after the last jump and without
        // BreakSlomoJump, forces time scale 0.15 if no other forced scale is set (−1) and
        // noSlomoJump is off; the movement shifter is reset on every such frame.
        float timeSinceLastJump = Time.time - lastJumpTime;
        //CONTROL (JUMPING)
        if (!IsGrounded && btn && timeSinceLastJump > noSlomoJumpTime && allowSlomoJump) 
        {
            //jumping makes the slow mo
            if (TimeControl.forcedTimeScale == -1 && !MonoBehaviourSingleton<GameplayModifiers>.Instance.noSlomoJump)
            {
                TimeControl.forcedTimeScale = forcedTimescaleOnSlomoJump;
                jumpingSoundTargetVolume = jumpingMaxVolume;
            }

            _movementTimeShifter.Reset(0);
        } 
        else if (TimeControl.forcedTimeScale == forcedTimescaleOnSlomoJump) 
        {
            // Releasing or landing only undoes a forced scale that this code set.
            TimeControl.forcedTimeScale = -1;
            jumpingSoundTargetVolume = 0f;
        }

        if (canAlterTimescale)
        {
            // Full stick with POWER gives 0.2; the jump shifter gets 0.75 × depth in the air and 0
            // on the ground.
            _movementTimeShifter.CurrentTimeModifier = movementMagnitude * depth;
            _jumpTimeShifter.CurrentTimeModifier = !IsGrounded ? 0.75f * depth : 0f;
        }

        //movement when on ground
        if(IsGrounded)
        {
            // Landing re-enables airborne slow motion after BreakSlomoJump.
            allowSlomoJump = true;

            //Move normally
            if(!DrunkMode)
            {
                // Any non-zero input is normalized, so walking is at full speed in the input
                // direction and vertical speed is cleared: 3 × 1.1 with FasterMovement gives 3.3,
                // before speedMultiplier and timeScale.
                velocity = new Vector3(horizontal, 0f, vertical).normalized * topSpeed * (!MonoBehaviourSingleton<GameplayModifiers>.Instance.FasterMovement ? 1f : 1.1f) * speedMultiplier * timeScale;
            }
            else //move drunk
            {
                // Drunk walk: speed decays by half of topSpeedTemp per second, snaps to zero under
                // 0.1, then gains a full-speed push in the input direction and is capped at
                // topSpeedTemp, so direction changes lag.
                float topSpeedTemp = topSpeed * (!MonoBehaviourSingleton<GameplayModifiers>.Instance.FasterMovement ? 1f : 1.1f) * speedMultiplier * timeScale;
                velocity += -velocity * topSpeedTemp * 0.5f * Time.deltaTime;

                if(velocity.magnitude < 0.1f)
                {
                    velocity = Vector3.zero;
                }

                velocity += new Vector3(horizontal, 0f, vertical).normalized * topSpeedTemp;

                if(velocity.magnitude > topSpeedTemp)
                {
                    velocity = velocity.normalized * topSpeedTemp;
                }

                // In drunk mode the time modifier follows actual speed rather than stick
                // magnitude.
                _movementTimeShifter.CurrentTimeModifier = velocity.magnitude * depth;

                float fwdP = velocity.magnitude / topSpeedTemp;

                // Bounded random walk in 0 to 1 that scales the camera sway; the sway also grows
                // with speed and oscillates with real time.
                DrunkRandomX += (Random.Range(-1f, 1f) > 0f ? -1f : 1f) * DrunkRandomSpeed * Time.deltaTime;
                DrunkRandomX = Mathf.Clamp(DrunkRandomX, 0f, 1f);
                
                CameraLook.CameraLookY.rotationY += -(velocity.magnitude) * DrunkLookYScale * Time.deltaTime * Mathf.Sin(Time.realtimeSinceStartup * DrunkLookYFreq) * DrunkRandomX;

                DrunkRandomY += (Random.Range(-1f, 1f) > 0f ? -1f : 1f) * DrunkRandomSpeed * Time.deltaTime;
                DrunkRandomY = Mathf.Clamp(DrunkRandomY, 0f, 1f);
                CameraLook.CameraLookX.transform.Rotate(0f, -(velocity.magnitude) * DrunkLookXScale * Time.deltaTime * Mathf.Cos(Time.realtimeSinceStartup * DrunkLookXFreq) * DrunkRandomX, 0f);
            }

            //jump
            if (btn && this.jumpUnclicked)
            {
                this.jumpUnclicked = false;
                lastJumpTime = Time.time;
                velocity.y += jumpForce * gravityModifier * 0.4f;

                TutorialManager.CURRENT.SetPlayerKnowledge("JUMP", true);

                if (AppAsciiGame.Instance == null)
                {
                    MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["JumpingPunch"], null, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment);
                }
            }
        }
        else //movement and velocity when in mid-air/jumping
        {
            // Air control blends 5% of the new target with 95% of the previous velocity scaled by
            // 0.99, then adds airAcceleration along the input. With no input, a horizontal speed
            // of 3 becomes about 2.82 and vertical speed keeps about 99% before gravity.
            Vector3 prevVel = velocity;

            // speedMultiplier and timeScale do not apply in the air; only the post-jump speed-up
            // does.
            velocity = new Vector3(horizontal, 0f, vertical).normalized * topSpeed * GetJumpSpeedMultiplier();

            velocity.y = verticalVelocity;

            float damping = 0.05f;

            prevVel *= 0.99f;

            velocity *= damping;
            velocity += prevVel * (1f - damping);

            velocity += new Vector3(horizontal, 0f, vertical).normalized * airAcceleration;
        }

        // Any press disarms jumping until the button is fully released.
        if(btn)
        {
            jumpUnclicked = false;
        }

        //CONTROL (GRAVITY)
        if (!IsGrounded)
        {
            flightTime += Time.deltaTime;

            velocity.y += Physics.gravity.y * gravityModifier * Time.deltaTime;

            // Falling volume maps vertical speed linearly from 0 (volume 0) to −70 (volume 0.05):
            // −35 gives 0.025, and rising speeds come out negative and clamp to 0.
            float prevVelocity = 0f;
            float prevVelocity2 = -70f;
            float prevVolume = 0f;
            float targetVolume = 0.05f;

            // The first airborne frame only starts the loop; its volume is set from the next frame
            // on.
            if (FallingSoundSource != null && !FallingSoundSource.isPlaying)
            {
                FallingSoundSource.loop = true;
                FallingSoundSource.outputAudioMixerGroup = MonoBehaviourSingleton<AudioManager>.Instance.mixerSfxEnvironment;
                FallingSoundSource.Play();
            }
            else if (FallingSoundSource != null && FallingSoundSource.isPlaying)
            {
                float newVolm = (velocity.y - prevVelocity) * (targetVolume - prevVolume) / (prevVelocity2 - prevVelocity) + prevVolume;
                FallingSoundSource.volume = Mathf.Clamp(newVolm, 0f, 1f);
            }
        }

        //MOVEMENT EXECUTION
        Vector3 movement = direction.rotation * velocity * Time.deltaTime;

        //CHAINS
        if (ChainControlled && FirstChainLink != null)
        {
            // Chain: the part of the step along the link-to-player line is taken, and if it would
            // carry the player farther from the first link it is subtracted, scaled by
            // ChainForceMeter.Distance. Its vertical part is cut to an eighth in the air and
            // dropped on the ground.
            Vector3 playerVector = transform.position - FirstChainLink.position;
            float angleDiff = Vector3.Angle(playerVector, movement);

            Vector3 planeV = playerVector.normalized * Vector3.Dot(playerVector.normalized, movement);

            if ((transform.position + planeV - FirstChainLink.position).magnitude > playerVector.magnitude)
            {
                if (!IsGrounded)
                {
                    planeV.y = planeV.y / 8f;
                }
                else
                {
                    planeV.y = 0f;
                }

                movement -= planeV * ChainForceMeter.Distance * 1f;
            }
        }

        if (LockMovementTowardPoint != Vector3.zero)
        {
            // Point lock: a step more than 90° from the outward vector heads toward the point and
            // is reduced to its radial part; any other step is cancelled. The vertical part is
            // restored either way, so gravity and jumps still act.
            Vector3 playerVector = transform.position - LockMovementTowardPoint;
            Vector3 planeV = playerVector.normalized * Vector3.Dot(playerVector.normalized, movement);
            float angleDiff = Vector3.Angle(playerVector, movement);

            Debug.DrawRay(transform.position, movement * 10, Color.red);
            Debug.DrawRay(transform.position, planeV * 10, Color.blue);

            float yv = movement.y;

            if (angleDiff > 90)
            {
                movement = planeV;
            }
            else
            {
                movement = Vector3.zero;
            }

            movement.y = yv;
        }

        // MovementOffset is used once: subtracted from this move, then cleared.
        movement -= MovementOffset;
        controller.Move(movement);
        LastFrameMovement = movement;
        MovementOffset = Vector3.zero;

        // The gap between 0.09 and 0.11 keeps the motion state from flickering around a single
        // threshold.
        if (_inMotion == true)
        {
            if (movementMagnitude < 0.09f)
            {
                this.ExitMotionEffects();
            }
        }
        else if (movementMagnitude > 0.11f)
        {
            this.EnterMotionEffects();
        }

        // Only the side effects count here: PositionOnGround is refreshed and the player may be
        // snapped down after the move.
        isRaycastGrounded();

        // Jumping sound.
        jumpingSoundCurrentVolume += (jumpingSoundTargetVolume - jumpingSoundCurrentVolume) * Time.unscaledDeltaTime * jumpingFadeSpeed;

        // The volume above eases toward its target in unscaled time, so fades run at real speed in
        // slow motion; at 15 × 0.016 it closes about 24% of the gap per frame. Below 0.1 it is
        // muted, so with the 0.15 maximum only the top of the fade is heard.
        if (jumpingSound != null)
        {
            if (jumpingSoundCurrentVolume < 0.1f)
            {
                jumpingSound.volume = 0;
            }
            else
            {
                jumpingSound.volume = jumpingSoundCurrentVolume;
            }
        }
    }

    private float GetJumpSpeedMultiplier()
    {
        if (Time.time - lastJumpTime < jumpSpeedupDuration)
        {
            return jumpSpeedupMultiplier;
        }
        else
        {
            return 1f;
        }
    }

    /// <summary>
    /// Cancels airborne slow motion until the next landing and silences the jump loop; the movement
    /// shifter is reset only while airborne.
    /// </summary>
    public override void BreakSlomoJump()
    {
        if (!IsGrounded)
        {
            _movementTimeShifter.Reset(0);
        }

        allowSlomoJump = false;
        jumpingSoundTargetVolume = 0f;
    }

    /// <summary>
    /// Grounded means the sphere cast from the capsule's lower sphere hit closer than
    /// groundCheckRange (0.3); with no hit, maxDistance stays 1999. For jumpDuration + 0.1 s (0.3 s
    /// by default) after a jump the range is 0, which no distance meets, so a jump leaves the
    /// ground without being snapped back.
    /// </summary>
    private bool isRaycastGrounded()
    {
        float maxDistance = 1999f;
        Vector3 origin = transform.position;
        origin.y -= controller.center.y / 2f;

        Vector3 point = origin;
        point.y -= controller.height;
        Vector3 skinPoint = point;
        skinPoint.y -= skinWidth / 2f;
        topSphere = origin - new Vector3(0, controller.radius, 0);
        bottomSphere = point + new Vector3(0, controller.radius, 0);

        RaycastHit hit;
        RaycastHit sphereHit;

        // On a miss, hit keeps its default values and hit.distance reads 0, so the snap below
        // checks rayHit as well.
        bool rayHit = Physics.Raycast(point, Vector3.down, out hit, 3000f, (int) groundLayers);
        if (Physics.SphereCast(bottomSphere, controller.radius, Vector3.down, out sphereHit, 3000f, (int) groundLayers))
        {
            maxDistance = sphereHit.distance;
        }

        float groundCheckRange = 0.3f;
        PositionOnGround = hit.point;

        if(Time.time - lastJumpTime <= jumpDuration + 0.1f)
        {
            groundCheckRange = 0.0f;
        }
        else if(hit.distance < groundCheckRange)
        {
            if (rayHit)
            {
                snapControllerToGround(hit.point);
            }
        }

        float desiredRange = 0f;
        return maxDistance > desiredRange - groundCheckRange && maxDistance < desiredRange + groundCheckRange;
    }

    /// <summary>
    /// Reverses the ray start of isRaycastGrounded, which sits center.y / 2 + height below the
    /// transform, so after the snap that point is 0.11 above the ground.
    /// </summary>
    private void snapControllerToGround(Vector3 positionOnGround)
    {
        transform.position = positionOnGround + new Vector3(0f, 0.11f + controller.height + controller.center.y / 2f, 0f);
    }

    #endregion
    #region misc
    void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Also blocks UpdateMovement through lockControl until Unstop; ResetVelocity clears motion
    /// without locking.
    /// </summary>
    public override void Stop()
    {
        controller.Move(Vector3.zero);
        velocity = Vector3.zero;
        lockControl = true;
    }

    public override void Unstop()
    {
        lockControl = false;
    }

    public void ResetVelocity()
    {
        controller.Move(Vector3.zero);
        velocity = Vector3.zero;
    }
    #endregion
    #region effects

    private void EnterMotionEffects()
    {
        this._inMotion = true;
    }

    private void ExitMotionEffects()
    {
        this._inMotion = false;
    }
    #endregion

    #region forced speed
    /// <summary>
    /// Scales ground speed only; air control ignores it.
    /// </summary>
    public void SetSpeedMultiplier(float v)
    {
        speedMultiplier = v;
    }
    #endregion
}
