/*
 * Reads Oculus Touch grip and trigger as analog values through OVRInput. Each method turns the
 * hand's Controller value into an OVR axis plus a controller mask that picks the physical hand.
 * Buttons are not read here, and GetButton reports false for every id.
 */
using UnityEngine;

public class OculusTouchController : TouchController
{
	const float triggerInterpolationOffset = 0.1f;

	public override float GetGrip()
	{
		OVRInput.Axis1D gripType = GetGripAxis(handControl.Controller);
		OVRInput.Controller controllerMask = GetControllerMask(handControl.Controller);
		return OVRInput.Get(gripType, controllerMask);
	}

	public override float GetTrigger()
	{
		// The 0.1 offset lifts every reading: a raw 0.65 returns 0.75, which VrInputSystem treats
		// as pressed, and a trigger at rest reads 0.1 rather than 0.
		return OVRInput.Get(GetTriggerAxis(handControl.Controller), GetControllerMask(handControl.Controller)) + triggerInterpolationOffset;
	}

	public override bool GetButton(int buttonId)
	{
		return false;
	}

	OVRInput.Controller GetControllerMask(Controller controller)
	{
		// AnyController maps to All, while None and any other value map to None, so no hand is
		// selected for them.
		switch (controller)
		{
			case Controller.LeftController:
				return OVRInput.Controller.LTouch;
			case Controller.RightController:
				return OVRInput.Controller.RTouch;
			case Controller.AnyController:
				return OVRInput.Controller.All;
			default:
				return OVRInput.Controller.None;
		}
	}

    OVRInput.Axis1D GetGripAxis(Controller controller)
    {
        // Both hands use the primary axis because the mask from GetControllerMask already selects
        // the hand; other values fall back to the secondary axis.
        switch (controller)
        {
			case Controller.LeftController:
				return OVRInput.Axis1D.PrimaryHandTrigger;
			case Controller.RightController:
				return OVRInput.Axis1D.PrimaryHandTrigger;
            default:
                return OVRInput.Axis1D.SecondaryHandTrigger;
        }
    }

    OVRInput.Axis1D GetTriggerAxis(Controller controller)
    {
        switch (controller)
        {
			case Controller.LeftController:
				return OVRInput.Axis1D.PrimaryIndexTrigger;
			case Controller.RightController:
                return OVRInput.Axis1D.PrimaryIndexTrigger;
            default:
                return OVRInput.Axis1D.SecondaryIndexTrigger;
        }
    }

    OVRInput.Button GetGripMask(Controller controller)
    {
        // Unlike the axis helpers, this maps the right hand to the secondary button and every
        // other value to the primary one.
        switch (controller)
        {
			case Controller.LeftController:
                return OVRInput.Button.PrimaryHandTrigger;
			case Controller.RightController:
                return OVRInput.Button.SecondaryHandTrigger;
            default:
                return OVRInput.Button.PrimaryHandTrigger;
        }
    }

    OVRInput.Button GetTriggerMask(Controller controller)
    {
        switch (controller)
        {
			case Controller.LeftController:
				return OVRInput.Button.PrimaryIndexTrigger;
			case Controller.RightController:
                return OVRInput.Button.SecondaryIndexTrigger;
            default:
                return OVRInput.Button.PrimaryIndexTrigger;
        }
    }
}
