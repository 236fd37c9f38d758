using System.Collections.Generic;

/// <summary>
/// A level's best game time, and its best time in each challenge by challenge ID.
/// </summary>
public class LevelTime
{
    public Dictionary<int, float> challengesTime = new Dictionary<int, float>();
    public float gameTime;
}
