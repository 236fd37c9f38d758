using UnityEngine;

/// <summary>
/// Has no behaviour; it exists only as a component on text objects.
/// </summary>
public class NarrativeMotionSuperhotPunch : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
