using UnityEngine;

namespace ObdaDex.Wrappers
{
    /// <summary>
    /// One device's pose in tracking space (relative to the user root) for the current frame, with its input values.
    /// </summary>
    public struct DeviceTrackingInfo
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public bool IsConnected;
        public bool HasTracking;
        public double[] Input;
    }
}
