using System.Linq;
using System.Text;
using Assets.Scripts.Helper;
using UnityEngine;

/// <summary>
/// Animated frame screen; Update counts down timeout, and the animation offset advances inside
/// Redraw.
/// </summary>
public class AppFrame : SHGUIappbase
{
    private float timer;

    private int offset;

    private string pattern = "░▒▓█████▓▒░                        ";

    private string patternSource = ".,'";

    public float timeout = float.MaxValue;

    public bool direction = true;

    public AppFrame()
        : base(string.Empty, true)
    {
        RegeneratePattern();
        direction = true;
        APPINSTRUCTION.hidden = true;
    }

    /// <summary>
    /// Builds three sections of one or two characters from patternSource, each followed by six
    /// spaces.
    /// </summary>
    private void RegeneratePattern()
    {
        var tStringBuilder = new StringBuilder();
        var tPatternSections = 3;
        while (tPatternSections > 0)
        {
            var tRandomCount = UnityEngine.Random.Range(1, 3);
            for (var i = 0; i < tRandomCount; ++i)
            {
                // Range with ints excludes the upper bound, and the bound is Length - 1, so the
                // last source character is never picked; here only '.' and ',' appear.
                var tChar = this.patternSource[UnityEngine.Random.Range(0, this.patternSource.Length - 1)];
                tStringBuilder.Append(tChar);
            }
            --tPatternSections;
            tStringBuilder.Append("      ");
        }
        this.pattern = tStringBuilder.ToString();
    }

    public override void Update()
    {
        base.Update();
        this.timeout -= Time.unscaledDeltaTime;
    }

    public override void Redraw(int offx, int offy)
    {
        if (UnityEngine.Random.value > 0.995f)
        {
        }
        var tOriginalX = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2;
        var tOriginalY = MonoBehaviourSingleton<SHGUI>.Instance.resolutionY / 2;
        var tHalfWidth = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2;
        var tHalfHeight = MonoBehaviourSingleton<SHGUI>.Instance.resolutionY / 2;
        for (int pixelX = tOriginalX - tHalfWidth; pixelX < tOriginalX + tHalfWidth; ++pixelX)
        {
            for (var pixelY = tOriginalY - tHalfHeight; pixelY < tOriginalY + tHalfHeight; ++pixelY)
            {
                int distanceInPixels;
                // The vertical offset is doubled to offset the tall aspect of text cells, so the
                // rings look round instead of stretched tall.
                var distanceVector = new Vector2((pixelX - tOriginalX), (pixelY - tOriginalY) * 2);
                distanceInPixels = (int)distanceVector.magnitude;
                var pixelCharacter = this.pattern[this.GetPatternIndex(distanceInPixels)];
                MonoBehaviourSingleton<SHGUI>.Instance.SetPixelFront(pixelCharacter, pixelX, pixelY, 'z');
            }
        }
        this.timer -= Time.unscaledDeltaTime;
        if (this.timer < 0)
        {
            // The offset steps every 0.04 s, so the pattern scrolls about 25 cells a second;
            // direction picks inward or outward.
            this.timer = 0.04f;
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
        // the last pattern character is never drawn.
        return Mathf.Abs((i + this.offset) % (this.pattern.Length - 1));
    }

    private void DrawRect(int x, int y, int halfwidth, int halfheight, char c, char color)
    {
        for (int pixelX = x - halfwidth; pixelX < x + halfwidth; ++pixelX)
        {
            for (var pixelY = y - halfheight; pixelY < y + halfheight; ++pixelY)
            {
                MonoBehaviourSingleton<SHGUI>.Instance.SetPixelFront(c, pixelX, pixelY, color);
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
        if (!this.fadingOut)
        {
        }
    }
}
