/*
 * Powerup hooks that flash IMMORTALITY or MORTALITY for 0.4 and set or clear Immortality on the
 * player object's PlayerActions component.
 */
using UnityEngine;

public class ImmortalityPowerup : Powerup
{
    protected override void OnPowerupStart()
    {
        TextManager.DisplayQuick("IMMORTALITY", 0.4f);
        PlayerActionsBase.Instance.gameObject.GetComponent<PlayerActions>().Immortality = true;
    }

    protected override void OnPowerupEnd()
    {
        TextManager.DisplayQuick("MORTALITY", 0.4f);
        PlayerActionsBase.Instance.gameObject.GetComponent<PlayerActions>().Immortality = false;
    }
}
