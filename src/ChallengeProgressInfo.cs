/// <summary>
/// How far the player got in one challenge, saved as JSON.
/// </summary>
public class ChallengeProgressInfo
{
    public string HighestFinishedLevelName;
    public bool EndingDisplayed;

    public ChallengeProgressInfo(string highestFinishedLevelName)
    {
        HighestFinishedLevelName = highestFinishedLevelName;
    }
}
