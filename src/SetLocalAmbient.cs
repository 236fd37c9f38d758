using UnityEngine;

/// <summary>
/// The local ambient of one part of a level: while enabled it is the current one and sends its fog
/// power to the shaders.
/// </summary>
public class SetLocalAmbient : MonoBehaviour
{
    public static SetLocalAmbient Instance;

    public float LocalFogPower = 1f;

    private void OnEnable()
    {
        Instance = this;
    }

    private void Update()
    {
        Shader.SetGlobalFloat("_LocalFogPower", LocalFogPower);
    }
}
