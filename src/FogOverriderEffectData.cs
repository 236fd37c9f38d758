/// <summary>
/// The effects a FogOverrider can push to its renderers on demand.
/// </summary>
public enum FogOverriderEffectData
{
    VertexRipple
}
