using UnityEngine;

/// <summary>
/// Hands effects the material instance of the Renderer on the same object, made once on first use
/// so every effect writes to the same instance.
/// </summary>
public class RendererWrapper : MonoBehaviour
{
    private Material materialInstance;

    public Material material
    {
        get
        {
            if (materialInstance == null)
            {
                Renderer wrappedRenderer = GetComponent<Renderer>();
                if (wrappedRenderer != null)
                {
                    materialInstance = wrappedRenderer.material;
                }
            }
            return materialInstance;
        }
    }

    public void Destroy()
    {
        Destroy(this);
    }
}
