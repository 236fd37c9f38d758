using UnityEngine;

/// <summary>
/// The splash screen: the "supersmall" and then the "hotsmall" ASCII art, centred, each for a short while; it
/// closes by itself after them, or at once on a key.
/// </summary>
public class APPsplash : SHGUIview
{
    private const float ArtTime = 1.2f;

    private readonly SHGUIview[] arts;
    private float elapsed;

    public APPsplash()
    {
        Init();
        allowCursorDraw = false;
        arts = new SHGUIview[] { AddSubView(CenteredArt("supersmall")), AddSubView(CenteredArt("hotsmall")) };
        arts[1].hidden = true;
    }

    private static SHGUItext CenteredArt(string artName)
    {
        SHGUItext art = new SHGUItext(SHGUI.Instance.GetASCIIartByName(artName), 0, 0, 'w', false);
        art.x = Mathf.Max(0, (SHGUI.Instance.resolutionX - art.Width) / 2);
        art.y = Mathf.Max(0, (SHGUI.Instance.resolutionY - art.CountLines()) / 2);
        return art;
    }

    public override void Update()
    {
        base.Update();
        if (fadingOut)
            return;
        elapsed += Time.unscaledDeltaTime;
        int shown = Mathf.Min((int)(elapsed / ArtTime), arts.Length);
        if (shown >= arts.Length)
        {
            Kill();
            return;
        }
        for (int i = 0; i < arts.Length; i++)
        {
            bool visible = i == shown;
            if (visible && arts[i].hidden)
                arts[i].PunchIn(0f);
            arts[i].hidden = !visible;
        }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        base.ReactToInputKeyboard(key);
        if (!fadingOut && key != SHGUIinput.none)
            Kill();
    }
}
