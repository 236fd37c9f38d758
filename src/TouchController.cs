using UnityEngine;

/// <summary>
/// Device-specific model of one hand: reads its controller's grip, trigger and buttons, and holds
/// the sockets a grabbed item attaches to. The button flags latch edges for VrInputSystem.
/// </summary>
public abstract class TouchController : MonoBehaviour
{
    public bool button0Pressed;
    public bool button0Released;
    public bool button1Pressed;
    public bool button1Released;
    public bool button2Pressed;
    public bool button2Released;

    public Transform objectSnap;
    public Transform inHandAttachementSocket;
    public Rigidbody physics;
    public MaterialSwitcher MaterialSwitcher;
    public GameObject handModel;

    private VrHandController _handControl;

    protected VrHandController handControl
    {
        get
        {
            if (_handControl == null)
            {
                _handControl = GetComponentInParent<VrHandController>();
            }
            return _handControl;
        }
    }

    public abstract float GetGrip();

    public abstract float GetTrigger();

    public abstract bool GetButton(int buttonId);

    public void SetHandVisibility(bool visible)
    {
        if (handModel != null)
        {
            handModel.SetActive(visible);
        }
    }
}
