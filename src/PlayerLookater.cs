/*
 * Turns the player's CameraLook rigs to face a world point. As a component, it aims at its own
 * position in Start and in each Update, then destroys its object on the third Update.
 * LookAtMePlayer and the static variant set rig rotations directly. LookAtMeTweened instead
 * rotates the standard camera over time with a DOTween tweener, which StopLooking or a new call
 * kills.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerLookater : MonoBehaviour
{
    private static PlayerLookater Instance = null;

    [ShowInDebug]
    public float rotationX = 0F;
    [ShowInDebug]
    public float rotationY = 0F;

    private Transform standardCamera;
    private int count = 0;
    public Tweener rotationTweener;

    [ShowInDebug]
    public Quaternion cameraRotation;

    private PlayerLookater() { }

    public static PlayerLookater GetInstance()
    {
        return Instance ?? (Instance = new PlayerLookater());
    }

    private void Start()
    {
        LookAtMePlayer(transform.position);
    }

    /// <summary>
    /// count goes 0, 1, 2 across Updates, so the aim runs in Start and three Updates before Destroy
    /// takes effect.
    /// </summary>
    private void Update()
    {
        LookAtMePlayer(transform.position);

        if (count == 2)
        {
            Destroy(gameObject);
        }

        ++count;
    }

    /// <summary>
    /// Resets every rig to identity, then sets yaw rigs, then pitch rigs, so each LookAt starts
    /// from a known pose. Yaw rigs keep only the world yaw as their local rotation. Returns quietly
    /// when no object is tagged Player.
    /// </summary>
    public void LookAtMePlayer(Vector3 pos)
    {
        var player = GameObject.FindWithTag("Player");

        if (player == null)
        {
            return;
        }

        var cameraLooks = player.GetComponentsInChildren<CameraLook>();

        for (int i = 0; i < cameraLooks.Length; ++i)
        {
            cameraLooks[i].transform.localRotation = Quaternion.identity;
        }

        for (int i = 0; i < cameraLooks.Length; ++i)
        {
            if (cameraLooks[i].axes == CameraLook.RotationAxes.X)
            {
                cameraLooks[i].transform.LookAt(pos);
                cameraLooks[i].transform.localRotation = Quaternion.Euler(0f, cameraLooks[i].transform.rotation.eulerAngles.y, 0f);
            }
        }

        for (int i = 0; i < cameraLooks.Length; ++i)
        {
            if (cameraLooks[i].axes == CameraLook.RotationAxes.Y) 
            {
                cameraLooks[i].transform.LookAt(pos);
                // World pitch comes as 0 to 360; values above maximumY are wrapped negative, so
                // looking up 10° reads 350 and becomes −10. rotationY gets the negated value so
                // the rig's own state matches the new pose.
                float eulerY = cameraLooks[i].transform.rotation.eulerAngles.x;
                if (eulerY > cameraLooks[i].maximumY)
                {
                    eulerY -= 360;
                }
                cameraLooks[i].transform.localRotation = Quaternion.Euler(eulerY, 0, 0);
                cameraLooks[i].rotationY = -eulerY;
            }
        }
    }

    /// <summary>
    /// Any running rotation is killed first so two tweens never fight over the camera; the new one
    /// eases with InOutSine over time seconds.
    /// </summary>
    public void LookAtMeTweened(Vector3 pos, float time = 1f)
    {
        standardCamera = CameraManager.Instance.StandardCameraTransform;
        Vector3 relativePos = pos - standardCamera.position;
        Quaternion toRotation = Quaternion.LookRotation(relativePos);

        if (rotationTweener != null)
        {
            rotationTweener.Kill();
        }

        rotationTweener = standardCamera.DORotateQuaternion(toRotation, time).SetEase(Ease.InOutSine).SetUpdate(UpdateType.Normal);
    }

    public void StopLooking()
    {
        if (rotationTweener != null)
        {
            rotationTweener.Kill();
        }
    }

    /// <summary>
    /// Same reset, yaw then pitch sequence as LookAtMePlayer, but the pitch is used without
    /// wrapping and rotationY on the rigs is left as it was.
    /// </summary>
    public static void PlayerExclamationMarkLookOverThereExclamationMark(Vector3 pos)
    {
        GameObject player = GameObject.FindWithTag("Player");
        CameraLook[] cameraLooks = player.GetComponentsInChildren<CameraLook>();

        for (int i = 0; i < cameraLooks.Length; ++i)
        {
            cameraLooks[i].transform.localRotation = Quaternion.identity;
        }

        for (int i = 0; i < cameraLooks.Length; ++i)
        {
            if (cameraLooks[i].axes == CameraLook.RotationAxes.X)
            {
                cameraLooks[i].transform.LookAt(pos);
                cameraLooks[i].transform.localRotation = Quaternion.Euler(0f, cameraLooks[i].transform.rotation.eulerAngles.y, 0f);
            }
        }

        for (int i = 0; i < cameraLooks.Length; ++i)
        {
            if (cameraLooks[i].axes == CameraLook.RotationAxes.Y)
            {
                cameraLooks[i].transform.LookAt(pos);
                cameraLooks[i].transform.localRotation = Quaternion.Euler(cameraLooks[i].transform.rotation.eulerAngles.x, 0f, 0f);
            }
        }
    }
}
