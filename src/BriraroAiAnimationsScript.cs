using UnityEngine;

/// <summary>
/// Behaviour on the states of an enemy's animator controller; the enemy's animator hands it the
/// controller (the enemy's mind) the states belong to.
/// </summary>
public class BriraroAiAnimationsScript : StateMachineBehaviour
{
    public BriraroAiController Controller;
}
