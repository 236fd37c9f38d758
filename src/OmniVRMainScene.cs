/// <summary>
/// The main VR scene, which outlives the levels loaded into it; tracks whether the player wears the headset, which
/// grabbing requires, and counts the levels loaded since the session began.
/// </summary>
public class OmniVRMainScene : MonoBehaviourSingleton<OmniVRMainScene>
{
    public bool IsHeadSetOnPlayersHead = true;

    public int LoadedLevelsCounter;

    public override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }
}
