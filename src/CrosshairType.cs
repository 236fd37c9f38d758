public enum CrosshairType
{
    None,
    Gun,
    Hand,
    Katana,
    Takedown
}
