/// <summary>
/// The last server's end: the brain is copied out as the mind copy shows it, then the connection is left and the
/// level goes on to the next one.
/// </summary>
public class APPmindcopyCopyBrainLeaveConnection : APPmindcopyoutflow
{
    public APPmindcopyCopyBrainLeaveConnection()
    {
        NewPhase().OnStart(delegate
        {
            LevelFlowControl.Instance.LoadNextLevel();
        });
    }
}
