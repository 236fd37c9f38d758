using UnityEngine;

/// <summary>
/// A one-character spinner that turns to its next frame every `speed` seconds.
/// </summary>
public class SHGUILoadingIndicator : SHGUIview
{
    private const string Frames = "|/-\\";

    private float speed;
    private float timer;
    private int frame;

    public SHGUILoadingIndicator(int x, int y, float speed, char color)
    {
        Init();
        this.x = x;
        this.y = y;
        this.speed = speed;
        this.color = color;
    }

    public override void Update()
    {
        base.Update();
        timer += Time.unscaledDeltaTime;
        while (speed > 0f && timer >= speed)
        {
            timer -= speed;
            frame = (frame + 1) % Frames.Length;
        }
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        if (VisibleFade > 0f)
            SHGUI.Instance.SetPixelFront(Frames[frame], offx + x, offy + y, color);
        base.Redraw(offx, offy);
    }
}
