/// <summary>
/// The part of a sprite-sheet frame a screen shows: pivot and size as fractions of the frame.
/// </summary>
public struct SpriteFrame
{
    public float pivotX;

    public float pivotY;

    public float boundingBoxWidth;

    public float boundingBoxHeight;
}
