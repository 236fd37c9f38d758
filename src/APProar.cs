using UnityEngine;

/// <summary>
/// The system's roar: the whole terminal bursts into glitch characters that thin out until none is left, over the
/// level's picture, and the app closes itself. It takes no keys.
/// </summary>
public class APProar : SHGUIview
{
    private const float RoarTime = 3f;

    private float time;

    public APProar()
    {
        Init();
        interactable = false;
        dontDrawViewsBelow = false;
        allowCursorDraw = false;
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut)
        {
            return;
        }
        time += Time.unscaledDeltaTime;
        if (time >= RoarTime)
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
        float density = 1f - Mathf.Clamp01(time / RoarTime);
        for (int px = 0; px < gui.resolutionX; px++)
        {
            for (int py = 0; py < gui.resolutionY; py++)
            {
                if (SHGUItext.Scatter(px, py) < density)
                {
                    gui.SetPixelFront(StringScrambler.GetGlitchChar(), offx + x + px, offy + y + py, 'r');
                }
            }
        }
        base.Redraw(offx, offy);
    }
}
