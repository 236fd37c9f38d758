/*
 * Plays a short move each time the object is enabled. The first OnEnable records the local
 * position and adds an ObjectMover. Every enable then moves from that recorded start to start plus
 * deltaPosition over time, so re-enabling restarts the move from the same point rather than from
 * where it ended.
 */
using UnityEngine;

public class WallImpactParticlesScript : MonoBehaviour
{
    private Vector3 originalPosition;

    public Vector3 deltaPosition;
    public float time;
    private ObjectMover om;

    // Use this for initialization
    private void Start()
    {
    }

    private void OnEnable()
    {
        if (om == null)
        {
            originalPosition = gameObject.transform.localPosition;
            om = gameObject.AddComponent<ObjectMover>();
        }

        om.MoveTo(originalPosition, originalPosition + deltaPosition, time);
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
