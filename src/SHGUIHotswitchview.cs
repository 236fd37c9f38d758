using UnityEngine;

/// <summary>
/// The hotswitch cooldown bar: a bar of the given width centred near the bottom of the screen, filled as
/// currentProgress goes from 0 to 1. It is drawn at its own fade, which its owner sets when it shows or hides it.
/// </summary>
public class SHGUIHotswitchview : SHGUIview
{
    public float currentProgress;

    private readonly int width;

    public SHGUIHotswitchview(int width)
    {
        Init();
        this.width = width;
        x = SHGUI.Instance.resolutionX / 2 - width / 2;
        y = SHGUI.Instance.resolutionY - 2;
        interactable = false;
        allowCursorDraw = false;
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        float visible = fade;
        if (visible > 0f)
        {
            int full = Mathf.RoundToInt(Mathf.Clamp01(currentProgress) * width);
            for (int i = 0; i < width; i++)
            {
                if (visible < 1f && SHGUItext.Scatter(i, 0) >= visible)
                    continue;
                SHGUI.Instance.SetPixelFront(i < full ? '█' : '░', offx + x + i, offy + y, i < full ? color : 'z');
            }
        }
        base.Redraw(offx, offy);
    }
}
