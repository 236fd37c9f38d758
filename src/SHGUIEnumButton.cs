using System;
using System.Linq;

/// <summary>
/// A settings row for a choice among an enum's values, going round them and skipping the hidden
/// ones.
/// </summary>
public class SHGUIEnumButton<T> : SHGUISettingsButton where T : struct, IComparable, IFormattable, IConvertible
{
    private readonly T[] choices;
    private int index;

    public SHGUIEnumButton(string fieldName, T savedValue, string label, Action activate, Action deactivate, Action increment, Action decrement, string[] hidden)
        : base(fieldName, label, activate, deactivate, increment, decrement)
    {
        choices = Enum.GetValues(typeof(T)).Cast<T>()
            .Where(choice => hidden == null || !hidden.Contains(choice.ToString()))
            .ToArray();
        index = Math.Max(0, Array.IndexOf(choices, savedValue));
        RefreshValue();
    }

    protected override string ValueText()
    {
        string name = choices.Length > 0 ? choices[index].ToString() : string.Empty;
        return name.Length > 6 ? name.Substring(0, 6) : name;
    }

    protected override void Step(int direction)
    {
        if (choices.Length == 0)
            return;
        index = (index + direction + choices.Length) % choices.Length;
        field.SetValue(Settings.Instance, choices[index]);
    }
}
