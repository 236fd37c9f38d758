using UnityEngine;

/// <summary>
/// Shows a sprite sheet on its renderer; subclasses only choose which sheet.
/// </summary>
public class DumbSpriteSheetPlayer : MonoBehaviour
{
    public Texture texture;

    public void setTexture(Texture texture)
    {
        GetComponent<Renderer>().material.mainTexture = texture;
    }
}
