using System;

/// <summary>
/// A settings row for a switch: any change, or Enter, flips it; it is drawn red while on.
/// </summary>
public class SHGUIBoolButton : SHGUISettingsButton
{
    private readonly Action onChange;

    public SHGUIBoolButton(string fieldName, bool savedValue, string label, Action activate, Action deactivate, Action increment, Action decrement, Action change)
        : base(fieldName, label, activate, deactivate, increment, decrement)
    {
        onChange = change;
        SetActive(savedValue);
        RefreshValue();
    }

    protected override string ValueText()
    {
        return "------";
    }

    protected override void Step(int direction)
    {
        SetActive(!Active);
        field.SetValue(Settings.Instance, Active);
        if (onChange != null)
            onChange();
    }

    public override void OnChange()
    {
        Step(1);
        RefreshValue();
    }
}
