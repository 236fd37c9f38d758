using System;
using ObdaDex.Structures;
using UnityEngine;

namespace ObdaDex.Wrappers
{
    public abstract class Eltalin_VRPlatformWrapper
    {
        public event Action<int, TypeOfDevice> InputUsedEvent;

        public abstract DeviceTrackingInfo GetDeviceTrackingInfo(TypeOfDevice device);

        public abstract void RegisterInputEvents();

        internal abstract Eltalin_Vector2 PlayAreaSize();

        internal abstract Eltalin_Vector2[] BoundaryPoints();

        public abstract bool AreBoundsVisible();

        public abstract string HMD_Model_ID();

        public abstract string TrackingSystem();

        public abstract float IPD();

        public abstract bool GetAsynchronousSetting();

        public abstract void TryToGetUserTransform(out Transform userRoot, out Transform eyeCamera);
    }
}
