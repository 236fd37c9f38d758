/*
 * Serializable settings record for one screen overlay: type picks text, image or movie, and the
 * other fields hold the content, screen-fit mode, timing, material, color, audio and fade for that
 * overlay. Every Set method assigns one field and returns the same instance, so calls chain after
 * construction, e.g. new OverlayObject().SetType(t).SetText(s).SetDuration(2f). Nothing here
 * reads, checks or clamps the fields; whichever code consumes the object decides which of them
 * apply to the chosen type.
 */
namespace Assets.Scripts.Data
{
#pragma warning disable 0612
    using UnityEngine;

    [System.Serializable]
    public class OverlayObject
    {
        public OverlayType type;
        public bool active;
        public string text;
        public int size;
        public TextOverlayFonts font;
        public TextScreenMode textScreenMode;
        public Texture2D texture;
        public ImageScreenMode imageScreenMode;
        public TextAsset movie;
        public MoviePlayerBase.ScreenMode movieScreenMode;
        public Rect customRect;
        /// <summary>
        /// The constructor runs after this initializer and assigns 0.5, so a newly constructed
        /// instance starts at 0.5, not 1.
        /// </summary>
        public float duration = 1f;
        public OverlayDelta delta;
        public OverlayMaterial materialDropdown;
        public Material material;
        public Color color;
        public AudioClip audio;
        /// <summary>
        /// Range only shapes the Inspector slider; SetVolume stores any value as given, including
        /// values outside 0 to 1.
        /// </summary>
        [Range(0f, 1f)]
        public float volume;
        public bool mute;
        /// <summary>
        /// Packs two fade values: SetFade(fadeIn, fadeOut) puts the first in x and the second in y,
        /// so the default (0, 1) means fadeIn 0 and fadeOut 1.
        /// </summary>
        public Vector2 fade;
        public OverlayCallbackDrawer overlayCallback;

        /// <summary>
        /// Defaults describe an active text overlay; size, font, text, texture, movie, customRect,
        /// both material fields, audio, mute and the callback stay at their zero, false or null
        /// values until set.
        /// </summary>
        public OverlayObject()
        {
            active = true;
            type = OverlayType.Text;
            duration = 0.5f;
            delta = OverlayDelta.Unscaled;
            color = Color.white;
            volume = 1f;
            fade = new Vector2(0, 1);
            textScreenMode = TextScreenMode.Stretch;
            imageScreenMode = ImageScreenMode.Fill;
            movieScreenMode = MoviePlayerBase.ScreenMode.KeepAspectRatio;
        }

        public OverlayObject SetType(OverlayType type)
        {
            this.type = type;
            return this;
        }

        public OverlayObject SetText(string text)
        {
            this.text = text;
            return this;
        }

        public OverlayObject SetTextSize(int size)
        {
            this.size = size;
            return this;
        }

        public OverlayObject SetFont(TextOverlayFonts font)
        {
            this.font = font;
            return this;
        }

        public OverlayObject SetTextScreenMode(TextScreenMode mode)
        {
            this.textScreenMode = mode;
            return this;
        }

        public OverlayObject SetTexture(Texture2D texture)
        {
            this.texture = texture;
            return this;
        }

        public OverlayObject SetImageScreenMode(ImageScreenMode mode)
        {
            this.imageScreenMode = mode;
            return this;
        }

        public OverlayObject SetMovie(TextAsset movie)
        {
            this.movie = movie;
            return this;
        }

        public OverlayObject SetMovieScreenMode(MoviePlayerBase.ScreenMode mode)
        {
            this.movieScreenMode = mode;
            return this;
        }

        public OverlayObject SetCustomRect(Rect rect)
        {
            this.customRect = rect;
            return this;
        }

        public OverlayObject SetDuration(float duration)
        {
            this.duration = duration;
            return this;
        }

        public OverlayObject SetDelta(OverlayDelta delta)
        {
            this.delta = delta;
            return this;
        }

        /// <summary>
        /// The two SetMaterial overloads write different fields, this one the enum choice and the
        /// Material overload the material reference, and neither clears the other, so both can be
        /// set at once.
        /// </summary>
        public OverlayObject SetMaterial(OverlayMaterial material)
        {
            this.materialDropdown = material;
            return this;
        }

        public OverlayObject SetMaterial(Material material)
        {
            this.material = material;
            return this;
        }

        public OverlayObject SetColor(Color color)
        {
            this.color = color;
            return this;
        }

        public OverlayObject SetAudio(AudioClip audio)
        {
            this.audio = audio;
            return this;
        }

        public OverlayObject SetVolume(float volume)
        {
            this.volume = volume;
            return this;
        }

        public OverlayObject SetMute(bool mute)
        {
            this.mute = mute;
            return this;
        }

        public OverlayObject SetFade(Vector2 fade)
        {
            this.fade = fade;
            return this;
        }

        /// <summary>
        /// Same result as SetFade(new Vector2(fadeIn, fadeOut)).
        /// </summary>
        public OverlayObject SetFade(float fadeIn, float fadeOut)
        {
            this.fade = new Vector2(fadeIn, fadeOut);
            return this;
        }

        public OverlayObject SetCallback(OverlayCallbackDrawer callback)
        {
            this.overlayCallback = callback;
            return this;
        }
    }
}
