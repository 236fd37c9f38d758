public enum MindControlWordStyle
{
    FullFrontal,
    RandomAllAround,
    World
}
