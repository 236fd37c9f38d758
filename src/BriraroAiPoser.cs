using UnityEngine;

/// <summary>
/// Copies a source skeleton's pose onto this one, bone by bone: Bones[i] takes SourceBones[i]'s
/// local position and rotation, blended in at Weight.
/// </summary>
public class BriraroAiPoser : MonoBehaviour
{
    public Transform[] SourceBones = new Transform[0];

    public Transform[] Bones = new Transform[0];

    [Range(0f, 1f)]
    public float Weight = 1f;

    public void UpdateBones()
    {
        int count = Mathf.Min(SourceBones.Length, Bones.Length);
        for (int i = 0; i < count; i++)
        {
            Transform source = SourceBones[i];
            Transform bone = Bones[i];
            if (source == null || bone == null)
            {
                continue;
            }
            bone.localRotation = Quaternion.Lerp(bone.localRotation, source.localRotation, Weight);
            bone.localPosition = Vector3.Lerp(bone.localPosition, source.localPosition, Weight);
        }
    }
}
