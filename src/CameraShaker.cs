using UnityEngine;

/// <summary>
/// Shakes the camera it sits on: a shake jolts its local position around the rest position by
/// up to power * MaxOffset, and the jolt dies away over real time, so hits shake the view even
/// while the world stands still. A stronger shake replaces a weaker one still running.
/// </summary>
public class CameraShaker : MonoBehaviour
{
    private static CameraShaker instance;

    public float MaxOffset = 0.1f;

    public float DecaySpeed = 3f;

    private float power;
    private bool shaking;
    private Vector3 restPosition;

    public static void Shake(float power)
    {
        if (instance != null)
        {
            instance.power = Mathf.Max(instance.power, power);
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void LateUpdate()
    {
        if (power <= 0f)
        {
            if (shaking)
            {
                transform.localPosition = restPosition;
                shaking = false;
            }
            return;
        }
        if (!shaking)
        {
            restPosition = transform.localPosition;
            shaking = true;
        }
        transform.localPosition = restPosition + Random.insideUnitSphere * power * MaxOffset;
        power = Mathf.Max(0f, power - DecaySpeed * Time.unscaledDeltaTime);
    }
}
