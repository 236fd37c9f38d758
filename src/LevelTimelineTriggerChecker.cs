using UnityEngine;

/// <summary>
/// Sits on a trigger collider and notes when an object with the watched tag enters it.
/// </summary>
public class LevelTimelineTriggerChecker : MonoBehaviour
{
    public string WatchedTag = "Player";
    public bool ObjectHasEntered;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(WatchedTag) || (other.transform.root != null && other.transform.root.CompareTag(WatchedTag)))
        {
            ObjectHasEntered = true;
        }
    }
}
