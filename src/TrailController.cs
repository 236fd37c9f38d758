using UnityEngine;

/// <summary>
/// A weapon swing trail. While it has a Parent it follows it; once let go it stays where it is,
/// stops emitting and goes back to the pool (deactivates) when its trail has faded.
/// </summary>
public class TrailController : MonoBehaviour
{
    public bool isActive;

    private Transform parent;

    private TrailRenderer trailRenderer;

    private float releasedTime = -1f;

    public Transform Parent
    {
        get { return parent; }
        set
        {
            parent = value;
            if (parent != null)
            {
                releasedTime = -1f;
                isActive = true;
                Follow();
            }
            else
            {
                releasedTime = Time.time;
                isActive = false;
            }
        }
    }

    private void Awake()
    {
        trailRenderer = GetComponentInChildren<TrailRenderer>(true);
    }

    private void LateUpdate()
    {
        if (parent != null)
        {
            Follow();
        }

        if (trailRenderer != null)
        {
            trailRenderer.enabled = isActive;
        }

        if (releasedTime >= 0f && Time.time - releasedTime >= FadeTime())
        {
            releasedTime = -1f;
            gameObject.SetActive(false);
        }
    }

    private void Follow()
    {
        transform.position = parent.position;
        transform.rotation = parent.rotation;
    }

    private float FadeTime()
    {
        return trailRenderer != null ? trailRenderer.time : 0f;
    }
}
