/*
 * Turns the KillingThrows gameplay modifier on while the powerup runs, and restores the value it
 * had at start when the powerup ends.
 */
using UnityEngine;

public class KillingThrowsPowerup : Powerup
{
    private bool initialModifierValue;
    protected override void OnPowerupStart()
    {
        initialModifierValue = GameplayModifiers.Instance.KillingThrows;
        GameplayModifiers.Instance.KillingThrows = true;
    }

    protected override void OnPowerupEnd()
    {
        GameplayModifiers.Instance.KillingThrows = initialModifierValue;
    }
}
