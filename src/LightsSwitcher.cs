/*
 * Drives every ModemLightsController under this object as a group. Start collects them and puts
 * each one into its idle and floppy-loading state. setModemState then sends one chosen state to
 * all of them at once.
 */
using UnityEngine;

public class LightsSwitcher : MonoBehaviour
{
    public enum SwiatelkoState
    {
        Working,
        Red,
        FloppyOff,
        FloppyLoading,
        PowerOn,
        PowerOff,
    }

    ModemLightsController[] modemLightsControllers;

    void Start()
    {
        // The array is filled only here, so setModemState must not be called before Start has run.
        modemLightsControllers = GetComponentsInChildren<ModemLightsController>();

        foreach (ModemLightsController controller in modemLightsControllers)
        {
            controller.setModemIdle();
            controller.setFloppyLoading();
        }
    }

    public void setModemState(SwiatelkoState state)
    {
        foreach (ModemLightsController controller in modemLightsControllers)
        {
            // Each enum value maps to exactly one controller call. Values outside the enum fall to
            // the default branch and change nothing.
            switch (state)
            {
                case SwiatelkoState.Working:
                    controller.setModemIdle();
                    break;
                case SwiatelkoState.Red:
                    controller.setModemError();
                    break;
                case SwiatelkoState.FloppyLoading:
                    controller.setFloppyLoading();
                    break;
                case SwiatelkoState.FloppyOff:
                    controller.setFloppyOff();
                    break;
                case SwiatelkoState.PowerOn:
                    controller.setPowerOn();
                    break;
                case SwiatelkoState.PowerOff:
                    controller.setPowerOff();
                    break;
                default:
                    break;
            }
        }
    }
}
