/*
 * Exposes a SteamVR tracked controller through the shared controller interface. Grip and trigger
 * are binary, reading 1 when pressed and 0 otherwise, so any press clears VrInputSystem's 0.75
 * threshold.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ViveTouchController : TouchController
{
    [SerializeField]
    SteamVR_TrackedController steamControllerInput;

    public float minGripFlex = 0.11f;


    void Awake ()
    {
        steamControllerInput.MenuButtonClicked += MenuButtonClicked;
    }

    void MenuButtonClicked (object sender, ClickedEventArgs e)
    {

    }


    public override float GetGrip ()
    {
        return steamControllerInput.gripped ? 1f : 0f;
    }

    public override float GetTrigger ()
    {
        return steamControllerInput.triggerPressed ? 1f : 0f ;
    }

    public override bool GetButton (int buttonId)
    {
        // Button ids are 0 for steam, 1 for pad and 2 for menu; any other id reads false.
        if (buttonId == 2)
            return steamControllerInput.menuPressed;
        if (buttonId == 1)
            return steamControllerInput.padPressed;
        return buttonId == 0 ? steamControllerInput.steamPressed : false;
    }

    public uint Index
    {
        get
        {
            // Device index passed to SteamVR when sending haptic pulses.
            return steamControllerInput.controllerIndex;
        }
    }
}
