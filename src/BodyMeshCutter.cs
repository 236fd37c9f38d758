using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cuttable body of an enemy: it holds the body's parts and what they share (the force that
/// scatters removed pieces and the particles of a takedown).
/// </summary>
public class BodyMeshCutter : MonoBehaviour
{
    public enum BodyPart
    {
        Head,
        Torso,
        Hips,
        LeftUpperArm,
        LeftForearm,
        RightUpperArm,
        RightForearm,
        LeftThigh,
        LeftShin,
        RightThigh,
        RightShin
    }

    public List<BodyPartMeshCutter> bodyPartMeshCutters = new List<BodyPartMeshCutter>();

    public float ExplosionForce = 2f;

    public GameObject Particles;

    private void Awake()
    {
        if (bodyPartMeshCutters.Count == 0)
        {
            bodyPartMeshCutters.AddRange(GetComponentsInChildren<BodyPartMeshCutter>(true));
        }
    }

    public BodyPartMeshCutter GetBodyPart(BodyPart part)
    {
        for (int i = 0; i < bodyPartMeshCutters.Count; i++)
        {
            if (bodyPartMeshCutters[i] != null && bodyPartMeshCutters[i].PartId == part)
            {
                return bodyPartMeshCutters[i];
            }
        }
        return null;
    }

    public void BreakArmor(BodyPart part)
    {
        BodyPartMeshCutter bodyPart = GetBodyPart(part);
        if (bodyPart != null)
        {
            bodyPart.RemoveBodyPart(BodyPartMeshCutter.CutMode.BreakArmor, true, true);
        }
    }
}
