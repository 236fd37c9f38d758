/// <summary>
/// Player actions that CommentaryManager can answer with a one-liner.
/// </summary>
public enum CommentedAction
{
    headshot,
    playerDied
}
