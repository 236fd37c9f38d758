/// <summary>
/// Shader property IDs of the sprite-sheet monitor material.
/// </summary>
public class FrameMaterialID
{
    public int mainTexture;

    public int mainTextureScaleOffset;

    public int framesHorizontally;

    public int framesVertically;

    public int frame;
}
