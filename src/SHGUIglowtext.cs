using UnityEngine;

/// <summary>
/// A text that glows: above and below each of its characters a beam of shade characters fades out with the
/// distance. The beam reaches EffectSizeUp rows up and EffectSizeDown rows down, and starts EffectStartUp /
/// EffectStartDown rows away from the text (1: right next to it). With a time the glow dies out over that many
/// seconds; high intensity makes it denser and white; drawn only on black, it leaves what is already drawn alone.
/// </summary>
public class SHGUIglowtext : SHGUItext
{
    private const string Shades = "▓▒░";

    private int effectSizeUp = 4;
    private int effectSizeDown = 4;
    private int effectStartUp = 1;
    private int effectStartDown = 1;
    private bool drawOnlyOnBlack;
    private bool highIntensity;
    private readonly float time;
    private float elapsed;

    public SHGUIglowtext(string text, int x = 0, int y = 0, char color = 'w', float time = 0f)
        : base(text, x, y, color, false)
    {
        this.time = time;
    }

    public SHGUIglowtext SetEffectSizeUp(int size)
    {
        effectSizeUp = size;
        return this;
    }

    public SHGUIglowtext SetEffectStartUp(int start)
    {
        effectStartUp = start;
        return this;
    }

    public SHGUIglowtext SetEffectStartDown(int start)
    {
        effectStartDown = start;
        return this;
    }

    public SHGUIglowtext SetDrawOnlyOnBlack(bool onlyOnBlack = true)
    {
        drawOnlyOnBlack = onlyOnBlack;
        return this;
    }

    public SHGUIglowtext SetHighIntensity()
    {
        highIntensity = true;
        return this;
    }

    public override void Update()
    {
        base.Update();
        elapsed += Time.unscaledDeltaTime;
    }

    public override void Redraw(int offx, int offy)
    {
        if (hidden)
            return;
        float intensity = VisibleFade * (time > 0f ? Mathf.Clamp01(1f - elapsed / time) : 1f);
        if (intensity > 0f)
        {
            Layout();
            foreach (Glyph g in glyphs)
            {
                if (g.control || g.newline || g.col < 0 || g.c == ' ')
                    continue;
                int px = offx + x + g.col;
                int py = offy + y + g.row;
                DrawBeam(px, py, -1, effectStartUp, effectSizeUp, intensity);
                DrawBeam(px, py, 1, effectStartDown, effectSizeDown, intensity);
            }
        }
        base.Redraw(offx, offy);
    }

    private void DrawBeam(int px, int py, int direction, int start, int size, float intensity)
    {
        int length = Mathf.RoundToInt(size * intensity);
        for (int k = 0; k < length; k++)
        {
            int row = py + direction * (start + k);
            if (px < 0 || row < 0 || px >= SHGUI.Instance.resolutionX || row >= SHGUI.Instance.resolutionY)
                continue;
            if (drawOnlyOnBlack && SHGUI.Instance.GetVisiblePixel(px, row) != ' ')
                continue;
            int shade = Mathf.Min(Shades.Length - 1, k * Shades.Length / Mathf.Max(1, length) + (highIntensity ? 0 : 1));
            SHGUI.Instance.SetPixelFront(Shades[shade], px, row, highIntensity ? 'w' : 'z');
        }
    }
}
