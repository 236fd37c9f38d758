// Stand-in for the SteamVR plug-in (ClickedEventArgs, ClickedEventHandler): the arguments and handler type of a tracked controller's click events.
public struct ClickedEventArgs
{
}

public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);
