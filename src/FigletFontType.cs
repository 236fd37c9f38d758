public enum FigletFontType
{
    Banner3,
    Alphabet
}
