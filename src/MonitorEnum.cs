/// <summary>
/// The monitors of the VR hub a challenge writes its win or fail text on.
/// </summary>
public enum MonitorEnum
{
    FrontLeft,
    FrontMiddle,
    FrontRight,
    NearWindow
}
