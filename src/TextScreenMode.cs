public enum TextScreenMode
{
    Stretch
}
