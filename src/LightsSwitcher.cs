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

    /// <summary>
    /// Every child controller starts with its modem idle and its floppy loading. Controllers added
    /// after Start are not picked up.
    /// </summary>
    void Start()
    {
        modemLightsControllers = GetComponentsInChildren<ModemLightsController>();

        foreach (ModemLightsController mod in modemLightsControllers)
        {
            mod.setModemIdle();
            mod.setFloppyLoading();
        }
    }

    /// <summary>
    /// Applies the same state to every child controller. It needs Start to have run first, because
    /// the array is filled there.
    /// </summary>
    public void setModemState(SwiatelkoState state)
    {
        foreach (ModemLightsController mod in modemLightsControllers)
        {
            switch (state)
            {
                case SwiatelkoState.Working:
                    mod.setModemIdle();
                    break;
                case SwiatelkoState.Red:
                    mod.setModemError();
                    break;
                case SwiatelkoState.FloppyLoading:
                    mod.setFloppyLoading();
                    break;
                case SwiatelkoState.FloppyOff:
                    mod.setFloppyOff();
                    break;
                case SwiatelkoState.PowerOn:
                    mod.setPowerOn();
                    break;
                case SwiatelkoState.PowerOff:
                    mod.setPowerOff();
                    break;
                default:
                    break;
            }
        }
    }
}
