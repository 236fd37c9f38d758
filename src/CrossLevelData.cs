using UnityEngine;

/// <summary>
/// Kept across a level load: the level the player came from, and whether they left from the
/// intro screen.
/// </summary>
public class CrossLevelData : MonoBehaviour
{
    public string PrevoiusLevel;
    public bool ExitedFromIntro;
}
