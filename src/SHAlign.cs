public enum SHAlign
{
    Left,
    Center,
    Right
}
