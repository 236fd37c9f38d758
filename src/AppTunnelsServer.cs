/// <summary>
/// The tunnels that take the player out of a cleared server: the recorded tunnel TunnelFileName plays over the whole
/// terminal for TunnelsLength seconds, then the level is won and the next one loads, and the app closes.
/// </summary>
public class AppTunnelsServer : SHGUIanimationtimeline
{
    public string TunnelFileName;

    public float TunnelsLength;

    public AppTunnelsServer()
    {
        KillOnFinish = true;
    }

    /// <summary>
    /// Queues the tunnel's playback, forward into the tunnel (directionIn) or backward out of it, and the hand-on to
    /// the next level after it.
    /// </summary>
    public void InitTimeline(bool directionIn)
    {
        NewPhase().OnStart(delegate
        {
            APPplayrecordedtext tunnel = new APPplayrecordedtext(TunnelFileName);
            tunnel.Duration = TunnelsLength;
            tunnel.StayOnLastFrame = true;
            tunnel.SetDirection(directionIn);
            AddSubView(tunnel);
        }).EndAfter(TunnelsLength);
        NewPhase().OnStart(delegate
        {
            LevelFlowControl.Instance.LoadNextLevel();
        });
    }
}
