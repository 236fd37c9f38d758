// Stand-in for Oculus OVROverlay: a compositor layer component; no headset here, so it shows nothing.
using UnityEngine;

public class OVROverlay : MonoBehaviour
{
}
