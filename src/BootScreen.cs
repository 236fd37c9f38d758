/*
 * Plays the black menu-in camera effect, then queues the boot screen followed by a next-level app.
 */
using UnityEngine;

public class BootScreen : ConsoleScriptBase
{
    private void Start()
    {
        MonoBehaviourSingleton<Utilities.CameraEffects.CameraEffectsManager>.Instance["BlackMenuIn"].Play();

        SHGUI.Instance.AddViewToQueue(new APPbootscreen(false));
        SHGUI.Instance.AddViewToQueue(new APPnextlevel(""));

    }

    private void Update()
    {
    }
}
