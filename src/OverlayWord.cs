using UnityEngine;

/// <summary>
/// One word for the text overlay (TextManager.Display) and how it is shown: for how many beats, in which font,
/// size and colour, with which animation, the sound played as it shows, and whether it fades through black.
/// The setters return the word, so they chain.
/// </summary>
public class OverlayWord
{
    public string text;
    public float durationScale = 1f;
    public TextOverlayFonts font = TextOverlayFonts.RobotoRegular;
    public float sizeScale = 1f;
    public TextOverlayAnimationTypes animationType = TextOverlayAnimationTypes.NoEffect;
    public float animationDuration;
    public AudioClip audio;
    public Color color = Color.white;
    public bool blackFading = true;

    public OverlayWord(string text)
    {
        this.text = text;
    }

    public OverlayWord SetDurationScale(float scale)
    {
        durationScale = scale;
        return this;
    }

    public OverlayWord SetFont(TextOverlayFonts newFont)
    {
        font = newFont;
        return this;
    }

    public OverlayWord SetSizeScale(float scale)
    {
        sizeScale = scale;
        return this;
    }

    public OverlayWord SetAnimationType(TextOverlayAnimationTypes type, float duration)
    {
        animationType = type;
        animationDuration = duration;
        return this;
    }

    public OverlayWord SetAudio(AudioClip clip)
    {
        audio = clip;
        return this;
    }

    public OverlayWord SetColor(Color newColor)
    {
        color = newColor;
        return this;
    }

    public OverlayWord SetBlackFading(bool fading)
    {
        blackFading = fading;
        return this;
    }
}
