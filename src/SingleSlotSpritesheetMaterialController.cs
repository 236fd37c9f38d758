using UnityEngine;

/// <summary>
/// Shows one frame of a sprite sheet (a grid read left to right, top to bottom) in one material
/// slot of its renderer, cut down to the screen's fragment of that frame.
/// </summary>
public class SingleSlotSpritesheetMaterialController : MonoBehaviour
{
    public int materialSlot;

    private FrameMaterialID ids;

    private int framesHorizontally = 1;

    private int framesVertically = 1;

    private int frame;

    private SpriteFrame fragment;

    private Material Slot
    {
        get
        {
            if (ids == null)
            {
                ids = ShaderSpritesheetAnimationController.getSpritesheetShaderIDs();
                fragment.boundingBoxWidth = 1f;
                fragment.boundingBoxHeight = 1f;
            }
            return GetComponent<Renderer>().materials[materialSlot];
        }
    }

    public void setFrameSpecs(int h, int v)
    {
        Material material = Slot;
        framesHorizontally = Mathf.Max(1, h);
        framesVertically = Mathf.Max(1, v);
        material.SetFloat(ids.framesHorizontally, framesHorizontally);
        material.SetFloat(ids.framesVertically, framesVertically);
        UpdateScaleOffset(material);
    }

    public void setTexture(Texture texture)
    {
        Slot.SetTexture(ids.mainTexture, texture);
    }

    public void setFrame(int frame)
    {
        Material material = Slot;
        this.frame = frame;
        material.SetFloat(ids.frame, frame);
        UpdateScaleOffset(material);
    }

    public void setFragment(SpriteFrame fragment)
    {
        Material material = Slot;
        this.fragment = fragment;
        UpdateScaleOffset(material);
    }

    private void UpdateScaleOffset(Material material)
    {
        int column = frame % framesHorizontally;
        int rowFromBottom = framesVertically - 1 - (frame / framesHorizontally) % framesVertically;
        material.SetVector(ids.mainTextureScaleOffset, new Vector4(
            fragment.boundingBoxWidth / framesHorizontally,
            fragment.boundingBoxHeight / framesVertically,
            (column + fragment.pivotX) / framesHorizontally,
            (rowFromBottom + fragment.pivotY) / framesVertically));
    }
}
