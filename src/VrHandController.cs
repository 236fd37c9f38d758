/*
 * Drives one VR hand each frame. It counts bullet hits into an overuse state that disables the
 * hand and punching until a cooldown ends. It finds the nearest pickup or enemy-held weapon close
 * to both head and hand, falling back to a cone search along the head's gaze, and it grabs, fires,
 * drops or throws the held item through a PickupProxy. Init must run before the hand is used: it
 * picks the side and device, and CurrentController then resolves the one controller model left.
 * CurrentPickup is the shared state that Update, PickupItem, DropItem and DetachPickup read and
 * clear.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class VrHandController : MonoBehaviour
{
    /// <summary>
    /// Maps each hand action's concrete runtime type to its component and is filled in Awake.
    /// Lookups use exact type, so asking for a base class of a registered action finds nothing.
    /// </summary>
    private Dictionary<Type, HandActionComponent> cachedActions = new Dictionary<Type, HandActionComponent>();

    public bool triggerPressed;
    public bool triggerReleased;
    public bool gripPressed;
    public bool gripReleased;

    /// <summary>
    /// When false, Update still runs the overuse timer and ripple effect but skips all hover, grab,
    /// fire and drop handling.
    /// </summary>
    public bool isActive = true;
    /// <summary>
    /// Tween that slides a freshly grabbed item to the snap point. DropItem kills it so it stops
    /// moving the item after release.
    /// </summary>
    private Sequence snapSequence;
    /// <summary>
    /// Object the hover haptic was last started for. This makes the buzz start once per newly
    /// hovered object and stop once when hovering ends.
    /// </summary>
    private GameObject _lastHoveredObject;

    public HandActionComponent[] actions;

    private VrDevice deviceType;

    /// <summary>
    /// Item held by this hand, or null when empty. Update, PickupItem, DropItem and DetachPickup
    /// all branch on it.
    /// </summary>
    public PickupProxy CurrentPickup;

    [Header("Oculus")]
    public TouchController OculusLeftTouch;
    public TouchController OculusRightTouch; 
    private FogOverrider controllerFogOverrider;

    [Header("Vive")]
    public TouchController viveLeftController;
    public TouchController viveRightController;    
    /// <summary>
    /// Side of this hand, set by Init. It is also passed to the input, haptic and tracking systems
    /// to address this hand's device.
    /// </summary>
    public Controller Controller { get; private set; }

    [Header("Timeshifters")]
    public float ItemPickupTimeshiftAmount;
    public float ItemPickupTimeshiftDuration;
    public float ItemThrowTimeshiftAmount;
    public float ItemThrowTimeshiftDuration;

    [SerializeField]
    private float _MaxThrowVelocity;
    [SerializeField]
    private float _ThrowPower;
    [SerializeField]
    private float _InitialAngularVelocityDamping;
    
    [Header("Picking")]
    public float enviroCheckRadius = 0.008f;

    /// <summary>
    /// max height above the floor level in which we will use smart pick magnet
    /// </summary>
    [Tooltip("Max height above the floor level in which we will use smart pick magnet")]
    public float minSmartPickHeight = 0.3f;
    /// <summary>
    /// Recomputed in Update whenever the cone search runs. It is the floor height under the head
    /// plus minSmartPickHeight, or minSmartPickHeight alone when no floor is hit within 10 units.
    /// </summary>
    public float currentFloorAdjustedHeight;
    /// <summary>
    /// Layers the downward floor ray cast from the head may hit.
    /// </summary>
    public LayerMask pickEnviroLayer;
    /// <summary>
    /// Hand-to-item radius for the direct near grab of pickups and enemy weapons. A near hit is
    /// chosen before any cone search.
    /// </summary>
    public float closePickDistance = 0.3f;
    public float pickingAngleTreshold = 20;
    /// <summary>
    /// GetHandTargetEnemy tries this cone first and retries with pickingAngleTreshold only when it
    /// finds nothing.
    /// </summary>
    public float enemyPickingAngleThreshold = 45;
    public float angleTreshold = 25f;
    /// <summary>
    /// Near-grab candidates must also lie within this distance of the head, not just of the hand.
    /// </summary>
    public float headTresholdDistance = 1;
    public float maxDistance = 1.5f;
    public float downSightAngle = 45;
    /// <summary>
    /// Offset passed to SmartPick when aiming at enemies; the pickup cone search passes zero
    /// instead.
    /// </summary>
    public Vector3 pickingHeightOffset = new Vector3(0,1.2f,0);
    /// <summary>
    /// Reused every frame to collect pickups that sit too high for the cone search. It is cleared
    /// at the start of each search.
    /// </summary>
    private readonly HashSet<Component> excludeCollection = new HashSet<Component>();
    /// <summary>
    /// Replaced each frame by the manager's own controller list; assigning a List reference shares
    /// it rather than copying it.
    /// </summary>
    private List<BriraroAiController> aiList = new List<BriraroAiController>();

    [Header("Throwing")]
    public float minLinearVelocity = 3;
    public float minAngularVelocity = 6;

    /// <summary>
    /// Torque about the item's local z axis on throw. It is applied positive for aerodynamic gun
    /// spins and negative for other items.
    /// </summary>
    private const int relativeThrowTorque = 10000;

    [Header("Overuse")]
    public bool isOverused = false;
    public bool overuseDisablesPunching = true;
    private float cooldownCounter = 0;
    /// <summary>
    /// Seconds of overuse before the hand resets. With 3, ResetState runs in the first frame where
    /// the summed delta time reaches 3.
    /// </summary>
    public float cooldownInterval = 3;
    public int maxBulletsDestroyed = 20;
    /// <summary>
    /// Hits counted since the last ResetState. With maxBulletsDestroyed at 20, the 20th hit sets
    /// isOverused.
    /// </summary>
    private int recievedBulletHits = 0;

    [Header("Other references")] 
    [SerializeField]
    private VRPunch punchControl;
    public Material HackerCrystal;

    /// <summary>
    /// Counts one hit, interrupts the death wave on every hit, and recomputes the overuse flag from
    /// the running count.
    /// </summary>
    public void ApplyHit()
    {
        recievedBulletHits++;
        MindDeathWaveSystem.InteruptDeathWave();
        isOverused = recievedBulletHits >= maxBulletsDestroyed;
    }

    /// <summary>
    /// Starts the hover haptic when a different non-null object comes under the hand and stops it
    /// once when go becomes null. Nothing happens while an item is held, and hovering the same
    /// object again does not restart it.
    /// </summary>
    public void TryPlayingVibrationOnHover(GameObject go)
    {
        if (CurrentPickup == null)
        {
            if (go != null && go != _lastHoveredObject)
            {
                VrHapticSystem.SetVibration(Controller, "ItemHover", 1);
                _lastHoveredObject = go;
            }
            else if (_lastHoveredObject != null && go == null)
            {
                VrHapticSystem.SetVibration(Controller, "ItemHover", 0);
                _lastHoveredObject = null;
            }
        }
    }

    /// <summary>
    /// Any device other than Oculus Rift resolves to the Vive pair. After Init, the model returned
    /// is the one SetupControllers kept for this side.
    /// </summary>
    public TouchController CurrentController
    {
        get
        {
            if (deviceType == VrDevice.OculusRift)
            {
                return Controller == global::Controller.LeftController ? OculusLeftTouch : OculusRightTouch;
            }
            else
            {
                return Controller == global::Controller.LeftController ? viveLeftController : viveRightController;
            }
        }
    }

    /// <summary>
    /// Uses the serialized actions if any are set, otherwise every HandActionComponent on this
    /// object, then indexes them by type for GetAction.
    /// </summary>
    public void Awake()
    {
        if (actions == null || actions.Length == 0)
        {
            actions = GetComponents<HandActionComponent>();
        }

        for (var index = 0; index < actions.Length; index++)
        {
            // Dictionary.Add throws if two actions share the same concrete type, so each action
            // type may appear only once.
            cachedActions.Add(actions[index].GetType(), actions[index]);
        }

        // Only the two timeshift amounts are scaled, once, here; the durations stay as set.
        if (VRModifiers.Instance.FasterTimescale)
        {
            ItemPickupTimeshiftAmount *= VRModifiers.Instance.TimeShiftModifier;
            ItemThrowTimeshiftAmount *= VRModifiers.Instance.TimeShiftModifier;
        }
    }

    /// <summary>
    /// Returns the cached action whose runtime type equals TAction exactly, or null. Derived types
    /// are not matched.
    /// </summary>
    public TAction GetAction<TAction>() where TAction : HandActionComponent
    {
        HandActionComponent action = null;
        if (cachedActions.TryGetValue(typeof(TAction), out action))
        {
            return (TAction) action;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Sets the flag on every action in the array; it leaves this hand's own isActive unchanged.
    /// </summary>
    public void SetActionsActive(bool active)
    {
        for (var i = 0; i < actions.Length; i++)
        {
            actions[i].isActive = active;
        }
    }

    /// <summary>
    /// Controller must be stored before SetupControllers, which reads it to decide which side's
    /// model to keep.
    /// </summary>
    public void Init(Controller controller, VrDevice deviceType)
    {
        Controller = controller;
        this.deviceType = deviceType;
        transform.ResetLocalTransform();
        SetupControllers(deviceType);
    }

    /// <summary>
    /// For Vive, destroys the opposite-side Vive model and both Oculus models. For Oculus, destroys
    /// the opposite-side Oculus model and both Vive models. Any other device leaves every model in
    /// place.
    /// </summary>
    private void SetupControllers(VrDevice deviceType)
    {
        if (deviceType == VrDevice.HtcVive)
        {
            if (Controller == global::Controller.LeftController)
            {
                Destroy(viveRightController.gameObject);
            }
            else
            {
                Destroy(viveLeftController.gameObject);
            }

            if (OculusLeftTouch != null)
            {
                Destroy(OculusLeftTouch.gameObject);
            }

            if (OculusRightTouch != null)
            {
                Destroy(OculusRightTouch.gameObject);
            }
        }

        if (deviceType == VrDevice.OculusRift)
        {
            if (Controller == global::Controller.LeftController)
            {
                Destroy(OculusRightTouch.gameObject);
            }
            else
            {
                Destroy(OculusLeftTouch.gameObject);
            }

            if (viveLeftController != null)
            {
                Destroy(viveLeftController.gameObject);
            }

            if (viveRightController != null)
            {
                Destroy(viveRightController.gameObject);
            }
        }
    }

    /// <summary>
    /// Releases the held item without a throw. The item is moved under the pickups folder and
    /// handed back to physics with interpolation, and no velocity, torque or timeshift is applied.
    /// A held VRHeadset stays attached.
    /// </summary>
    public void DetachPickup()
    {
        if (CurrentPickup != null && !(CurrentPickup.PickupObject is VRHeadset))
        {
            CurrentPickup.GameObject.transform.SetParent(Folders.Pickups);
            var rb = CurrentPickup.Rigidbody;
            rb.isKinematic = false;
            rb.interpolation = RigidbodyInterpolation.Interpolate;
            CurrentController.SetHandVisibility(true);

            CurrentPickup = null;
        }
    }

    /// <summary>
    /// Wraps a pickup in a PickupProxy using the first type that matches, in the order melee, gun,
    /// simple, enemy-weapon grab proxy. Any other pickup is treated as part of a gun, or failing
    /// that a katana, on its parent. Returns null when nothing matched and there is no parent.
    /// </summary>
    public PickupProxy GetPickupFrom(Pickup pickup)
    {
        if (pickup is MeleePickup)
        {
            return new PickupProxy((MeleePickup) pickup);
        }

        if (pickup is GunPickup)
        {
            return new PickupProxy((GunPickup) pickup);
        }

        if (pickup is SimplePickup)
        {
            return new PickupProxy((SimplePickup) pickup);
        }

        if (pickup is VREnemyWeaponGrabProxy)
        {
            return new PickupProxy((VREnemyWeaponGrabProxy) pickup);
        }

        if (pickup.transform.parent != null)
        {
            var parentPickup = pickup.transform.parent.GetComponent<GunPickup>();
            if (parentPickup == null)
            {
                parentPickup = pickup.transform.parent.GetComponent<KatanaPickup>();
            }

            return new PickupProxy(parentPickup);
        }

        return null;
    }

    /// <summary>
    /// Cone-casts along this hand's controller forward direction, from this object's position,
    /// against every AI under the AI folder with unlimited range. It uses
    /// enemyPickingAngleThreshold first and pickingAngleTreshold on a miss. Returns null when the
    /// folder is absent.
    /// </summary>
    public BriraroAiController GetHandTargetEnemy(CheckPriority priority = CheckPriority.DistanceOverAngle)
    {
        if (Folders.AI != null)
        {
            var ais = Folders.AI.GetComponentsInChildren<BriraroAiController>();
            var hand = CurrentController.transform.forward;
            BriraroAiController target;
            SmartPick.SmartCast(out target, ais, null, hand,
                transform.position, enemyPickingAngleThreshold, float.PositiveInfinity, pickingHeightOffset, priority);


            if (target != null)
            {
                return target;
            }
            else
            {
                SmartPick.SmartCast(out target, ais, null, hand,
                    transform.position, pickingAngleTreshold, float.PositiveInfinity, pickingHeightOffset, priority);
                return target;
            }
        }

        return null;
    }

    /// <summary>
    /// Blends both the emission and base colors of every renderer under the current controller
    /// toward newColor by t. With t at 0.5, each call closes half the remaining gap. Reading
    /// Renderer.material gives each renderer its own material instance.
    /// </summary>
    private void SwitchHandColor(Color newColor, float t)
    {
        var renderers = CurrentController.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            var color = renderers[i].material.GetColor("_EmissionColor");
            color = Color.Lerp(color, newColor, t);
            renderers[i].material.SetColor("_EmissionColor", color);

            color = renderers[i].material.GetColor("_Color");
            color = Color.Lerp(color, newColor, t);
            renderers[i].material.SetColor("_Color", color);
        }
    }

    /// <summary>
    /// Ends overuse: it re-enables punching and the hand, zeroes the hit and cooldown counters, and
    /// resets every action. Update calls it when the cooldown elapses.
    /// </summary>
    public void ResetState()
    {
        punchControl.enabled = true;
        recievedBulletHits = 0;
        cooldownCounter = 0;
        isActive = true;
        isOverused = false;
        for (var index = 0; index < actions.Length; index++)
        {
            actions[index].Reset();
        }
    }

    /// <summary>
    /// Finds or adds a FogOverrider on the current controller the first time, then drives its
    /// vertex ripple from the requested radius.
    /// </summary>
    private void UpdateVertexRippleEffect(float radius)
    {
        if (controllerFogOverrider == null)
        {
            controllerFogOverrider = CurrentController.GetComponent<FogOverrider>();
            if (controllerFogOverrider == null)
            {
                controllerFogOverrider = CurrentController.gameObject.AddComponent<FogOverrider>();
            }
        }

        // The override stays on while the stored radius differs from the request. With radius 2,
        // the stored value becomes noise times 2, which rarely equals 2, so the ripple is
        // re-randomised each frame. With radius 0, one frame stores 0, and the next call with 0
        // finds them equal and switches the override off.
        controllerFogOverrider.overrideVertexRipple =
            controllerFogOverrider.overrideVertexRippleRadiusValue != radius;

        if (controllerFogOverrider.overrideVertexRipple)
        {
            controllerFogOverrider.overrideVertexRippleEpicentrumValue = CurrentController.transform.position;
            controllerFogOverrider.overrideVertexRipplePowerValue =
                Mathf.PerlinNoise(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1)) *
                UnityEngine.Random.Range(0f, 1f) * 3f;
            controllerFogOverrider.overrideVertexRippleRadiusValue =
                Mathf.PerlinNoise(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1)) * radius;
        }
    }

    public void Update()
    {
        // The overuse cooldown runs even when MindDeathWaveSystem.DoesntApplyOveruse keeps the
        // hand active. ResetState ends overuse once cooldownInterval is reached.
        if (isOverused)
        {
            cooldownCounter += Time.deltaTime;
            if (!MindDeathWaveSystem.DoesntApplyOveruse)
            {
                isActive = false;
            }
            
            if(overuseDisablesPunching)
            { 
                punchControl.enabled = false;
            }
            
            UpdateVertexRippleEffect(2f);

            if (cooldownCounter >= cooldownInterval)
            {
                ResetState();
            }
        }
        else
        {
            UpdateVertexRippleEffect(0f);
        }

        if (isActive)
        {
            // When DoesntApplyOveruse is set, grabbing and using items continue through overuse.
            if (!isOverused || MindDeathWaveSystem.DoesntApplyOveruse)
            {
                // A held item whose proxy is no longer alive is forgotten and the hand model shown
                // again. The empty-hand search then runs in this same frame.
                if (CurrentPickup != null && !CurrentPickup.IsAlive)
                {
                    CurrentPickup = null;
                    CurrentController.SetHandVisibility(true);
                }

                if (CurrentPickup == null)
                {
                    PickupProxy hoveredPickup = null;
                    var pickables = Pickup.CurrentlyActivePickups;
                    var closestDist = Mathf.Infinity;
                    Pickup closestPickup = null;
                    BriraroAiController closestAi = null;

                    // Near grab: the closest enemy weapon or free pickup within
                    // headTresholdDistance of the head and closePickDistance of the hand wins.
                    // Enemy weapons are scanned first, and a pickup replaces one only when
                    // strictly nearer, because both loops share closestDist.
                    excludeCollection.Clear();
                    Transform head = VrTrackingSystem.Avatar.Head;
                    if (BriraroAiManager.CURRENT != null)
                    {
                        aiList = BriraroAiManager.CURRENT.controllers;
                        for (var i = 0; i < aiList.Count; i++)
                        {
                            if (aiList[i].weapon != null)
                            {
                                float headDist =
                                    Vector3.Distance(aiList[i].weapon.transform.position, head.position);
                                if (headDist < headTresholdDistance)
                                {
                                    float dist =
                                        Vector3.Distance(aiList[i].weapon.transform.position,
                                            CurrentController.transform.position);
                                    if (aiList[i].isActiveAndEnabled && dist < closestDist && dist < closePickDistance)   
                                    {
                                        closestDist = dist;
                                        closestAi = aiList[i];      
                                    }
                                }
                            }
                        }
                    }
                    for (var i = 0; i < pickables.Count; i++)
                    {
                        // Distances use the pickup position shifted by its pickupCenter offset,
                        // both to the head and to the hand.
                        float hdist = Vector3.Distance(pickables[i].transform.position + pickables[i].pickupCenter, head.position);
                        if (hdist < headTresholdDistance && !pickables[i].IsPickedUp)
                        {
                            float dist = Vector3.Distance(pickables[i].transform.position + pickables[i].pickupCenter,
                                CurrentController.transform.position);
                            if (dist < closePickDistance &&
                                pickables[i].isActiveAndEnabled && dist < closestDist)
                            {
                                closestDist = dist;
                                closestPickup = pickables[i];
                            }
                        }
                    }

                    // A near pickup is preferred. With no near pickup and no near enemy weapon,
                    // the cone search runs; otherwise the near enemy weapon is offered.
                    if (closestPickup != null)
                    {
                        hoveredPickup = GetPickupFrom(closestPickup);
                    }
                    else if (closestAi == null)
                    {
                        Pickup smartTarget = null;
                        // The cone direction is the head's gaze, while its origin is the hand
                        // position.
                        var hand = VrTrackingSystem.Avatar.Head.forward;

                        currentFloorAdjustedHeight = minSmartPickHeight;

                        RaycastHit hit;
                        if (Physics.Raycast(VrTrackingSystem.Avatar.Head.position, Vector3.down, out hit, 10,
                            pickEnviroLayer))
                        {
                            // For example, a floor hit at y 0.5 with minSmartPickHeight 0.3 gives
                            // 0.8. Only pickups at or below 0.8 then stay candidates.
                            currentFloorAdjustedHeight = hit.point.y + minSmartPickHeight;
                        }

                        for (int i = 0; i < pickables.Count; i++)
                        {
                            if (pickables[i].transform.position.y > currentFloorAdjustedHeight)
                            {
                                excludeCollection.Add(pickables[i]);
                            }
                        }
                        
                        if (SmartPick.SmartCast(out smartTarget, pickables, excludeCollection, hand,
                            CurrentController.transform.position, angleTreshold, maxDistance, Vector3.zero))
                        {
                            hoveredPickup = GetPickupFrom(smartTarget);
                        }
                    }
                    else if (closestAi.weapon.pickupPrefab != null)
                    {
                        closestAi.weapon.GrabCollider.GetComponent<VREnemyWeaponGrabProxy>()
                            .AvailablePickupEffectFadeIn();
                        if (VrInputSystem.GetGripDown(Controller))
                        {
                            closestAi.RemoveWeapon(false);
                            closestAi.Stun(Vector3.zero);
                            closestAi.UpdateBodyFocus();
                            closestAi.GetLastDroppedWeapon().GetComponent<GunPickup>().GrabbedFromAliveEnemy = true;
                            PickupItem(GetPickupFrom(closestAi.GetLastDroppedWeapon()));
                        }
                    }

                    // Shows the hover effect and handles grip-to-grab for the pickup chosen by the
                    // near or cone search. With nothing hovered, the hover haptic is stopped.
                    if (hoveredPickup != null && !hoveredPickup.IsPickedUp)
                    {
                        hoveredPickup.AvailablePickupEffect();
                        TryPlayingVibrationOnHover(hoveredPickup.GameObject);
                        if (VrInputSystem.GetGripDown(Controller))
                        {
                            PickupItem(hoveredPickup);
                        }
                    }
                    else
                    {
                        TryPlayingVibrationOnHover(null);
                    }
                }
                else
                {
                    if (!CurrentPickup.IsAlive)
                    {
                        CurrentPickup = null;
                        CurrentController.SetHandVisibility(true);
                    }
                    else
                    {
                        // Guns get the held trigger state every frame, separately from the
                        // TriggerDown attack below.
                        if (CurrentPickup.Gun != null && CurrentPickup.IsGunPickup)
                        {
                            CurrentPickup.Gun.UseTrigger(VrInputSystem.GetTrigger(Controller));
                        }

                        // Velocities are read once so that the grip-up drop and the throw gesture
                        // pass the same values to DropItem.
                        var currentVelocity = CurrentController.physics.velocity;
                        var currentAngularVelocity = CurrentController.physics.angularVelocity;
                        if (VrInputSystem.GetGripUp(Controller))
                        {
                            // Undroppable items stay in hand on grip release and are never dropped
                            // by gesture.
                            if (!CurrentPickup.Undroppable)
                            {
                                AchievementsSystem.IncrementAchievementProgress(AchievementId.Butterhands, 1, CurrentPickup.GetPickup());
                                DropItem(currentVelocity.magnitude, currentAngularVelocity.magnitude);
                            }
                        }
                        else
                        {
                            // drop item if it's thrown - physics detection of throw gesture
                            bool fastEnough = currentVelocity.magnitude >
                                              PlayerPhysicsSystem.MinLinearVelocityToThrow;
                            bool spinningEnough = currentAngularVelocity.magnitude >
                                              PlayerPhysicsSystem.MinAngularVelocityToThrow;
                            // A gesture drop needs both linear and angular speed above the
                            // PlayerPhysicsSystem thresholds. Items flagged specialThrow never
                            // drop this way.
                            if (!CurrentPickup.GetPickup().specialThrow && fastEnough && spinningEnough &&
                                !CurrentPickup.Undroppable)
                            {
                                AchievementsSystem.IncrementAchievementProgress(AchievementId.Butterhands, 1, CurrentPickup.GetPickup());
                                DropItem(currentVelocity.magnitude, currentAngularVelocity.magnitude);
                            }
                        }

                        // DropItem clears CurrentPickup, so this check skips attacks on an item
                        // released earlier in this frame.
                        if (CurrentPickup != null)
                        {
                            if (VrInputSystem.GetTriggerDown(Controller))
                            {
                                CurrentPickup.Attack();
                                if (CurrentPickup.IsGunPickup)
                                    VrHapticSystem.SetVibration(Controller, "Gunshot", 1f);
                            }
                            else if (VrInputSystem.GetTriggerUp(Controller))
                            {
                                CurrentPickup.TriggerRealased();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Grabs only when the hand is empty and the headset is reported on the player's head;
    /// otherwise the call does nothing. The item turns kinematic without interpolation so it
    /// follows the hand rigidly. Then the hover haptic stops, the item is placed, an optional
    /// timeshift starts, and finally the proxy learns its controller and the hand model is hidden.
    /// </summary>
    public void PickupItem(PickupProxy pickup, bool ignoreTimeshift = false)
    {
        if (CurrentPickup == null && MonoBehaviourSingleton<OmniVRMainScene>.Instance.IsHeadSetOnPlayersHead)
        {
            CurrentPickup = pickup;
          
            // Enemy weapons get an extra Pickup call with no controller before the regular one at
            // the end.
            if (CurrentPickup.IsEnemyWeapon)
            {
                CurrentPickup.Pickup(null);
            }
            if (pickup.Rigidbody != null)
            {
                CurrentPickup.Rigidbody.isKinematic = true;
                CurrentPickup.Rigidbody.interpolation = RigidbodyInterpolation.None;
            }

            VrHapticSystem.SetVibration(Controller, "ItemHover", 0);

            // Pistols, Uzis, shotguns, katanas and melee pickups are aligned by their attachment
            // point in PlaceWeaponInHand.
            if (CurrentPickup.Gun is PistolGun || 
                CurrentPickup.Gun is UziGun || 
                CurrentPickup.Gun is ShotGun || 
                CurrentPickup.MeleeWeapon is Katana ||
                CurrentPickup.MeleePickupObject != null)
            {
                PlaceWeaponInHand((GunPickup) CurrentPickup.GetPickup());
            }
            else
            {
                // Other items are parented to the snap point. They are then aligned by a gun
                // attachment point, slid to the snap origin over 0.3 s, or, for a headset, left
                // where they are.
                CurrentPickup.GameObject.transform.SetParent(CurrentController.objectSnap);

                if (CurrentPickup.GunPickupObject != null && CurrentPickup.GunPickupObject.AttachmentPoint != null)
                {
                    CurrentPickup.GameObject.transform.rotation = CurrentController.inHandAttachementSocket.rotation;
                    CurrentPickup.GameObject.transform.rotation = CurrentPickup.GunPickupObject.AttachmentPoint.rotation;
                
                    // Moves the item by the gap between socket and attachment point, so the
                    // attachment point lands on the socket.
                    Vector3 diff = CurrentController.inHandAttachementSocket.position - CurrentPickup.GunPickupObject.AttachmentPoint.transform.position + CurrentPickup.GameObject.transform.position;
                    CurrentPickup.GameObject.transform.position = diff;
                }
                else
                {
                    if (!(CurrentPickup.GetPickup() is VRHeadset))
                    {
                        // SetUpdate(true) runs the tween on unscaled time, so the slide takes 0.3
                        // real seconds even while a timeshift slows the game.
                        snapSequence = DOTween.Sequence();
                        snapSequence.Append(
                            CurrentPickup.GameObject.transform.DOLocalMove(new Vector3(0, 0, 0), 0.3f).SetUpdate(true)
                                .SetEase(Ease.OutExpo));
                    }
                } 
            }

            if (!ignoreTimeshift)
            {
                TimeControl.GetNewSimplifiedTimeShifter(ItemPickupTimeshiftDuration, ItemPickupTimeshiftAmount);
            }

            CurrentPickup.Pickup(CurrentController);
            CurrentController.SetHandVisibility(false);
        }
    }


    /// <summary>
    /// Parents the weapon to the hand's snap point, then rotates and translates it so its
    /// attachment point sits on the hand socket.
    /// </summary>
    private void PlaceWeaponInHand(GunPickup weaponPickup)
    {
        weaponPickup.transform.SetParent(CurrentController.objectSnap);
        weaponPickup.transform.rotation = CurrentController.inHandAttachementSocket.rotation;
        weaponPickup.transform.rotation = weaponPickup.AttachmentPoint.rotation;

        // Example: socket at (0,1,0), attachment point at (0,1.2,0) and weapon at (0,1.1,0) give
        // (0,0.9,0), which moves the attachment point onto the socket.
        Vector3 diff = CurrentController.inHandAttachementSocket.position -weaponPickup.AttachmentPoint.transform.position +weaponPickup.transform.position;
        weaponPickup.transform.position = diff;
    }

    /// <summary>
    /// Releases the held item and throws it with the tracked aim velocity reshaped by _ThrowPower
    /// and _MaxThrowVelocity, adds spin, optionally slows time, shows the hand model again, and
    /// clears CurrentPickup. It does nothing when the hand is empty.
    /// </summary>
    public void DropItem(float linearVelocity = 0f, float angularVelocity = 0f, bool ignoreTimeshift = false)
    {
        if (CurrentPickup != null)
        {
            // Collision between the item's first child collider and the player's collider is
            // turned off before release, so the throw does not hit the player's body.
            Physics.IgnoreCollision(CurrentPickup.GameObject.GetComponentInChildren<Collider>(),
                PlayerVR.Instance.GetComponent<Collider>());
            // Physic pickup objects only get Throw and the achievement update. They skip
            // reparenting, velocity and torque.
            if (CurrentPickup.IsPhysicPickupObject)
            {
                CurrentPickup.Throw();
                if (CurrentPickup.GetPickup() != null)
                {
                    AchievementsSystem.UpdateAchievementFieldList(AchievementId.Butterhands, CurrentPickup.GetPickup());
                }

                CurrentPickup = null;
                return;
            }

            var rb = CurrentPickup.Rigidbody;

            // A headset goes to the scene root; everything else goes under the pickups folder.
            if (CurrentPickup.PickupObject is VRHeadset)
            {
                CurrentPickup.GameObject.transform.SetParent(null);
            }
            else
            {
                CurrentPickup.GameObject.transform.SetParent(Folders.Pickups);
            }

            if (snapSequence != null)
            {
                snapSequence.Kill();
            }

            ThrowableItemVR throwableItem = CurrentPickup.GameObject.GetComponent<ThrowableItemVR>();
            // A ThrowableItemVR can keep the body kinematic through DisableRigidbody. Without one,
            // physics takes over.
            rb.isKinematic = throwableItem == null ? false : throwableItem.DisableRigidbody;
            CurrentPickup.Rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

            // The start velocity comes from the tracking system's aim velocity for this
            // controller, not from the velocity values passed in.
            Vector3 newVelocity = VrTrackingSystem.GetAimVelocity(Controller);          
            rb.velocity = newVelocity;

            if (CurrentPickup.IsGunPickup && CurrentPickup.GunPickupObject.AttachmentPoint != null)
            {
                // For guns, torque is the lever arm from attachment point to centre of mass
                // crossed with the scaled velocity, which spins the gun about its grip.
                Vector3 leverArm = rb.worldCenterOfMass - CurrentPickup.GunPickupObject.AttachmentPoint.position;
                Vector3 torque = Vector3.Cross(leverArm, newVelocity * 1000);
                if (CurrentPickup.GunPickupObject.aerodynamic)
                {
                    // Aerodynamic guns thrown with both speeds above 2 lose gravity and get an
                    // extra local z spin.
                    if (angularVelocity > 2 && linearVelocity > 2)
                    {
                        CurrentPickup.Rigidbody.useGravity = false;
                        CurrentPickup.Rigidbody.AddRelativeTorque(new Vector3(0, 0, relativeThrowTorque));
                    }
                }
                CurrentPickup.Rigidbody.AddTorque(torque);
            }
            else
            {
                // Other items get a fixed reverse local z spin plus the controller's angular
                // velocity clamped to _InitialAngularVelocityDamping.
                CurrentPickup.Rigidbody.AddRelativeTorque(new Vector3(0, 0, -relativeThrowTorque));

                CurrentPickup.Rigidbody.AddTorque(Vector3.ClampMagnitude(CurrentController.physics.angularVelocity,
                    _InitialAngularVelocityDamping));
            }
            
            
            // Keeps the direction and raises the speed to _ThrowPower, then clamps it. With power
            // 2 and a maximum of 20, a speed of 3 becomes 9, and 5 becomes 25 clamped to 20. A
            // zero velocity stays zero.
            var newVelocityLenght = Vector3.ClampMagnitude(rb.velocity.normalized * Mathf.Pow(rb.velocity.magnitude, _ThrowPower), _MaxThrowVelocity);
            rb.velocity = newVelocityLenght;
            
            // Passes the final velocity to any OnDropMessage receiver on the item; a missing
            // receiver is allowed.
            CurrentPickup.GameObject.SendMessage("OnDropMessage", newVelocityLenght, SendMessageOptions.DontRequireReceiver);
            CurrentPickup.Throw();

            // Only releases faster than 0.2 start the throw timeshift, so gentle drops leave time
            // alone.
            if (!ignoreTimeshift && newVelocityLenght.magnitude>0.2f)
            {
                TimeControl.GetNewSimplifiedTimeShifter(ItemThrowTimeshiftDuration, ItemThrowTimeshiftAmount);
            }

            CurrentController.SetHandVisibility(true);

            if (CurrentPickup != null && CurrentPickup.GetPickup() != null)
            {
                AchievementsSystem.UpdateAchievementFieldList(AchievementId.Butterhands, CurrentPickup.GetPickup());
            }

            CurrentPickup = null;
        }
    }

    /// <summary>
    /// Keeps the GameObject before DropItem clears CurrentPickup, then destroys it. The drop still
    /// applies release physics and may start the throw timeshift.
    /// </summary>
    public void DestroyItem()
    {
        if (CurrentPickup != null)
        {
            var pickupObj = CurrentPickup.GameObject;
            DropItem();
            Destroy(pickupObj);
        }
    }

    /// <summary>
    /// Delegates the red state to the current controller's material switcher.
    /// </summary>
    public void SetActiveRedState(bool activateRed)
    {
        CurrentController.MaterialSwitcher.MaterialSwitch(activateRed);
    }
}
