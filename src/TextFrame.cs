/// <summary>
/// One recorded frame of the terminal: a colour character per cell, row by row (index
/// y * resolutionX + x).
/// </summary>
public class TextFrame
{
    public string color;
}
