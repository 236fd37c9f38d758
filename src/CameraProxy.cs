using UnityEngine;

/// <summary>
/// Field of view holder for the player camera: effects and CameraManager write fov here and the
/// camera on this object takes it whenever it changes, so direct changes to the camera in between
/// are kept.
/// </summary>
public class CameraProxy : MonoBehaviour
{
    public static CameraProxy Instance { get; private set; }

    public float fov;

    private Camera proxiedCamera;
    private float appliedFov;

    private void Awake()
    {
        Instance = this;
        proxiedCamera = GetComponent<Camera>();
        if (proxiedCamera != null)
        {
            fov = proxiedCamera.fieldOfView;
        }
        appliedFov = fov;
    }

    private void LateUpdate()
    {
        if (proxiedCamera != null && fov != appliedFov)
        {
            proxiedCamera.fieldOfView = fov;
            appliedFov = fov;
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
