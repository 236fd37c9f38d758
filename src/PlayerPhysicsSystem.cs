/// <summary>
/// Hand speed thresholds for the throw gesture: a held item flies off once the hand moves and turns
/// faster than both.
/// </summary>
public class PlayerPhysicsSystem : PlayerSystem<PlayerPhysicsSystem>
{
    public float minLinearVelocityToThrow = 3f;
    public float minAngularVelocityToThrow = 6f;

    public static float MinLinearVelocityToThrow
    {
        get
        {
            return Instance.minLinearVelocityToThrow;
        }
    }

    public static float MinAngularVelocityToThrow
    {
        get
        {
            return Instance.minAngularVelocityToThrow;
        }
    }
}
