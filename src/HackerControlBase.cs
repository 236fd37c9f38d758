using UnityEngine;

/// <summary>
/// The base of the hacker-room scripts (Origins1-3): each switches on its own flow control of the level.
/// </summary>
public class HackerControlBase : MonoBehaviour
{
}
