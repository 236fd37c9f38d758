using UnityEngine;

/// <summary>
/// Marker on the player camera object that tells CameraManager which of its cameras is the
/// standard view and which one draws the blackness.
/// </summary>
public class StandardCameraPrefab : MonoBehaviour
{
    public Camera StandardCamera;
    public Camera BlacknessCamera;
}
