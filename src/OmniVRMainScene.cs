/// <summary>
/// The main VR scene; tracks whether the player wears the headset, which grabbing requires.
/// </summary>
public class OmniVRMainScene : MonoBehaviourSingleton<OmniVRMainScene>
{
    public bool IsHeadSetOnPlayersHead = true;
}
