using UnityEngine;

/// <summary>
/// The terminal locks down: red glitch characters close in from the screen's edges until they cover it, and it
/// closes by itself. It cannot be left: a key gets the refusal sound.
/// </summary>
public class APPrestrict : SHGUIview
{
    private const float CloseTime = 2f;
    private const float Hold = 0.5f;

    private float elapsed;

    public APPrestrict()
    {
        Init();
        allowCursorDraw = false;
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut)
            return;
        elapsed += Time.unscaledDeltaTime;
        if (elapsed >= CloseTime + Hold)
            Kill();
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        int width = SHGUI.Instance.resolutionX;
        int height = SHGUI.Instance.resolutionY;
        float closed = Mathf.Clamp01(elapsed / CloseTime) * VisibleFade;
        int band = (int)System.Math.Ceiling(closed * (Mathf.Max(width, height) / 2f + 1f));
        for (int px = 0; px < width; px++)
        {
            for (int py = 0; py < height; py++)
            {
                int edge = Mathf.Min(Mathf.Min(px, width - 1 - px), Mathf.Min(py, height - 1 - py));
                if (edge < band)
                    SHGUI.Instance.SetPixelFront(StringScrambler.GetGlitchChar(), offx + x + px, offy + y + py, 'r');
            }
        }
        base.Redraw(offx, offy);
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        base.ReactToInputKeyboard(key);
        if (!fadingOut && key != SHGUIinput.none)
        {
            SHGUI.Instance.PlaySound(SHGUIsound.noescape);
            PunchIn(0.8f);
        }
    }
}
