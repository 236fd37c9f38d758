/*
 * Holds the headset camera and creates one on this object in Awake if none is assigned. It snaps a
 * VRHeadset item onto the head while the item stays in this trigger unheld and unsnapped.
 * IgnoreNextTriggerEnter blocks that snap until a headset leaves the trigger.
 */
using UnityEngine;

public class VrHmdController : MonoBehaviour
{
    public Transform SnapTarget;
    public Transform TeleportTarget;
    
    [SerializeField]
    private Camera camera;

    public bool IgnoreNextTriggerEnter;

    public Camera Camera
    {
        get
        {
            return camera;
        }
    }


    private void Awake()
    {
        if (camera == null)
        {
            camera = GetComponent<Camera>();
            if (camera == null)
            {
                camera = gameObject.AddComponent<Camera>();
            }
        }
    }

    public void OnTriggerStay(Collider other)
    {
        VRHeadset headset = other.GetComponent<VRHeadset>();
        if (headset != null && headset.Snap==null && !headset.IsPickedUp)
        {
            if (!IgnoreNextTriggerEnter)
            {
                headset.OnSnap(this);
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        VRHeadset headset = other.GetComponent<VRHeadset>();
        if (headset != null)
        {
            IgnoreNextTriggerEnter = false;
        }
    }
}
