using System;
using System.Reflection;

/// <summary>
/// A settings row: its label and the value of one Settings field, which left and right change
/// (and write into Settings.Instance at once) while the row is activated; the arrows around the
/// value show that it is.
/// </summary>
public abstract class SHGUISettingsButton : SHGUIcommanderbutton
{
    protected readonly FieldInfo field;
    private readonly string label;
    private readonly Action onActivate;
    private readonly Action onDeactivate;
    private readonly Action onIncrement;
    private readonly Action onDecrement;
    private bool editing;

    protected SHGUISettingsButton(string fieldName, string label, Action activate, Action deactivate, Action increment, Action decrement)
        : base(label, 'w')
    {
        field = typeof(Settings).GetField(fieldName);
        this.label = label;
        onActivate = activate;
        onDeactivate = deactivate;
        onIncrement = increment;
        onDecrement = decrement;
    }

    // The value as shown between the arrows, at most six characters.
    protected abstract string ValueText();

    // Moves the value one step up (1) or down (-1) and writes it into the settings.
    protected abstract void Step(int direction);

    protected void RefreshValue()
    {
        string value = ValueText();
        int left = (6 - value.Length) / 2;
        string shown = new string(' ', left) + value + new string(' ', 6 - left - value.Length);
        ButtonText = label + (editing ? "<" + shown + ">" : " " + shown + " ");
        RefreshText();
    }

    public override void Activate()
    {
        editing = true;
        RefreshValue();
        if (onActivate != null)
            onActivate();
    }

    public override void Deactiavate()
    {
        editing = false;
        RefreshValue();
        if (onDeactivate != null)
            onDeactivate();
    }

    public override void Increment()
    {
        Step(1);
        RefreshValue();
        if (onIncrement != null)
            onIncrement();
    }

    public override void Decrement()
    {
        Step(-1);
        RefreshValue();
        if (onDecrement != null)
            onDecrement();
    }
}
