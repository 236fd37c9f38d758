using InControl;
using UnityEngine;

/// <summary>
/// Looking around with the right stick, one axis per rig: an X rig turns its transform left and
/// right, a Y rig pitches it up and down between minimumY and maximumY (rotationY is the pitch,
/// positive looking up). Looking works in real time, so the view turns while the world stands
/// still. CameraLookX and CameraLookY are the player's two rigs; lastFrameXmovement and
/// lastFrameYmovement are how many degrees each turned in the last frame, which counts as the
/// player acting. In drunk mode the view lags behind the stick.
/// </summary>
public class CameraLook : MonoBehaviour
{
    public enum RotationAxes
    {
        X,
        Y
    }

    public static CameraLook CameraLookX;

    public static CameraLook CameraLookY;

    public static float lastFrameXmovement;

    public static float lastFrameYmovement;

    /// <summary>
    /// The stick's up looks down; the player controller sets it from the save.
    /// </summary>
    public static bool InvertY;

    public RotationAxes axes = RotationAxes.X;

    /// <summary>
    /// Degrees per second at full stick.
    /// </summary>
    public float sensitivityX = 120f;

    public float sensitivityY = 120f;

    [HideInInspector]
    public float originalSensitivityX;

    [HideInInspector]
    public float originalSensitivityY;

    public float minimumY = -85f;

    public float maximumY = 85f;

    public float rotationY;

    public bool DrunkMode;

    public float DrunkLag = 3f;

    private float drunkInput;

    private void Awake()
    {
        originalSensitivityX = sensitivityX;
        originalSensitivityY = sensitivityY;
        if (axes == RotationAxes.X)
        {
            CameraLookX = this;
        }
        else
        {
            CameraLookY = this;
        }
    }

    private void OnDestroy()
    {
        if (CameraLookX == this)
        {
            CameraLookX = null;
        }
        if (CameraLookY == this)
        {
            CameraLookY = null;
        }
    }

    private void OnDisable()
    {
        SetLastFrameMovement(0f);
    }

    private void Update()
    {
        TwoAxisInputControl stick = InputManager.ActiveDevice.RightStick;
        float input = axes == RotationAxes.X ? stick.X : (InvertY ? -stick.Y : stick.Y);
        if (DrunkMode)
        {
            drunkInput = Mathf.Lerp(drunkInput, input, Mathf.Clamp01(DrunkLag * Time.unscaledDeltaTime));
            input = drunkInput;
        }
        else
        {
            drunkInput = input;
        }

        if (axes == RotationAxes.X)
        {
            float movement = input * sensitivityX * Time.unscaledDeltaTime;
            transform.Rotate(0f, movement, 0f);
            SetLastFrameMovement(movement);
        }
        else
        {
            float previous = rotationY;
            rotationY = Mathf.Clamp(rotationY + input * sensitivityY * Time.unscaledDeltaTime, minimumY, maximumY);
            transform.localRotation = Quaternion.Euler(-rotationY, 0f, 0f);
            SetLastFrameMovement(rotationY - previous);
        }
    }

    private void SetLastFrameMovement(float movement)
    {
        if (axes == RotationAxes.X)
        {
            lastFrameXmovement = movement;
        }
        else
        {
            lastFrameYmovement = movement;
        }
    }
}
