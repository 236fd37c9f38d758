using System.Linq;
using System.Text;
using Assets.Scripts.Helper;
using UnityEngine;

/// <summary>
/// Loading tunnel made of nested rectangles cycling a random pattern, ending in a full filled box
/// once the timeout runs out.
/// </summary>
public class AppLoadingTunnel : SHGUIappbase
{
    private float timer;

    private int offset;

    private string pattern = "░▒▓█████▓▒░                        ";

    private string patternSource = "█░▒▓    ";

    private float angle = 0;

    public float timeout = float.MaxValue;

    public bool direction = true;

    public AppLoadingTunnel()
        : base(string.Empty, true)
    {
        RegeneratePattern();
        direction = Random.value > 0.5f;
        APPINSTRUCTION.hidden = true;
    }

    private void RegeneratePattern()
    {
        var tStringBuilder = new StringBuilder();
        var tPatternSections = 3;
        while (tPatternSections > 0)
        {
            // Each of three sections takes 3 to 9 characters; the trailing run of x marks cells
            // drawn as filled blocks in the 't' color.
            var tRandomCount = UnityEngine.Random.Range(3, 10);
            for (var i = 0; i < tRandomCount; ++i)
            {
                var tChar = this.patternSource[UnityEngine.Random.Range(0, this.patternSource.Length - 1)];
                tStringBuilder.Append(tChar);
            }
            --tPatternSections;
            tStringBuilder.Append("   ");
        }
        tStringBuilder.Append("xxxxxxxxxxxxxxxe");
        this.pattern = tStringBuilder.ToString();
        // The timeout is 1.1 times one full pass of the pattern at 0.08 s per step; a 40-character
        // pattern lasts about 3.5 s.
        this.timeout = 0.08f * this.pattern.Length * 1.1f;
    }

    public override void Update()
    {
        base.Update();
    }

    public override void Redraw(int offx, int offy)
    {
        if (UnityEngine.Random.value > 0.995f)
        {
        }
        // angle builds up here but is not passed to DrawRect.
        this.angle = this.angle + 45 * UnityEngine.Time.unscaledDeltaTime;
        var tOriginalX = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2;
        var tOriginalY = MonoBehaviourSingleton<SHGUI>.Instance.resolutionY / 2;
        this.timeout -= UnityEngine.Time.unscaledDeltaTime;
        if (this.timeout <= 0)
        {
            this.DrawRect(tOriginalX, tOriginalY, 30, 11, '█', 't', true);
            this.RedrawAppGui(offx, offy);
            return;
        }
        // Drawing runs from the largest rectangle to the smallest, so inner rings paint over outer
        // ones; size i covers 8i columns by 4i rows.
        for (var i = pattern.Length - 1; i >= 0; --i)
        {
            if (this.pattern[this.GetPatternIndex(i)] != 'x')
            {
                this.DrawRect(tOriginalX, tOriginalY, i * 4, i * 2, this.pattern[this.GetPatternIndex(i)], 'z');
            }
            else
            {
                this.DrawRect(tOriginalX, tOriginalY, i * 4, i * 2, this.pattern[this.GetPatternIndex(i)], 't', true);
            }
        }
        this.timer -= UnityEngine.Time.unscaledDeltaTime;
        if (this.timer < 0)
        {
            this.timer = 0.08f;
            if (!this.direction)
            {
                this.offset++;
            }
            else
            {
                this.offset--;
            }
        }
        this.RedrawAppGui(offx, offy);
    }

    private int GetPatternIndex(int i)
    {
        // Abs keeps the index non-negative when offset goes negative; modulo by Length - 1 means
        // the last pattern character is never reached.
        return UnityEngine.Mathf.Abs((i + this.offset) % (this.pattern.Length - 1));
    }

    /// <summary>
    /// Every cell first gets the character with a blank back; with clearBG both layers are then
    /// overwritten by full blocks.
    /// </summary>
    private void DrawRect(int x, int y, int halfwidth, int halfheight, char c, char color, bool clearBG = false, int angle = 0)
    {
        for (int pixelX = x - halfwidth; pixelX < x + halfwidth; ++pixelX)
        {
            for (var pixelY = y - halfheight; pixelY < y + halfheight; ++pixelY)
            {
                MonoBehaviourSingleton<SHGUI>.Instance.SetPixelFront(c, pixelX, pixelY, color);
                MonoBehaviourSingleton<SHGUI>.Instance.SetPixelBack(' ', pixelX, pixelY, color);
                if (clearBG)
                {
                    MonoBehaviourSingleton<SHGUI>.Instance.SetPixelFront('█', pixelX, pixelY, color);
                    MonoBehaviourSingleton<SHGUI>.Instance.SetPixelBack('█', pixelX, pixelY, color);
                }
            }
        }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (!this.fadingOut)
        {
        }
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        if (!fadingOut)
        {
        }
    }
}
