using UnityEngine;

/// <summary>
/// Keeps this object at the pose it had relative to Parent when it started, so it follows Parent
/// until the component is removed.
/// </summary>
public class CopyTransform : MonoBehaviour
{
    public GameObject Parent;

    private Vector3 localPosition;

    private Quaternion localRotation;

    private GameObject offsetParent;

    private void LateUpdate()
    {
        if (Parent == null)
        {
            return;
        }

        Transform parentTransform = Parent.transform;
        if (offsetParent != Parent)
        {
            offsetParent = Parent;
            localPosition = parentTransform.InverseTransformPoint(transform.position);
            localRotation = Quaternion.Inverse(parentTransform.rotation) * transform.rotation;
        }

        transform.position = parentTransform.TransformPoint(localPosition);
        transform.rotation = parentTransform.rotation * localRotation;
    }
}
