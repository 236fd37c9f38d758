public class SHGUIHotswitchReadyview : SHGUIview
{
}
