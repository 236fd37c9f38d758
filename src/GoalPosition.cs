using UnityEngine;

/// <summary>
/// A cell of the picture a morph is heading for: where it is, the character it shows, and whether a particle has
/// already been sent there.
/// </summary>
public class GoalPosition
{
    public Vector2 postion;
    public bool alreadyUsed;
    public char targetChar;
}
