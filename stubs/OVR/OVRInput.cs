// Stand-in for the Oculus SDK (OVRInput): no headset or Touch controllers are attached; the two Touch controllers are
// read from the keyboard (UnityEngine.Input), so the keys the host types drive them. A pressed axis reads 1.
// Fixed mapping:
//   right hand: G closes/opens the grip (hand trigger), T pulls the index trigger while held
//   left hand:  F closes/opens the grip, R pulls the index trigger while held
//   C clenches both fists (both grips and both triggers) or opens them again
// The fists' state is kept in LeftGrip, RightGrip and Fists. The last vibration sent to each controller is kept
// (Amplitude, Frequency); nothing shakes.
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    public enum Controller
    {
        None,
        LTouch,
        RTouch,
        All
    }

    public enum Axis1D
    {
        PrimaryIndexTrigger,
        PrimaryHandTrigger,
        SecondaryIndexTrigger,
        SecondaryHandTrigger
    }

    public enum Button
    {
        PrimaryIndexTrigger,
        PrimaryHandTrigger,
        SecondaryIndexTrigger,
        SecondaryHandTrigger
    }

    public static readonly Dictionary<Controller, float> Amplitude = new Dictionary<Controller, float>();
    public static readonly Dictionary<Controller, float> Frequency = new Dictionary<Controller, float>();

    public static bool LeftGrip, RightGrip, Fists;
    private static int readFrame = -1;

    /// <summary>
    /// Primary axes are those of the masked controller; a secondary axis on a single controller reads zero.
    /// </summary>
    public static float Get(Axis1D virtualMask, Controller controllerMask)
    {
        ReadToggles();
        if (controllerMask == Controller.All)
            return Mathf.Max(Get(virtualMask, Controller.LTouch), Get(virtualMask, Controller.RTouch));
        bool left = controllerMask == Controller.LTouch;
        if (!left && controllerMask != Controller.RTouch)
            return 0f;
        bool pressed = virtualMask == Axis1D.PrimaryHandTrigger ? (left ? LeftGrip : RightGrip)
            : virtualMask == Axis1D.PrimaryIndexTrigger && Input.GetKey(left ? KeyCode.R : KeyCode.T);
        return pressed || Fists ? 1f : 0f;
    }

    private static void ReadToggles()
    {
        if (readFrame == Time.frameCount)
            return;
        readFrame = Time.frameCount;
        if (Input.GetKeyDown(KeyCode.G))
            RightGrip = !RightGrip;
        if (Input.GetKeyDown(KeyCode.F))
            LeftGrip = !LeftGrip;
        if (Input.GetKeyDown(KeyCode.C))
            Fists = !Fists;
    }

    public static void SetControllerVibration(float frequency, float amplitude, Controller controllerMask)
    {
        Amplitude[controllerMask] = amplitude;
        Frequency[controllerMask] = frequency;
    }

    public static void Update()
    {
    }

    public static void FixedUpdate()
    {
    }
}
