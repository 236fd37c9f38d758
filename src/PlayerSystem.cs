/// <summary>
/// A singleton system of the player: on game initialization it keeps the avatar and the device in
/// use, then runs OnPlayerRegister.
/// </summary>
public class PlayerSystem<T> : MonoBehaviourSingleton<T> where T : PlayerSystem<T>
{
    protected VrPlayerAvatar playerAvatar;
    protected VrDevice currentDeviceSetup;

    public override void OnGameInitialize(VrPlayerAvatar avatar, VrDevice deviceType)
    {
        base.OnGameInitialize(avatar, deviceType);
        playerAvatar = avatar;
        currentDeviceSetup = deviceType;
        OnPlayerRegister();
    }

    public virtual void OnPlayerRegister()
    {
    }
}
