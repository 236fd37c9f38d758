using UnityEngine;

/// <summary>
/// Holds the kinds of enemy movement. They sit in this base so that BriraroAiController can have
/// both the type BriraroAiController.MovementType and a MovementType property, as its callers use.
/// </summary>
public class BriraroAiControllerBase : MonoBehaviour
{
    public enum MovementType
    {
        Idle,
        Walk,
        Run
    }
}
