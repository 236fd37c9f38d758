using UnityEngine;

/// <summary>
/// An app that draws the 3D object `a` on the terminal: every cell casts a ray straight ahead (along +z, from a
/// grid of 0.04 units per column and 0.08 per row around the origin), and the cells whose ray hits the object show
/// the letters of `label`, repeated like a texture. Closing the app destroys the object.
/// </summary>
public class SHGUIrenderingtestbase : SHGUIappbase
{
    private const float ColumnSize = 0.04f;
    private const float RowSize = 0.08f;

    protected GameObject a;
    protected string label = string.Empty;

    public SHGUIrenderingtestbase(string name)
        : base(name, true)
    {
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        float visible = VisibleFade;
        if (a != null && label.Length > 0 && visible > 0f)
        {
            int resX = SHGUI.Instance.resolutionX;
            int resY = SHGUI.Instance.resolutionY;
            for (int col = 0; col < resX; col++)
            {
                for (int row = 0; row < resY; row++)
                {
                    if (visible < 1f && SHGUItext.Scatter(col, row) >= visible)
                        continue;
                    Vector3 origin = new Vector3((col - resX / 2) * ColumnSize, (resY / 2 - row) * RowSize, 0f);
                    RaycastHit hit;
                    if (Physics.Raycast(origin, Vector3.forward, out hit) && hit.transform == a.transform)
                        SHGUI.Instance.SetPixelFront(label[(row * resX + col) % label.Length], offx + x + col, offy + y + row, color);
                }
            }
        }
        base.Redraw(offx, offy);
    }

    public override void Kill()
    {
        if (a != null)
            Object.Destroy(a);
        base.Kill();
    }
}
