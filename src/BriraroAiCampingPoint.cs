/*
 * Marks a position and facing that the AI environment can use as a camping point, registering it
 * with the AIEnvironment singleton. Registration runs in OnEnable when the singleton already
 * exists, and otherwise is retried each Update until it appears. OnDisable unregisters only when
 * registered, and each Register resets Checked to false.
 */
using UnityEngine;

public class BriraroAiCampingPoint : MonoBehaviour {
    [ShowInDebug]
    public GameObject bodyFocus;

    /// <summary>
    /// Never cleared on disable, so after a re-enable only OnEnable registers again. Update will
    /// not.
    /// </summary>
    private bool registered;

    public Vector3 Position
    {
        get
        {
            return transform.position;
        }
    }

    public Vector3 Direction
    {
        get
        {
            return transform.forward;
        }
    }

    public Transform BodyFocus
    {
        get { return bodyFocus.transform; }
    }

    /// <summary>
    /// Reset to false whenever the point registers.
    /// </summary>
    public bool Checked { get; set; }

    void OnEnable() 
    {
        if (MonoBehaviourSingleton<AIEnvironment>.Instance != null) 
        {
            Register();
        }
    }

    void OnDisable()
    {
        if (MonoBehaviourSingleton<AIEnvironment>.Instance != null && registered) 
        {
            MonoBehaviourSingleton<AIEnvironment>.Instance.UnregisterCampingPoint(this);
        }
    }

    void Update() 
    {
        if (MonoBehaviourSingleton<AIEnvironment>.Instance != null && !registered) 
        {
            Register();
        }
    }

    protected void Register() 
    {
        MonoBehaviourSingleton<AIEnvironment>.Instance.RegisterCampingPoint(this);
        Checked = false;
        registered = true;
    }

    void OnDrawGizmos()
    {
        // Draws an icon half a unit above the point and a yellow arrow-like outline on the ground
        // whose tip lies half a unit along the point's forward.
        Gizmos.DrawIcon(transform.position + Vector3.up * 0.5f, "Camping.png", true);

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position + Vector3.up * 0.5f, transform.position);
        Gizmos.DrawLine(transform.position + transform.right * 0.25f + transform.forward * -0.5f, transform.position + transform.right * 0.25f);
        Gizmos.DrawLine(transform.position + transform.right * -0.25f + transform.forward * -0.5f, transform.position + transform.right * -0.25f);
        Gizmos.DrawLine(transform.position + transform.right * 0.25f + transform.forward * -0.5f, transform.position + transform.right * -0.25f + transform.forward * -0.5f);
        Gizmos.DrawLine(transform.position + transform.right * 0.25f, transform.position + transform.right * 0.5f);
        Gizmos.DrawLine(transform.position + transform.right * -0.25f, transform.position + transform.right * -0.5f);
        Gizmos.DrawLine(transform.position + transform.right * 0.5f, transform.position + transform.forward * 0.5f);
        Gizmos.DrawLine (transform.position + transform.right * -0.5f, transform.position + transform.forward * 0.5f);
    }
}
