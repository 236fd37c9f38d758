/// <summary>
/// Which hand's controller an input, haptic or pickup call is for; AnyController means both hands.
/// </summary>
public enum Controller
{
    None,
    LeftController,
    RightController,
    AnyController
}
