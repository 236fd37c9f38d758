// The engine's part of the desktop player: the objects a level scene holds for the player, as the player prefab would.
using System;
using Assets.Scripts.GUI;
using UnityEngine;

public static class PlayerRig
{
    /// <summary>
    /// Builds the player standing on ground (a point on the floor): the "Player"-tagged body "_Player"
    /// (CharacterController, PlayerController, PlayerActions, CameraManager, HandManager holding the bare hand (its model
    /// a blank placeholder), the yaw CameraLook X, the "Forward" child and the body model animated in the hacker room),
    /// the pitch rig (CameraLook Y) holding the camera container (its head animation following the time scale), the
    /// "_Camera" ("MainCamera"-tagged) and "UICamera" cameras CameraManager looks up, the swept collider for bullets, the
    /// 2D crosshair with a shape per crosshair type and the hotswitch one, the hotswitch power when asked (TeleportPower,
    /// whose overlay stays on the terminal), TimeControl, the object pool and the death camera clip. No level geometry
    /// ships, so when nothing lies under ground a floor is built there.
    /// Returns the player.
    /// </summary>
    public static GameObject Build(Vector3 ground = default(Vector3), bool hotswitch = true)
    {
        Ground(ground);
        if (PoolerScript.Instance == null)
            new GameObject("Pooler").AddComponent<PoolerScript>();

        new GameObject("UICamera").AddComponent<Camera>();
        var cameraObject = new GameObject("_Camera");
        cameraObject.tag = "MainCamera";
        Camera standardCamera = cameraObject.AddComponent<Camera>();
        var blacknessObject = new GameObject("BlacknessCamera");
        blacknessObject.transform.SetParent(cameraObject.transform, false);
        StandardCameraPrefab cameraPrefab = cameraObject.AddComponent<StandardCameraPrefab>();
        cameraObject.AddComponent<CameraProxy>();
        cameraPrefab.StandardCamera = standardCamera;
        cameraPrefab.BlacknessCamera = blacknessObject.AddComponent<Camera>();

        // Built switched off so that every field is set before the components' Awake runs, as in a loaded scene.
        var player = new GameObject("_Player");
        player.SetActive(false);
        player.tag = "Player";
        player.layer = LayerMask.NameToLayer("Player");
        // PlayerController keeps the body 0.11 above the ground plus its height; the body stands at the eyes, 1.6 m up,
        // the height the church walk adds to its floor waypoints to compare with the player's position.
        player.transform.position = ground + Vector3.up * 1.6f;

        CharacterController controller = player.AddComponent<CharacterController>();
        controller.height = 1.49f;
        controller.radius = 0.4f;
        new GameObject("Forward").transform.SetParent(player.transform, false);

        player.AddComponent<CameraLook>().axes = CameraLook.RotationAxes.X;
        var pitch = new GameObject("CameraLookY");
        pitch.transform.SetParent(player.transform, false);
        pitch.transform.localPosition = Vector3.zero;
        pitch.AddComponent<CameraLook>().axes = CameraLook.RotationAxes.Y;
        var container = new GameObject("CameraContainer");
        container.transform.SetParent(pitch.transform, false);
        container.AddComponent<CameraDeathClip>();
        container.AddComponent<Animator>();
        container.AddComponent<PlayerHeadMovement>();

        CameraManager cameraManager = player.AddComponent<CameraManager>();
        cameraManager.Container = container.transform;
        cameraManager.CameraAnimation = container.AddComponent<Animation>();
        cameraManager.CameraLookTimeControl = player.AddComponent<CameraLookTimeControl>();
        container.AddComponent<CameraDeathAnimationEventReciever>();

        HandManager hand = player.AddComponent<HandManager>();
        var prefabs = new GameObject("PlayerPrefabs");
        prefabs.SetActive(false);
        var takedown = new GameObject("TakedownWeapon");
        takedown.transform.SetParent(prefabs.transform, false);
        takedown.AddComponent<TakedownWeapon>();
        var handModel = new GameObject("HandModel");
        handModel.transform.SetParent(takedown.transform, false);
        handModel.AddComponent<MeshRenderer>();
        hand.TakedownWeaponPrefab = takedown;

        var body = new GameObject("PlayerCollider");
        body.layer = player.layer;
        body.transform.SetParent(player.transform, false);
        CapsuleCollider bodyCollider = body.AddComponent<CapsuleCollider>();
        bodyCollider.isTrigger = true;
        body.AddComponent<CustomCollider>();

        var crosshair = new GameObject("Crosshair2D");
        crosshair.transform.SetParent(player.transform, false);
        var crosshairCamera = new GameObject("CrosshairCamera");
        crosshairCamera.transform.SetParent(crosshair.transform, false);
        foreach (CrosshairType type in new[] { CrosshairType.Gun, CrosshairType.Hand, CrosshairType.Katana, CrosshairType.Takedown })
        {
            var shape = new GameObject("Crosshair" + type);
            shape.transform.SetParent(crosshair.transform, false);
            shape.AddComponent<MeshRenderer>();
            shape.AddComponent<Crosshair>().Type = type;
        }
        var hotswitchCrosshair = new GameObject("HotswitchCrosshair");
        hotswitchCrosshair.transform.SetParent(crosshair.transform, false);
        hotswitchCrosshair.AddComponent<HotswitchCrosshair>();
        Crosshair2D crosshair2D = crosshair.AddComponent<Crosshair2D>();
        crosshair2D.CrosshairCamera = crosshairCamera.AddComponent<Camera>();

        var bodyModel = new GameObject("PlayerBodyModel");
        bodyModel.transform.SetParent(player.transform, false);
        bodyModel.AddComponent<Animator>();
        bodyModel.AddComponent<PlayerAnimationController>();

        PlayerController playerController = player.AddComponent<PlayerController>();
        playerController.groundLayers = ~(1 << player.layer);
        PlayerActions actions = player.AddComponent<PlayerActions>();
        actions.attackMask = ~(1 << player.layer);
        actions.LookLayers = actions.attackMask;
        if (hotswitch)
            player.AddComponent<TeleportPower>();

        player.AddComponent<TimeScaleReadout>();
        player.SetActive(true);
        // PlayerController.Init takes the controls away; a level's flow hands them over at its start (here at once,
        // since no level flow asset ships), and may take them away again.
        playerController.PlayerControlled = true;
        hand.GiveTakeDownWeapon();
        return player;
    }

