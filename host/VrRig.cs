// The engine's part of the VR player: the objects a VR level scene holds for the player, as the VR player prefab
// would, and the headset's tracking, which the keys stand in for.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class VrRig
{
    /// <summary>The headset the VR player is built for.</summary>
    public static VrDevice Device = VrDevice.OculusRift;

    /// <summary>
    /// Builds the VR player standing on ground: the avatar ("VrPlayer", with PlayerVR's body collider and the start,
    /// VrGame) with the prefabs it starts from: the head (camera, the trigger a headset snaps into and CameraManager, the
    /// head its view) and the hand
    /// (VrHandController, punch, mind death wave component and a Touch or Vive model for each side, with its snap
    /// point, socket, tracked body and hand model), the systems VrGame creates (tracking, input, haptics with the
    /// presets the game plays, mind death wave, throw thresholds, the main VR scene) and the VR levels' list
    /// (LevelSetupVR, one entry per VR level scene), the word display (MindController) and the VR shaders' values
    /// (GlobalVRShaderValueControl). The keys move the tracked head and hands (VrKeyTracking).
    /// </summary>
    public static GameObject Build(Vector3 ground = default(Vector3))
    {
        VrDevice device = Device;
        PlayerRig.Ground(ground);

        if (MindController.Instance == null)
            new GameObject("MindController").AddComponent<MindController>();
        if (GlobalVRShaderValueControl.Instance == null)
            new GameObject("GlobalVRShaderValueControl").AddComponent<GlobalVRShaderValueControl>();
        var levels = new GameObject("LevelSetupVR").AddComponent<LevelSetupVR>();
        levels.LevelsInfo = typeof(LevelTimeline).Assembly.GetTypes()
            .Where(t => typeof(LevelTimeline).IsAssignableFrom(t) && t.Name.Contains("VR") && t.Name.EndsWith("FlowControl"))
            .Select(t => new LevelSetupVR.LevelInfoVR { Name = t.Name.Substring(0, t.Name.Length - "FlowControl".Length) }).ToList();
        levels.Init();

        var prefabs = new GameObject("VrPrefabs");
        prefabs.SetActive(false);

        var head = Child(prefabs, "Head");
        head.tag = "MainCamera";
        head.AddComponent<Camera>();
        head.AddComponent<VrHmdController>();
        var headTrigger = head.AddComponent<SphereCollider>();
        headTrigger.isTrigger = true;
        headTrigger.radius = 0.2f;
        // The weapons aim along CameraManager's view: its container is the head, holding the head camera's marker.
        Child(head, "UICamera").AddComponent<Camera>();
        Child(head, "_Camera").AddComponent<StandardCameraPrefab>().StandardCamera = head.GetComponent<Camera>();
        head.AddComponent<CameraManager>().Container = head.transform;

        var hand = Child(prefabs, "Hand");
        VrHandController handController = hand.AddComponent<VrHandController>();
        Set(handController, "punchControl", hand.AddComponent<VRPunch>());
        Set(handController, "_MaxThrowVelocity", 20f);
        Set(handController, "_ThrowPower", 1f);
        Set(handController, "_InitialAngularVelocityDamping", 10f);
        handController.ItemPickupTimeshiftAmount = 0.5f;
        handController.ItemPickupTimeshiftDuration = 0.3f;
        handController.ItemThrowTimeshiftAmount = 0.5f;
        handController.ItemThrowTimeshiftDuration = 0.3f;
        handController.pickEnviroLayer = 1 << 0;
        hand.AddComponent<MindDeathWaveComponent>();
        if (device == VrDevice.OculusRift)
        {
            handController.OculusLeftTouch = Touch<OculusTouchController>(hand, "OculusLeftTouch");
            handController.OculusRightTouch = Touch<OculusTouchController>(hand, "OculusRightTouch");
        }
        else
        {
            handController.viveLeftController = Touch<ViveTouchController>(hand, "ViveLeftController");
            handController.viveRightController = Touch<ViveTouchController>(hand, "ViveRightController");
        }

        var haptics = Child(prefabs, "VrHapticSystem").AddComponent<VrHapticSystem>();
        Set(haptics, "_presets", new[] { "{_presetName:'ItemHover',_looped:true" + Curve(0.3f, 0.3f), "{_presetName:'Gunshot',_duration:0.15" + Curve(1f, 0f), "{_presetName:'Punch',_duration:0.1" + Curve(1f, 0f) }
            .Select(JsonUtility.FromJson<HapticPreset>).ToList());
        Child(prefabs, "MindDeathWaveSystem").AddComponent<MindDeathWaveSystem>().isEnabled = true;

        var player = new GameObject("VrPlayer");
        player.SetActive(false);
        player.tag = "Player";
        player.layer = LayerMask.NameToLayer("Player");
        player.transform.position = ground;
        var body = player.AddComponent<CapsuleCollider>();
        body.isTrigger = true;
        body.center = new Vector3(0f, 0.9f, 0f);
        body.height = 1.8f;
        player.AddComponent<PlayerVR>();
        player.AddComponent<PlayerActionsVR>();
        VrPlayerAvatar avatar = player.AddComponent<VrPlayerAvatar>();
        avatar.handPrefab = handController;
        avatar.hmdPrefab = head.GetComponent<VrHmdController>();
        VrGame.VrSetup = device;
        OVRInput.LeftGrip = OVRInput.RightGrip = OVRInput.Fists = false;
        VrGame game = player.AddComponent<VrGame>();
        game.avatar = avatar;
        game.systems = new[] { Child(prefabs, "VrTrackingSystem").AddComponent<VrTrackingSystem>(), Child(prefabs, "VrInputSystem").AddComponent<VrInputSystem>(),
                haptics, prefabs.transform.Find("MindDeathWaveSystem").GetComponent<MindDeathWaveSystem>(),
                Child(prefabs, "PlayerPhysicsSystem").AddComponent<PlayerPhysicsSystem>(), (GameSystem)Child(prefabs, "OmniVRMainScene").AddComponent<OmniVRMainScene>() }
            .Select(system => new GameSystemField { prefab = system, name = system.name }).ToArray();
        player.AddComponent<VrKeyTracking>();
        player.AddComponent<VrReadout>();
        player.SetActive(true);
        return player;
    }

    /// <summary>
    /// The pistol's VR pickup (an inactive asset): WeaponPrefabs' pistol pickup holding its gun, with the point the
    /// hand's socket holds it by.
    /// </summary>
    public static GameObject Pistol()
    {
        var prefabs = new GameObject("VrWeaponPrefabs");
        prefabs.SetActive(false);
        GunPickup pickup = UnityEngine.Object.Instantiate(WeaponPrefabs.Pistol(), prefabs.transform).GetComponent<GunPickup>();
        UnityEngine.Object.Instantiate(pickup.gunPrefab, pickup.transform).transform.localPosition = Vector3.zero;
        pickup.AttachmentPoint = Child(pickup.gameObject, "AttachmentPoint").transform;
        return pickup.gameObject;
    }

    // A preset's amplitude and frequency curves, straight from the start value to the end value (closes its JSON).
    private static string Curve(float start, float end)
    {
        string curve = "{keys:[{time:0,value:" + start + "},{time:1,value:" + end + "}]}";
        return ",_amplitudeCurve:" + curve + ",_frequencyCurve:" + curve + "}";
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    private static T Touch<T>(GameObject hand, string name) where T : TouchController
    {
        var model = Child(hand, name);
        model.SetActive(false);
        if (typeof(T) == typeof(ViveTouchController))
            Set(model.AddComponent<ViveTouchController>(), "steamControllerInput", model.AddComponent<SteamVR_TrackedController>());
        T touch = model.GetComponent<T>() ?? model.AddComponent<T>();
        touch.objectSnap = Child(model, "ObjectSnap").transform;
        touch.inHandAttachementSocket = Child(model, "InHandAttachementSocket").transform;
        touch.physics = model.AddComponent<Rigidbody>();
        touch.physics.isKinematic = true;
        touch.MaterialSwitcher = model.AddComponent<MaterialSwitcher>();
        touch.handModel = Child(model, "HandModel");
        model.SetActive(true);
        return touch;
    }
}

/// <summary>
/// The headset's and controllers' tracking, driven by keys: W/S walk forward and back, A/D step sideways, J/L turn,
/// I/K raise and lower the hands, Y swings the right hand forward (fast enough to throw what it holds). The head
/// stays at eye height over the player; each hand sits at its offset (LeftHand, RightHand) in front of the body, and
/// its controller's body gets the hand's tracked velocity.
/// </summary>
public class VrKeyTracking : MonoBehaviour
{
    public Vector3 LeftHand = new Vector3(-0.2f, 1.2f, 0.35f);
    public Vector3 RightHand = new Vector3(0.2f, 1.2f, 0.35f);

    private const float Speed = 1.5f, SwingTime = 0.2f;

    private float swing = -1f;

    private void Update()
    {
        VrPlayerAvatar avatar = GetComponent<VrPlayerAvatar>();
        if (avatar.HmdController == null)
            return;
        float dt = Time.unscaledDeltaTime;
        float walk = Key(KeyCode.W) - Key(KeyCode.S), strafe = Key(KeyCode.D) - Key(KeyCode.A);
        transform.position += transform.rotation * new Vector3(strafe, 0f, walk) * Speed * dt;
        transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y + (Key(KeyCode.L) - Key(KeyCode.J)) * 90f * dt, 0f);
        float reach = (Key(KeyCode.I) - Key(KeyCode.K)) * Speed * dt;
        LeftHand.y += reach;
        RightHand.y += reach;
        if (Input.GetKeyDown(KeyCode.Y))
            swing = 0f;
        Vector3 swingOffset = Vector3.zero;
        if (swing >= 0f)
        {
            swing += dt;
            swingOffset = Vector3.forward * Mathf.Sin(Mathf.PI * Mathf.Min(swing / SwingTime, 1f)) * 0.6f;
            if (swing >= SwingTime)
                swing = -1f;
        }
        avatar.Head.position = transform.position + Vector3.up * 1.7f;
        avatar.Head.rotation = transform.rotation;
        Track(avatar.LeftController, LeftHand, Vector3.zero, dt);
        Track(avatar.RightController, RightHand + swingOffset, swing >= 0f ? new Vector3(12f, 0f, 0f) : Vector3.zero, dt);
    }

    private void Track(VrHandController hand, Vector3 offset, Vector3 angularVelocity, float dt)
    {
        Vector3 last = hand.transform.position;
        hand.transform.position = transform.position + transform.rotation * offset;
        hand.transform.rotation = transform.rotation;
        TouchController touch = hand.CurrentController;
        if (dt > 0f)
            touch.physics.velocity = (hand.transform.position - last) / dt;
        touch.physics.angularVelocity = angularVelocity;
    }

    private static float Key(KeyCode key)
    {
        return Input.GetKey(key) ? 1f : 0f;
    }
}

/// <summary>
/// Shows the time scale, what each hand holds (with a gun's rounds) and the enemies left on the console line under the
/// terminal's screen (only when the console is a terminal).
/// </summary>
public class VrReadout : TimeScaleReadout
{
    protected override string Text()
    {
        VrPlayerAvatar avatar = GetComponent<VrPlayerAvatar>();
        if (avatar.LeftController == null)
            return null;
        return base.Text() + " | left hand: " + Held(avatar.LeftController) + " | right hand: " + Held(avatar.RightController)
            + " | enemies: " + (BriraroAiManager.CURRENT != null ? BriraroAiManager.CURRENT.controllers.Count : 0);
    }

    private static string Held(VrHandController hand)
    {
        PickupProxy held = hand.CurrentPickup;
        if (held == null)
            return "-";
        return held.GameObject.name.Replace("(Clone)", "") + (held.Gun != null ? " (" + held.Gun.ammoCount + ")" : "");
    }
}
