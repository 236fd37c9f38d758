/*
 * Turns the hands' analog grip and trigger and their digital buttons into frame events. The Down
 * and Up queries return true when the input is on the asked side of the 0.75 threshold and its
 * latch flag is clear. A coroutine then sets the flag at end of frame so later frames return
 * false, and Update clears each latch once the input crosses back. On the Rift it also pumps
 * OVRInput in Update and FixedUpdate. The static queries read VrTrackingSystem.Avatar without a
 * null check, so they need a tracked avatar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VrInputSystem : PlayerSystem<VrInputSystem>
{
	/// <summary>
	/// Shared cut-off for treating an analog grip or trigger as pressed; readings at or above it
	/// count as down.
	/// </summary>
	public const float TriggersPrecisionTreshold = 0.75f;

	private void Update()
	{
		// Without an avatar no latch is cleared, so any flags already set stay set until one
		// appears.
		if (VrTrackingSystem.Avatar != null)
		{
			UpdateEventFlags(VrTrackingSystem.Avatar.LeftController);
			UpdateEventFlags(VrTrackingSystem.Avatar.RightController);
		}
	}

	/// <summary>
	/// Clears a latched edge flag once the input leaves that state, so the next press or release
	/// can fire again. Pressed flags clear below the 0.75 threshold, released flags at it.
	/// </summary>
	private void UpdateEventFlags(VrHandController controller)
	{
		// Example: after a grip Down latched at 0.9, the flag stays set while the grip holds at or
		// above 0.75 and clears on the frame it reads 0.6.
		if (controller.gripPressed && GetGrip(controller.Controller) < TriggersPrecisionTreshold)
		{
			controller.gripPressed = false;
		}
		if (controller.triggerPressed && GetTrigger(controller.Controller) < TriggersPrecisionTreshold)
		{
			controller.triggerPressed = false;
		}
		if (controller.gripReleased && GetGrip(controller.Controller) >= TriggersPrecisionTreshold)
		{
			controller.gripReleased = false;
		}
		if (controller.triggerReleased && GetTrigger(controller.Controller) >= TriggersPrecisionTreshold)
		{
			controller.triggerReleased = false;
		}

		// Button latches live on the current TouchController rather than on the hand, so they
		// belong to whichever device is active.
		if (controller.CurrentController.button0Pressed && !GetButton(controller.Controller, 0))
			controller.CurrentController.button0Pressed = false;
		if (controller.CurrentController.button0Released && GetButton(controller.Controller, 0))
			controller.CurrentController.button0Released = false;
		if (controller.CurrentController.button1Pressed && !GetButton(controller.Controller, 1))
			controller.CurrentController.button1Pressed = false;
		if (controller.CurrentController.button1Released && GetButton(controller.Controller, 1))
			controller.CurrentController.button1Released = false;
		if (controller.CurrentController.button2Pressed && !GetButton(controller.Controller, 2))
			controller.CurrentController.button2Pressed = false;
		if (controller.CurrentController.button2Released && GetButton(controller.Controller, 2))
			controller.CurrentController.button2Released = false;

		// Sits inside each hand's pass, so on the Rift it is called once per hand each frame.
		if (VrGame.VrSetup == VrDevice.OculusRift) OVRInput.Update();
	}

	private void FixedUpdate()
	{
		// Pumps OVRInput on the physics step, alongside the per-frame call in UpdateEventFlags.
		if (VrGame.VrSetup == VrDevice.OculusRift) OVRInput.FixedUpdate();
	}

	public bool HandsPrepared
	{
		get
		{
			// Throws NullReferenceException when no avatar is tracked, rather than returning
			// false.
			return VrTrackingSystem.Avatar.LeftController != null && VrTrackingSystem.Avatar.RightController != null;
		}
	}

	//Hands logic
	public static float GetTrigger(Controller controllerSide)
	{
		if (controllerSide == Controller.LeftController)
		{
			// Each hand delegates to its CurrentController, so the range follows the device: 0 or
			// 1 on Vive, and shifted up by 0.1 on Oculus.
			return VrTrackingSystem.Avatar.LeftController.CurrentController.GetTrigger();
		}
		if (controllerSide == Controller.RightController)
		{
			return VrTrackingSystem.Avatar.RightController.CurrentController.GetTrigger();
		}
		if (controllerSide == Controller.AnyController)
		{
			// AnyController sums both hands, so 0.5 + 0.4 gives 0.9 and passes the threshold even
			// though neither hand does alone.
			return VrTrackingSystem.Avatar.LeftController.CurrentController.GetTrigger() + VrTrackingSystem.Avatar.RightController.CurrentController.GetTrigger();
		}
		return 0;
	}

	/// <summary>
	/// Edge detection: returns true once, then a coroutine latches triggerReleased at the end of
	/// the frame. Repeated calls within the same frame all return true, because the flag is not
	/// set yet.
	/// </summary>
	public static bool GetTriggerUp(Controller controllerSide)
	{
		if (controllerSide == Controller.AnyController)
		{
			// Short-circuit: if the left hand fires, the right hand is not checked and its latch
			// is not set in this call.
			return GetTriggerUp(Controller.LeftController) || GetTriggerUp(Controller.RightController);
		}
		// AnyController was handled above, so any value other than Left, None included, resolves
		// to the right hand.
		VrHandController handController = (controllerSide == Controller.LeftController) ? VrTrackingSystem.Avatar.LeftController : VrTrackingSystem.Avatar.RightController;
		// If triggerReleased starts unset, a trigger at rest reports one release on the first
		// query.
		if (GetTrigger(controllerSide) < VrInputSystem.TriggersPrecisionTreshold && !handController.triggerReleased)
		{
            // Coroutines are started by name on Instance; renaming a Confirm method without
            // updating this string stops the coroutine from starting, and the latch never sets.
            Instance.StartCoroutine("ConfirmTriggerRelease", handController);
            return true;
		}
		return false;
    }

    /// <summary>
    /// Runs on Instance, whose object must be active for the coroutine to start.
    /// </summary>
    IEnumerator ConfirmTriggerRelease (VrHandController controller)
    {
        // Waiting for end of frame lets every caller in this frame see the same true result before
        // the latch closes.
        yield return new WaitForEndOfFrame();
        controller.triggerReleased = true;
    }

	/// <summary>
	/// Mirror of GetTriggerUp that fires once per press through the same name-based coroutine
	/// latch.
	/// </summary>
	public static bool GetTriggerDown(Controller controllerSide)
	{
		if (controllerSide == Controller.AnyController)
		{
			return GetTriggerDown(Controller.LeftController) || GetTriggerDown(Controller.RightController);
		}
		VrHandController handController = (controllerSide == Controller.LeftController) ? VrTrackingSystem.Avatar.LeftController : VrTrackingSystem.Avatar.RightController;
		// Down uses >= and Up uses <, so a reading of exactly 0.75 counts as pressed.
		if (GetTrigger(controllerSide) >= VrInputSystem.TriggersPrecisionTreshold && !handController.triggerPressed)
		{
            Instance.StartCoroutine("ConfirmTriggerPress", handController);
            return true;
        }
		return false;
	}

    IEnumerator ConfirmTriggerPress (VrHandController controller)
    {
        yield return new WaitForEndOfFrame();
        controller.triggerPressed = true;
    }

    public static float GetGrip(Controller controllerSide)
	{
		if (controllerSide == Controller.LeftController)
		{
			return VrTrackingSystem.Avatar.LeftController.CurrentController.GetGrip();
		}
		if (controllerSide == Controller.RightController)
		{
			return VrTrackingSystem.Avatar.RightController.CurrentController.GetGrip();
		}
		if (controllerSide == Controller.AnyController)
		{
			// Summed like GetTrigger, so an AnyController grip reading can exceed 1.
			return VrTrackingSystem.Avatar.LeftController.CurrentController.GetGrip() + VrTrackingSystem.Avatar.RightController.CurrentController.GetGrip();
		}
		return 0;
	}

	/// <summary>
	/// The grip queries follow the trigger pattern but use their own latches, so a grip event and a
	/// trigger event can fire in the same frame.
	/// </summary>
	public static bool GetGripUp(Controller controllerSide)
	{
		if (controllerSide == Controller.AnyController)
		{
			return GetGripUp(Controller.LeftController) || GetGripUp(Controller.RightController);
		}
		VrHandController handController = (controllerSide == Controller.LeftController) ? VrTrackingSystem.Avatar.LeftController : VrTrackingSystem.Avatar.RightController;
		if (GetGrip(controllerSide) < VrInputSystem.TriggersPrecisionTreshold && !handController.gripReleased)
		{
            Instance.StartCoroutine("ConfirmGripRelease", handController);
            return true;
		}
		return false;
    }

    IEnumerator ConfirmGripRelease (VrHandController controller)
    {
        yield return new WaitForEndOfFrame();
        controller.gripReleased = true;
    }

	public static bool GetGripDown(Controller controllerSide)
	{
		if (controllerSide == Controller.AnyController)
		{
			return GetGripDown(Controller.LeftController) || GetGripDown(Controller.RightController);
		}
		VrHandController handController = (controllerSide == Controller.LeftController) ? VrTrackingSystem.Avatar.LeftController : VrTrackingSystem.Avatar.RightController;
		if (GetGrip(controllerSide) >= VrInputSystem.TriggersPrecisionTreshold && !handController.gripPressed)
		{
            Instance.StartCoroutine("ConfirmGripPress", handController);
            return true;
		}
		return false;
	}

    IEnumerator ConfirmGripPress (VrHandController controller)
    {
        yield return new WaitForEndOfFrame();
        controller.gripPressed = true;
    }

    public static bool GetButton(Controller controllerSide, int buttonId)
    {
        if (controllerSide == Controller.LeftController)
        {
            return VrTrackingSystem.Avatar.LeftController.CurrentController.GetButton(buttonId);
        } 
        if (controllerSide == Controller.RightController)
        {
            return VrTrackingSystem.Avatar.RightController.CurrentController.GetButton(buttonId);
        }
        // AnyController and None read no buttons and return false.
        return false;
    }

    public static bool GetButtonDown(Controller controllerSide, int buttonId)
    {
        // Any side other than Left selects the right hand here, but GetButton returns false for
        // AnyController and None, so those never report a press.
        VrHandController handController = (controllerSide == Controller.LeftController) ? VrTrackingSystem.Avatar.LeftController : VrTrackingSystem.Avatar.RightController;
        if (buttonId == 2)
        {
            if (GetButton(controllerSide, buttonId) && !handController.CurrentController.button2Pressed)
            {
                // Each button id has its own flag and its own confirm coroutine, so the ids latch
                // independently.
                Instance.StartCoroutine("ConfirmButton2Click", handController.CurrentController);
                return true;
            }
        } else if (buttonId == 1)
        {
            if (GetButton(controllerSide, buttonId) && !handController.CurrentController.button1Pressed)
            {
                Instance.StartCoroutine("ConfirmButton1Click", handController.CurrentController);
                return true;
            }
        } else if (buttonId == 0)
        {
            if (GetButton(controllerSide, buttonId) && !handController.CurrentController.button0Pressed)
            {
                Instance.StartCoroutine("ConfirmButton0Click", handController.CurrentController);
                return true;
            }
        }
        // Ids other than 0, 1 and 2 fall through to false.
        return false;
    }

    IEnumerator ConfirmButton0Click (TouchController controller)
    {
        yield return new WaitForEndOfFrame();
        controller.button0Pressed = true;
    }

    IEnumerator ConfirmButton1Click (TouchController controller)
    {
        yield return new WaitForEndOfFrame();
        controller.button1Pressed = true;
    }

    IEnumerator ConfirmButton2Click (TouchController controller)
    {
        yield return new WaitForEndOfFrame();
        controller.button2Pressed = true;
    }

    public static bool GetButtonUp(Controller controllerSide, int buttonId)
    {
        VrHandController handController = (controllerSide == Controller.LeftController) ? VrTrackingSystem.Avatar.LeftController : VrTrackingSystem.Avatar.RightController;
        if (buttonId == 2)
        {
            // With the button up and its released flag clear, this reports a release even without
            // a press before it.
            if (!GetButton(controllerSide, buttonId) && !handController.CurrentController.button2Released)
            {
                Instance.StartCoroutine("ConfirmButton2Release", handController.CurrentController);
                return true;
            }
        } else if (buttonId == 1)
        {
            if (!GetButton(controllerSide, buttonId) && !handController.CurrentController.button1Released)
            {
                Instance.StartCoroutine("ConfirmButton1Release", handController.CurrentController);
                return true;
            }
        } else if (buttonId == 0)
        {
            if (!GetButton(controllerSide, buttonId) && !handController.CurrentController.button0Released)
            {
                Instance.StartCoroutine("ConfirmButton0Release", handController.CurrentController);
                return true;
            }
        }
        return false;
    }

    IEnumerator ConfirmButton0Release (TouchController controller)
    {
        yield return new WaitForEndOfFrame();
        controller.button0Released = true;
    }

    IEnumerator ConfirmButton1Release (TouchController controller)
    {
        yield return new WaitForEndOfFrame();
        controller.button1Released = true;
    }

    IEnumerator ConfirmButton2Release (TouchController controller)
    {
        yield return new WaitForEndOfFrame();
        controller.button2Released = true;
    }
}
