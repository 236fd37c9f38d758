using System;

/// <summary>
/// Custom drawing an overlay runs while it is shown.
/// </summary>
[Serializable]
public class OverlayCallbackDrawer
{
}
