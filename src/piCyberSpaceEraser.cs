/*
 * Each frame, casts a ray along the camera's view and either highlights the destructible block it
 * hits or starts destroying it. The static Instance lets the level timelines disable the eraser,
 * which stops this raycasting.
 */
using Utilities;
using Utilities.CameraEffects;
using UnityEngine;
using InControl;
using DG.Tweening;

public class piCyberSpaceEraser : MonoBehaviour {
    public GameObject particlesPrefab;
    public static piCyberSpaceEraser Instance;
    public LayerMask mask;
    public Material animateHoverMaterial;
    /// <summary>
    /// Set once hitCountToAutomatic reaches zero; from then on any block the ray hits is destroyed
    /// without input.
    /// </summary>
    private bool automatic;
    public int hitCountToAutomatic = 10;
    
    private void Awake()
    {
        Instance = this;
    }
    void Start ()
    {
    }
	
	// Update is called once per frame
	private void Update () {
        var ray = new Ray(CameraManager.Instance.transform.position, CameraManager.Instance.StandardCamera.transform.forward);
        RaycastHit hitInfo = new RaycastHit();
        // The ray reaches 400 units, hits only mask layers and ignores triggers; with no hit,
        // hitInfo keeps a null collider.
        Physics.Raycast(ray, out hitInfo, 400, this.mask, QueryTriggerInteraction.Ignore);
            if (hitInfo.collider != null)
            {
                piCyberSpaceDestructibleBlock block = hitInfo.collider.gameObject.GetComponent<piCyberSpaceDestructibleBlock>();
                // Blocks already shrinking are skipped, so StartDestruction runs once per block.
                if (block != null && !block.destructionStarted)
                {
                    if (InputManager.ActiveDevice.RightBumper.IsPressed || InputManager.ActiveDevice.RightTrigger > 0.5f || InputManager.ActiveDevice.Action1.IsPressed || automatic)
                    {
                        // The block reads these in its own Update and when it is destroyed, so
                        // they are handed over before destruction starts.
                        block.particlesPrefab = particlesPrefab;
                        block.animateHoverMaterial = animateHoverMaterial;
                        block.StartDestruction();
                        hitCountToAutomatic--;
                        // With the default of 10, the tenth block destroyed switches on automatic
                        // mode.
                        if (hitCountToAutomatic <= 0) automatic = true;
                        TimeControl.GetNewSimplifiedTimeShifter(sw: 1.5f);
                    }
                    else
                    {
                        block.animateHover = true;
                        block.animateHoverMaterial = animateHoverMaterial;
                    }
                }
        }
    }
}
