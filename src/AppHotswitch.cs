using System.Linq;
using Assets.Scripts.Helper;
using Assets.Scripts.Utilities;
using Utilities.CameraEffects;
using UnityEngine;
using InControl;

/// <summary>
/// Overlay for the hotswitch power: a scramble fill that grows in or drains out, a cooldown bar,
/// and brief refusal text when the power is unavailable.
/// </summary>
public class AppHotswitch : SHGUIview
{
    public SHGUIScrambHotswitch Scramble;
    public SHGUIHotswitchview HotswitchProgressBar;
    public bool DrawProgressbar;
    public bool PlaySound;
    bool PlayOnce;

    bool isFilling;

    private string pattern = "░▒▓█████▓▒░                        ";

    private string patternSource = "█░▒▓    ";
    public float EffectLength = 2f;

    public string Name = string.Empty;

    public SHGUIHotswitchReadyview ReadyView = null;

    static string[] notYetTexts;
    static string[] wrongLevelTexts;
    string infoText = string.Empty;
    float showInfoTime;
    public AppHotswitch()
    {
        // The text arrays are static but reloaded by every constructor, so the newest instance
        // decides the strings for all.
        notYetTexts = "AppHotswitch.notYetTexts.01.NOT_YET__DON_T_TOUCH_IT__NOTHING".ListT().ToArray();
        wrongLevelTexts = "AppHotswitch.wrongLevelTexts.02.NOT_HERE__WRONG_SIMULATION".ListT().ToArray();

        Scramble = AddSubView(new SHGUIScrambHotswitch(0, 0, MonoBehaviourSingleton<SHGUI>.Instance.resolutionX - 1, MonoBehaviourSingleton<SHGUI>.Instance.resolutionY - 1)) as SHGUIScrambHotswitch;

        HotswitchProgressBar = AddSubView(new SHGUIHotswitchview(32)) as SHGUIHotswitchview;
        HotswitchProgressBar.hidden = true;
        Scramble.Fill = isFilling ? 0f : 1f;
        Scramble.dontDrawViewsBelow = false;
        allowCursorDraw = false;
        dontDrawViewsBelow = false;
        // Sets a shared duration that Update uses to time the scramble transition.
        PlayerActions.duration = 3f;
    }
    public void PlayScrambleOutSound()
    {
        // The lookup by object name keeps the looping loading sound from stacking if it is already
        // playing.
        if (GameObject.Find("audio: R_Terminal_LoadingC") == null)           
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Terminal_LoadingC"],
                null, AudioManager.LoadingSoundVolume, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceLoading, 128, true, true, true, true);
            if (isFilling)
            {
                MonoBehaviourSingleton<AudioManager>.Instance.AudioFadeOutBGFader();
            }
        }
    }

    /// <summary>
    /// Setting this resets the fill to the start of the new direction: 0 when filling, 1 when
    /// draining.
    /// </summary>
    public bool IsFilling
    {
        get { return isFilling; }
        set
        {
            isFilling = value;
            Scramble.Fill = isFilling ? 0f : 1f;
        }
    }
    public override void Update()
    {
        // With duration 3 the transition time is 0.6 s; filling runs 1.5 times faster, about 0.4
        // s, and draining about 0.6 s.
        var transitionTime = PlayerActions.duration * 0.2f;
        Scramble.Fill += isFilling ? Time.unscaledDeltaTime / transitionTime * 1.5f : -(Time.unscaledDeltaTime / transitionTime);
        Scramble.Fill = Mathf.Clamp01(Scramble.Fill);
        Scramble.hidden = Scramble.Fill == 0f;
        // The view hides only when the bar and scramble are both hidden and no info text is still
        // timed to show.
        if(HotswitchProgressBar.hidden && Scramble.hidden && showInfoTime < Time.unscaledTime)
        {
            hidden = true;
        }
        else
        {
            hidden = false;
        }
        // PlayOnce is never cleared here, so the finished sound plays at most once per instance.
        if(PlaySound && Scramble.Fill == 0 && !PlayOnce)
        {
            if(MonoBehaviourSingleton<AudioManager>.Instance.FindObjectAndFade("R_Terminal_LoadingC", 0.2f, 0f, true, true).Length > 0)
            {
                MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["INTERscramble_FINISHED"],
                null, 0.1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceLoading, 128, true, false, true, true);
            }
            PlayOnce = true;
        }

        if (TeleportPower.Instance == null)
        {
            // Without an active TeleportPower, pressing Action3 shows a refusal line: "not yet"
            // before the hotswitchReady save flag is set, otherwise the wrong-level text.
            if (notYetTexts != null && InputManager.ActiveDevice.Action3.WasPressed)
            {
                if (MonoBehaviourSingleton<PlayerActionsBase>.Instance.CanPerformActions())
                {
                    var text = !(bool)SaveManager.Instance.GetValue("hotswitchReady", false) ? notYetTexts[UnityEngine.Random.Range(0, notYetTexts.Count())] : wrongLevelTexts[UnityEngine.Random.Range(0, wrongLevelTexts.Count())];
                    TextManager.DisplayQuick(text, 0.4f);
                    CacheteInOut();
                }
            }
            return;
        }

        // Progress is the elapsed share of the cooldown, for example 1.5 of 3 seconds gives 0.5.
        HotswitchProgressBar.currentProgress = TeleportPower.Instance.time / TeleportPower.Instance.cooldownTime;

        if (DrawProgressbar && !MainDebug.hideUI)
        {
            HotswitchProgressBar.hidden = false;
            HotswitchProgressBar.fade = 1f;
        }
        else
        {
            HotswitchProgressBar.hidden = true;
            HotswitchProgressBar.fade = 0f;
        }
    }

    /// <summary>
    /// Plays the hotswitch effect backward at four times speed, then queues the forward effect and
    /// a text punch after 1.3 times the sped-up length, for example 1 s duration gives 0.325 s.
    /// </summary>
    public void CacheteInOut()
    {
        MonoBehaviourSingleton<CameraEffectsManager>.Instance["HotswitchRealtime"].TimeScale = 4.0f;
        MonoBehaviourSingleton<CameraEffectsManager>.Instance["HotswitchRealtime"].Play(Utilities.CameraEffects.PlayMode.Reversed);
        MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() =>
        {
            MonoBehaviourSingleton<CameraEffectsManager>.Instance["HotswitchRealtime"].Play();
            MonoBehaviourSingleton<CameraEffectsManager>.Instance["TextPunch"].Play();
        },
            (MonoBehaviourSingleton<CameraEffectsManager>.Instance["HotswitchRealtime"].Duration / MonoBehaviourSingleton<CameraEffectsManager>.Instance["HotswitchRealtime"].TimeScale) * 1.3f, true
        );
    }

    /// <summary>
    /// Clears any current text first so it appears only when the delayed forward effect starts.
    /// </summary>
    public void CacheteInOutWithText(string text, float displayTime)
    {
        showInfoTime = 0;
        infoText = string.Empty;
        MonoBehaviourSingleton<CameraEffectsManager>.Instance["HotswitchRealtime"].TimeScale = 4.0f;
        MonoBehaviourSingleton<CameraEffectsManager>.Instance["HotswitchRealtime"].Play(Utilities.CameraEffects.PlayMode.Reversed);
        MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() =>
            {
                MonoBehaviourSingleton<CameraEffectsManager>.Instance["HotswitchRealtime"].Play();
                MonoBehaviourSingleton<CameraEffectsManager>.Instance["TextPunch"].Play();
                infoText = text;
                showInfoTime = Time.unscaledTime + displayTime;
            },
            (MonoBehaviourSingleton<CameraEffectsManager>.Instance["HotswitchRealtime"].Duration / MonoBehaviourSingleton<CameraEffectsManager>.Instance["HotswitchRealtime"].TimeScale) * 1.3f, true
        );
    }

    public void TextInScramble(string text, float displayTime)
    {
        infoText = text;
        showInfoTime = Time.unscaledTime + displayTime;
    }

    public override void Redraw(int offx, int offy)
    {
        base.Redraw(offx, offy);
        // The same text is drawn on the top and bottom rows while its display time lasts.
        if(showInfoTime > Time.unscaledTime)
        {
            MonoBehaviourSingleton<SHGUI>.Instance.DrawText(infoText, MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2 - 17 + infoText.Length / 2 + 1, 0, 'w', 1f, ' ', false, false);
            MonoBehaviourSingleton<SHGUI>.Instance.DrawText(infoText, MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2 - 17 + infoText.Length / 2 + 1, MonoBehaviourSingleton<SHGUI>.Instance.resolutionY - 1, 'w', 1f, ' ', false, false);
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
        if(!this.fadingOut)
        {
        }
    }

    public void SetFillWithTransparency(bool value)
    {
        Scramble.FillGapsWithTransparency = value;
    }
}
