using UnityEngine;

/// <summary>
/// Lets looking around move time: the angle CameraAngle turns through each frame, in degrees per
/// real second, feeds a time shifter, reaching maxTimeModifier at angularSpeedForFullModifier.
/// </summary>
public class CameraLookTimeControl : MonoBehaviour
{
    private static CameraLookTimeControl current;

    public Transform CameraAngle;

    public float angularSpeedForFullModifier = 360f;

    public float maxTimeModifier = 0.5f;

    private InstantTimeShifter lookTimeShifter;
    private Quaternion lastRotation;
    private bool hasLastRotation;
    private float rotationAccumulated;

    /// <summary>
    /// Forgets the turning gathered so far and takes the current view as the new reference, so a
    /// view snapped by a teleport or hotswitch does not count as the player looking around.
    /// </summary>
    public static void ResetRotationAccumulated()
    {
        if (current != null)
        {
            current.rotationAccumulated = 0f;
            current.hasLastRotation = false;
            current.lookTimeShifter.Reset(0f);
        }
    }

    private void Awake()
    {
        current = this;
        lookTimeShifter = TimeControl.GetNewAsymmetricSmoothLinearInstantTimeShifter(0.025f, 0.5f);
    }

    private void Update()
    {
        if (CameraAngle == null)
        {
            return;
        }
        if (!hasLastRotation)
        {
            lastRotation = CameraAngle.rotation;
            hasLastRotation = true;
        }
        rotationAccumulated += Quaternion.Angle(lastRotation, CameraAngle.rotation);
        lastRotation = CameraAngle.rotation;

        float realDeltaTime = Time.unscaledDeltaTime;
        if (realDeltaTime <= 0f)
        {
            return;
        }
        float angularSpeed = rotationAccumulated / realDeltaTime;
        lookTimeShifter.CurrentTimeModifier = Mathf.Clamp01(angularSpeed / angularSpeedForFullModifier) * maxTimeModifier;
        rotationAccumulated = 0f;
    }

    private void OnDestroy()
    {
        if (current == this)
        {
            current = null;
        }
    }
}
