using System;
using UnityEngine;

/// <summary>
/// A settings row for a number, moved by a fixed step between a lowest and a highest value.
/// </summary>
public class SHGUIFloatButton : SHGUISettingsButton
{
    private readonly float step;
    private readonly float min;
    private readonly float max;
    private float value;

    public SHGUIFloatButton(string fieldName, float savedValue, float step, float min, float max, string label, Action activate, Action deactivate, Action increment, Action decrement)
        : base(fieldName, label, activate, deactivate, increment, decrement)
    {
        value = savedValue;
        this.step = step;
        this.min = min;
        this.max = max;
        RefreshValue();
    }

    protected override string ValueText()
    {
        return value.ToString("0.0#", System.Globalization.CultureInfo.InvariantCulture);
    }

    protected override void Step(int direction)
    {
        value = (float)Math.Round(Mathf.Clamp(value + direction * step, min, max), 4);
        field.SetValue(Settings.Instance, value);
    }
}
