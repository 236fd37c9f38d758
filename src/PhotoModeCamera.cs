using UnityEngine;

/// <summary>
/// Free camera for photo mode. Game time is frozen while it is in use, so it moves on unscaled
/// time: W/S/A/D fly forward, back and sideways, Q/E go down and up, the arrow keys turn and tilt,
/// and LeftShift flies faster.
/// </summary>
public class PhotoModeCamera : MonoBehaviour
{
    public float moveSpeed = 2f;
    public float fastMoveMultiplier = 4f;
    public float turnSpeed = 60f;

    private Camera photoCamera;
    private float yaw;
    private float pitch;

    public Camera Camera
    {
        get
        {
            if (photoCamera == null)
            {
                photoCamera = GetComponentInChildren<Camera>();
            }
            return photoCamera;
        }
    }

    private void Start()
    {
        Vector3 euler = transform.rotation.eulerAngles;
        yaw = euler.y;
        pitch = euler.x > 180f ? euler.x - 360f : euler.x;
    }

    private void Update()
    {
        float dt = Time.unscaledDeltaTime;

        float turnYaw = Axis(KeyCode.RightArrow, KeyCode.LeftArrow);
        float turnPitch = Axis(KeyCode.DownArrow, KeyCode.UpArrow);
        yaw += turnYaw * turnSpeed * dt;
        pitch = Mathf.Clamp(pitch + turnPitch * turnSpeed * dt, -89f, 89f);
        transform.rotation = Quaternion.Euler(pitch, yaw, 0f);

        Vector3 move = transform.forward * Axis(KeyCode.W, KeyCode.S)
            + transform.right * Axis(KeyCode.D, KeyCode.A)
            + Vector3.up * Axis(KeyCode.E, KeyCode.Q);
        float speed = moveSpeed * (Input.GetKey(KeyCode.LeftShift) ? fastMoveMultiplier : 1f);
        transform.position += move * speed * dt;
    }

    private static float Axis(KeyCode positive, KeyCode negative)
    {
        float value = 0f;
        if (Input.GetKey(positive))
        {
            value += 1f;
        }
        if (Input.GetKey(negative))
        {
            value -= 1f;
        }
        return value;
    }
}
