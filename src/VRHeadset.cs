using UnityEngine;

/// <summary>
/// The in-game headset the player can take off and put back on. It sits on the head while snapped
/// to the head controller; grabbing it takes it off, and the head ignores it until it has left the
/// head's trigger once, so it is not put straight back on.
/// </summary>
public class VRHeadset : SimplePickup
{
    public VrHmdController Snap { get; private set; }

    public void OnSnap(VrHmdController hmd)
    {
        Snap = hmd;
        transform.SetParent(hmd.SnapTarget != null ? hmd.SnapTarget : hmd.transform);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.isKinematic = true;
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }
        MonoBehaviourSingleton<OmniVRMainScene>.Instance.IsHeadSetOnPlayersHead = true;
    }

    /// <summary>
    /// The headset appears in the scene, to be taken.
    /// </summary>
    public void Activate()
    {
        gameObject.SetActive(true);
    }

    protected override void Update()
    {
        base.Update();
        if (Snap != null && IsPickedUp)
        {
            Snap.IgnoreNextTriggerEnter = true;
            Snap = null;
            MonoBehaviourSingleton<OmniVRMainScene>.Instance.IsHeadSetOnPlayersHead = false;
        }
    }
}
