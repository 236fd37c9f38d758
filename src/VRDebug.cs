/*
 * Removes any OVROverlay component from this object as soon as it wakes.
 */
using UnityEngine;

public class VRDebug : MonoBehaviour {
    private void Awake() {
        OVROverlay overlay = GetComponent<OVROverlay>();
        if (overlay != null) {
            Destroy(overlay);
        }
    }

}
