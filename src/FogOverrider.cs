using UnityEngine;

/// <summary>
/// Overrides the fog shader's vertex ripple on every renderer under this object: while active and
/// enabled it writes its ripple values to their materials each frame, and clears the ripple when
/// it is switched off.
/// </summary>
public class FogOverrider : MonoBehaviour
{
    public bool isOverriderActive;

    public bool overrideVertexRipple;

    public Vector3 overrideVertexRippleEpicentrumValue;

    public float overrideVertexRipplePowerValue;

    public float overrideVertexRippleRadiusValue;

    public void SetVertexRippleEffect(bool isActive, Vector3 epicentrum, float power, float radius)
    {
        overrideVertexRipple = isActive;
        overrideVertexRippleEpicentrumValue = epicentrum;
        overrideVertexRipplePowerValue = power;
        overrideVertexRippleRadiusValue = radius;
    }

    /// <summary>
    /// Writes the given effect to the materials now instead of at the end of the frame.
    /// </summary>
    public void ForceUpdate(FogOverriderEffectData effect)
    {
        if (!isOverriderActive || !enabled)
        {
            return;
        }
        switch (effect)
        {
            case FogOverriderEffectData.VertexRipple:
                ApplyVertexRipple(overrideVertexRipple);
                break;
        }
    }

    private void LateUpdate()
    {
        if (isOverriderActive)
        {
            ApplyVertexRipple(overrideVertexRipple);
        }
    }

    private void OnDisable()
    {
        ApplyVertexRipple(false);
    }

    private void ApplyVertexRipple(bool rippleOn)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            Material material = renderers[i].material;
            if (material == null)
            {
                continue;
            }
            material.SetFloat("_VertexRipple", rippleOn ? 1f : 0f);
            material.SetVector("_VertexRippleEpicentrum", overrideVertexRippleEpicentrumValue);
            material.SetFloat("_VertexRipplePower", rippleOn ? overrideVertexRipplePowerValue : 0f);
            material.SetFloat("_VertexRippleRadius", rippleOn ? overrideVertexRippleRadiusValue : 0f);
        }
    }
}
