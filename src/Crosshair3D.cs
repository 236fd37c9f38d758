/*
 * Places a crosshair along the average of two cameras' centre rays, pulled toward the viewer when
 * something on mask is hit within maxCrosshairDistance. Four child markers are spread by a shared
 * static offset. Static fields are shared by every instance, and the latest Awake sets the
 * markers.
 */
using UnityEngine;

[AddComponentMenu("SUPERHOT/Player/3D Crosshair")]
public class Crosshair3D : MonoBehaviour
{
	public static Ray ray;
	public LayerMask mask;

	private float maxCrosshairDistance = 4.0f;
	private Camera cameraLeft;
	private Camera cameraRight;

	private static Transform crosshairDisplay;
    private static Transform up;
    private static Transform down;
    private static Transform left;
    private static Transform right;
    private float currentCrosshairDistance;
	
	private static float initialOffset = 0.15f;
	private static float maxOffset = 0.3f;
	private static float resizeSpeed = 10f;
	private static float offset;
	
	void Awake()
	{
		up = transform.FindChild("Up");
		down = transform.FindChild("Down");
		left = transform.FindChild("Left");
		right = transform.FindChild("Right");
	}
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	
	public static void SetOffset()
	{
        // Sets the widest spread: 0.3 − 0.15 = 0.15.
        offset = maxOffset - initialOffset;
	}
    
    public static void SetOffset(float value)
    {
		offset = value;
        // Clamps so offset plus initialOffset never exceeds maxOffset; for example, 0.4 becomes
        // 0.15.
        if (offset + initialOffset > maxOffset)
        {
            offset = maxOffset - initialOffset;
        }
    }
    
    void RecalculateRay()
	{
		var rayLeft = cameraLeft.ViewportPointToRay (new Vector3 (0.5f, 0.5f, 0));
		var rayRight = cameraRight.ViewportPointToRay (new Vector3 (0.5f, 0.5f, 0));
		
		var rayInfinite = new Ray ((rayLeft.origin + rayRight.origin) / 2f,
		                           (rayLeft.direction + rayRight.direction) / 2f);
		
		RaycastHit hit;
		hit = new RaycastHit ();
		
		if (Physics.Raycast (rayInfinite.origin, rayInfinite.direction, out hit, maxCrosshairDistance, mask))
		{
			var distance = rayInfinite.origin - hit.point;
			// Maps a hit distance from 0.3–4 onto 1–4. Each call then moves a fifth of the way
			// there, and the crosshair snaps to 4 on a miss.
			var deiredCrosshairPosition = TimeControl.MapRange (distance.magnitude, 0.3f, maxCrosshairDistance,
			                                                    1, maxCrosshairDistance);

            currentCrosshairDistance = Mathf.Lerp(currentCrosshairDistance, deiredCrosshairPosition, 0.2f);
		}
		else
		{
            currentCrosshairDistance = maxCrosshairDistance;
		}
		
		ray.origin = rayInfinite.GetPoint (currentCrosshairDistance);
        ray.direction = rayInfinite.direction;

        Debug.DrawRay(rayLeft.origin, rayLeft.GetPoint(100), Color.magenta);
        Debug.DrawRay(rayRight.origin, rayRight.GetPoint(100), Color.cyan);
        Debug.DrawRay(rayInfinite.origin, rayInfinite.GetPoint(100), Color.blue);
        Debug.DrawRay(ray.origin, ray.GetPoint(100), Color.yellow);
	}
	
	void UpdateCrosshairPosition()
	{
        crosshairDisplay.position = ray.origin;
	}
	
	static void DecreaseOffset()
	{
		// Shrinks by a fraction dt·10 per call; at dt 0.02 the offset loses 20%.
		offset -= offset * Time.deltaTime * resizeSpeed;
		ApplyOffset ();
	}
	
	static void ApplyOffset()
	{
        // Up and down move on y and left and right on x, each keeping its own z.
        var off = offset + initialOffset;
        
        up.localPosition = new Vector3(0, off, up.localPosition.z);
        down.localPosition = new Vector3(0, -off, down.localPosition.z);
        left.localPosition = new Vector3(-off, 0, left.localPosition.z);
        right.localPosition = new Vector3(off, 0, right.localPosition.z);
	}
}
