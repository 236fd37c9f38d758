using ObdaDex.Structures;
using UnityEngine;

namespace ObdaDex.Wrappers
{
    /// <summary>
    /// OpenVR platform wrapper with no VR runtime attached: the head is the main camera, tracked relative to the root
    /// of its rig; the hands are not connected, no input is used and the play area is unknown.
    /// </summary>
    public class Eltalin_VRPlatformWrapperOpenVR : Eltalin_VRPlatformWrapper
    {
        public override DeviceTrackingInfo GetDeviceTrackingInfo(TypeOfDevice device)
        {
            DeviceTrackingInfo info = new DeviceTrackingInfo();
            info.Rotation = Quaternion.identity;
            Camera camera = Camera.main;
            if (device == TypeOfDevice.HMD && camera != null)
            {
                Transform root = camera.transform.root;
                info.Position = root.InverseTransformPoint(camera.transform.position);
                info.Rotation = Quaternion.Inverse(root.rotation) * camera.transform.rotation;
                info.IsConnected = true;
                info.HasTracking = true;
            }
            return info;
        }

        public override void RegisterInputEvents()
        {
        }

        internal override Eltalin_Vector2 PlayAreaSize()
        {
            return new Eltalin_Vector2(0f, 0f);
        }

        internal override Eltalin_Vector2[] BoundaryPoints()
        {
            return new Eltalin_Vector2[0];
        }

        public override bool AreBoundsVisible()
        {
            return false;
        }

        public override string HMD_Model_ID()
        {
            return string.Empty;
        }

        public override string TrackingSystem()
        {
            return string.Empty;
        }

        public override float IPD()
        {
            return 0f;
        }

        public override bool GetAsynchronousSetting()
        {
            return false;
        }

        public float RenderTargetMultiplier()
        {
            return 1f;
        }

        public override void TryToGetUserTransform(out Transform userRoot, out Transform eyeCamera)
        {
            Camera camera = Camera.main;
            eyeCamera = camera != null ? camera.transform : null;
            userRoot = camera != null ? camera.transform.root : null;
        }
    }
}
