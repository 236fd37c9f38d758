/// <summary>
/// A key as the terminal's views see it.
/// </summary>
public enum SHGUIinput
{
    none,
    any,
    enter,
    esc,
    up,
    down,
    left,
    right
}
