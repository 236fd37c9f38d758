public enum ImageScreenMode
{
    Crop,
    Fill,
    Stretch
}
