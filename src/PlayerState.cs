public enum PlayerState
{
    None,
    Dying,
    Dead,
    FadeOut,
    LevelWin
}
