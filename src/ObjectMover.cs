using UnityEngine;

/// <summary>
/// Moves its object in local space from one point to another over a given time.
/// </summary>
public class ObjectMover : MonoBehaviour
{
    private Vector3 from;

    private Vector3 to;

    private float duration;

    private float elapsed;

    private bool moving;

    public void MoveTo(Vector3 from, Vector3 to, float time)
    {
        this.from = from;
        this.to = to;
        duration = time;
        elapsed = 0f;
        transform.localPosition = time > 0f ? from : to;
        moving = time > 0f;
    }

    private void Update()
    {
        if (!moving)
        {
            return;
        }
        elapsed += Time.deltaTime;
        transform.localPosition = Vector3.Lerp(from, to, elapsed / duration);
        moving = elapsed < duration;
    }
}
