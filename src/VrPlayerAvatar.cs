/*
 * Groups the two hand controllers and the headset controller passed to Initialize and exposes them
 * and their transforms. LeftHand and RightHand return each hand's active controller model
 * transform, and Head returns the headset controller's transform. Every accessor needs Initialize
 * to have run first.
 */
using UnityEngine;

public class VrPlayerAvatar : MonoBehaviour {
    public VrHandController handPrefab;
    public VrHmdController hmdPrefab;

    private VrHmdController hmdController;

    private VrHandController leftHandController;
    private VrHandController rightHandController;

    public Transform basePivot;

    public Transform LeftHand
    {
        get { return leftHandController.CurrentController.transform; }
    }

    public Transform RightHand
    {
        get { return rightHandController.CurrentController.transform; }
    }

    public Transform Head
    {
        get { return hmdController.transform; }
    }

    public VrHandController LeftController
    {
        get { return leftHandController; }
    }

    public VrHandController RightController
    {
        get { return rightHandController; }
    }

    public VrHmdController HmdController
    {
        get { return hmdController; }
    }

    /// <summary>
    /// inicializuje instanci na vr Controlleru
    /// </summary>
    public void Initialize(VrHandController leftHandController, VrHandController rightHandController, VrHmdController hmdController)
    {
        this.leftHandController = leftHandController;
        this.rightHandController = rightHandController;
        this.hmdController = hmdController;
    }

    /// <summary>
    /// Applies the same hand-model visibility to both hands' active controllers at once.
    /// </summary>
    public void SetVisibile(bool visible)
    {
        LeftController.CurrentController.SetHandVisibility(visible);
        RightController.CurrentController.SetHandVisibility(visible);
    }
}
