using UnityEngine;

/// <summary>
/// The player being shaped by the system: a solid block grows from the middle of the terminal until it fills it,
/// over the level's picture, and the app closes itself. It takes no keys.
/// </summary>
public class APPshaping2 : SHGUIview
{
    private const float ShapingTime = 3f;

    private float time;

    public APPshaping2()
    {
        Init();
        interactable = false;
        dontDrawViewsBelow = false;
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut)
        {
            return;
        }
        time += Time.unscaledDeltaTime;
        if (time >= ShapingTime)
        {
            Kill();
        }
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden || VisibleFade <= 0f)
        {
            return;
        }
        SHGUI gui = SHGUI.Instance;
        float progress = Mathf.Clamp01(time / ShapingTime);
        int halfWidth = Mathf.RoundToInt(progress * gui.resolutionX / 2f);
        int halfHeight = Mathf.RoundToInt(progress * gui.resolutionY / 2f);
        int centerX = gui.resolutionX / 2;
        int centerY = gui.resolutionY / 2;
        for (int px = centerX - halfWidth; px < centerX + halfWidth; px++)
        {
            for (int py = centerY - halfHeight; py < centerY + halfHeight; py++)
            {
                gui.SetPixelBack(' ', offx + x + px, offy + y + py, '0');
                gui.SetPixelFront('▓', offx + x + px, offy + y + py, 'z');
            }
        }
        base.Redraw(offx, offy);
    }
}
