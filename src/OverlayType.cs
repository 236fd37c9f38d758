public enum OverlayType
{
    Text,
    Image,
    Movie
}
