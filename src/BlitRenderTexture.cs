using UnityEngine;

/// <summary>
/// Puts SrcTexture (a replay movie, say) on its camera's picture in place of what the camera sees;
/// with no source the camera's own picture goes through.
/// </summary>
public class BlitRenderTexture : MonoBehaviour
{
    public Texture SrcTexture { get; set; }

    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(SrcTexture != null ? SrcTexture : source, destination);
    }
}
