using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object the player can focus and use: focus raises its effect intensity, the highlight lights its highlighted
/// renderers, using it marks it used.
/// </summary>
public class InteractiveObject : MonoBehaviour
{
    public List<Renderer> highlightedRenderers = new List<Renderer>();

    public float focusEffectIntensity;

    public bool Used;

    public virtual void SetFocus(bool focus)
    {
        focusEffectIntensity = focus ? 1f : 0f;
    }

    public void SetHighlight(bool highlight)
    {
        foreach (Renderer highlighted in highlightedRenderers)
        {
            if (highlighted != null)
            {
                foreach (Material material in highlighted.materials)
                {
                    material.SetFloat("_PickupHighlight", highlight ? 1f : 0f);
                }
            }
        }
    }

    public virtual void Activate()
    {
        Used = true;
    }
}