    /// <summary>
    /// What any player stands in: the floor under ground when nothing lies there, and TimeControl.
    /// </summary>
    public static void Ground(Vector3 ground)
    {
        RaycastHit hit;
        if (!Physics.Raycast(ground + Vector3.up * 0.5f, Vector3.down, out hit, 1f))
        {
            var floor = new GameObject("Floor");
            floor.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
            floor.transform.position = ground + Vector3.down * 0.5f;
        }
        if (TimeControl.Instance == null)
            new GameObject("TimeControl").AddComponent<TimeControl>();
    }
}

/// <summary>
/// The death camera clip's end: the clip sends DeathAnimationComplete to the camera's receiver when it has played
/// through (in game time, as an animation does).
/// </summary>
public class CameraDeathClip : MonoBehaviour
{
    public float length = 0.8f;

    private float played = -1f;

    private void Update()
    {
        Animation cameraAnimation = GetComponent<Animation>();
        bool deathPlaying = cameraAnimation != null && cameraAnimation.isPlaying && cameraAnimation["PlayerCameraDeath"].enabled;
        if (!deathPlaying)
        {
            played = -1f;
            return;
        }
        if (played < 0f)
            played = 0f;
        played += Time.deltaTime;
        if (played >= length)
        {
            played = -1f;
            cameraAnimation.Stop();
            GetComponent<CameraDeathAnimationEventReciever>().DeathAnimationComplete();
        }
    }
}

/// <summary>
/// Shows the game's time scale on the console line under the terminal's screen while a player is in the level (only
/// when the console is a terminal).
/// </summary>
public class TimeScaleReadout : MonoBehaviour
{
    private string shown;

    // The line's text; null shows nothing yet.
    protected virtual string Text()
    {
        return "time scale " + Time.timeScale.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
    }

    private void Update()
    {
        if (Console.IsOutputRedirected)
            return;
        string text = Text();
        if (text == null || (text == shown && Time.frameCount % 30 != 0))
            return;
        shown = text;
        Console.Out.Write("\u001b7\u001b[25;1H\u001b[2K" + text + "\u001b8");
        Console.Out.Flush();
    }
}
