/*
 * Scripts a fixed sequence for the dog level. It first fades audio and places the player facing
 * the dog. It then plays a chat intro and runs the hacker screenshot montage with caption lines.
 * After that it puts the player back in the game view and runs two escape-prompt rounds before a
 * final wait for the pause key. Each call in Start appends a step in order, and nothing moves on
 * to the next level until the last escape press. AddWaitForEscapePhase shares two fields across
 * every phase it creates, and each phase resets them when it starts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Utilities.CameraEffects;
using Assets.Scripts.Utilities;

public class TheyAreYourTools_C_2FlowControlVariantDog3 : LevelTimeline
{

    public GameObject DogLookAt;

    public Transform DogLookAtEnemies;

    public GameObject TeleportToDog;

    public GameObject DogEnemies;

    public GameObject RestartBlocker;

    public GameObject TeleportPower;

    public Material Concrete;

    /// <summary>
    /// Set by each escape phase once its hint subtitle is shown, so the hint is shown only once per
    /// phase.
    /// </summary>
    private bool subtitleShownForCurrentRequest = false;
    /// <summary>
    /// Seconds left before the hint appears, counted down in unscaled time.
    /// </summary>
    private float subtitleShownDelay = 0f;

    void Start()
    {
        // Queued before Init, so the audio fade-out is the first step and covers the load.
        ExecuteFunction(()=>
            {
                flow.AudioFadeOutSubmasterChannel(0.5f);
            }
        );

        Init();
        WaitForLevelLoad();
        Deactivate( TeleportPower );
        TeleportPlayer( TeleportToDog );
        MakePlayerLookAt( DogLookAt );
        // An instant phase that only turns the pause menu off. Later instant phases repeat this
        // before the escape prompts.
        NewPhase().OnStart(()=>{Pause.Instance.MenuAllowed = false;}).EndInstantly();
        AddCustomChatIntro(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.01.YOU_MUST_BE_THINKING"),LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.01.NO_PLOT_NO_NOTHING_JUST_KILLING"));
        ExecuteFunction(()=>
            {
                flow.AudioFadeInSubmasterChannel(0.5f);
            }
        );
        
        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.02.YOU_DON_T_UNDERSTAND_WHAT_YOU"), 0.5f);
        WaitRealtime(7);
        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.03.WE_WILL_FEED_YOU_IMAGES"),2000f);
        Interpolator("StaticPunch");

        // Loads the screenshot set that the ShowCurrentScreenshot and ShowNextScreenshot calls
        // below step through.
        PrepareScreenshots("Textures/HackerScreenshots");

        ExecuteFunction(()=>{
            // The tutorial subtitle is enqueued with a delay of 1, so it shows after the montage
            // has begun rather than at the moment this step runs.
            MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(()=>{
                TextManager.SetSubtitle(LocalizationManager.Instance.GetLocalized("TUTORIAL_RECIEVE_INPUT"),true,true);
            }, 1, true);
        });

        ShowGameView(string.Empty, false);
        ShowCurrentScreenshot(string.Empty, true);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.04.WE_ARE_WATCHING"), false);

        // A negative duration is passed only on the "just your body" caption, while the others use
        // 0.3.
        ShowCurrentScreenshot(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.05.V_YOUR_HOME"), false, 0.3f);
        ShowCurrentScreenshot(string.Empty, true, 0.3f);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);

        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);
        ShowNextScreenshot(string.Empty, false);

        ShowNextScreenshot(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.04.WE_ARE_WATCHING"), false);



        ShowCurrentScreenshot(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.07.YOU"), false, 0.3f);
        ShowCurrentScreenshot(string.Empty, true, 0.3f);
        ShowCurrentScreenshot(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.09.IT_S_JUST_YOUR_BODY"), false,-1f);
        ShowCurrentScreenshot(string.Empty, true, 0.3f);

        // The player is teleported and turned toward the dog again before the game view returns,
        // so they face the same spot as at the start.
        TeleportPlayer( TeleportToDog );
        MakePlayerLookAt( DogLookAt );

        ShowGameView(string.Empty, true); 

        ExecuteFunction(()=>
            {
                MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["ShowHackerScreenshotsEnd"], null, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, autodestroy:false);
            }
        );
        ExecuteFunction(()=>
            {
                TextManager.THIS.Clear();
            }
        );
        BlockPlayerActions(false);

        Interpolator("StaticPunch");

        ExecuteFunction(()=>{
            flow.ReturnToStandardCamera();
            });

        NewPhase().OnStart(()=>{Pause.Instance.MenuAllowed = false;}).EndInstantly();
        WaitRealtime(1);
        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.10.DDD_YOUR_MIND_IS_HERE_WITH_US"),0.4f);
        WaitRealtime(6);

        // The first round uses a 2 s prompt and a 2 s reply delay. The second uses 0.4 s and 3 s.
        AddTryDisconnectPhase( LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.11.TRY_TO_DISCONNECT"), 2f, LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.02.MAYBE_WE_WON_T_LET_YOU"), 2f );
        WaitRealtime(1);
        AddTryDisconnectPhase( LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.12.TRY_AGAIN"), 0.4f, LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.03.WE_COULD_KEEP_YOU_HERE_FOREVER"), 3f );

        WaitRealtime(1);
        WaitRealtime(2);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog3.15.LET_S_HAVE_A_LITTLE_CHAT"), 60.8f);

        AddWaitForEscapePhase();

        // Reached only after the escape phase above ends, that is, when the pause key is pressed.
        ImplementedAction(()=>flow.LoadNextLevelWithTunnelsWithoutScramble());
    }

    /// <summary>
    /// Adds one escape round. An instant phase turns off the menu and the prompt is shown. A static
    /// punch plays when the pause key ends the wait. The text is then cleared and the reply is
    /// shown, followed by a wait sized to the reply.
    /// </summary>
    void AddTryDisconnectPhase(string prompt, float promptDelay, string reply, float replyDelay){
        NewPhase().OnStart(()=>{Pause.Instance.MenuAllowed = false;}).EndInstantly();
        DisplayText(prompt,promptDelay);
        AddWaitForEscapePhase().OnEnd(()=>{MonoBehaviourSingleton<CameraEffectsManager>.Instance["StaticPunch"].Play();});
        NewPhase().OnStart(()=>{
            TextManager.THIS.Clear();
            TextManager.SetSHGUISubtitle(string.Empty,true);
            }).EndInstantly();
        DisplayText( reply, replyDelay );
        // The wait is replyDelay times the number of '|'-separated parts plus one. For example,
        // "A|B" with a delay of 2 gives 2 parts, so the wait is 2 × 3 = 6 s. A reply with no '|'
        // still waits 2 × replyDelay.
        WaitRealtime( replyDelay * (reply.Split(new char[] {'|'}).Length + 1)   );
    }

    /// <summary>
    /// Returns the phase so that callers can chain more handlers onto it, as AddTryDisconnectPhase
    /// does with OnEnd.
    /// </summary>
    LevelPhase AddWaitForEscapePhase()
    {
        return NewPhase().OnStart(()=>{
            // Both fields are reset on start because every escape phase reuses them.
            subtitleShownForCurrentRequest = false;
            subtitleShownDelay = 2f;
            TextManager.SetSHGUISubtitle(string.Empty,true);
            }).OnUpdate(()=>
        {
            // Unscaled time keeps the 2 s countdown running even when the time scale is changed.
            subtitleShownDelay -= Time.unscaledDeltaTime;
            if(! subtitleShownForCurrentRequest && subtitleShownDelay < 0f)
            {
                subtitleShownForCurrentRequest = true;
                TextManager.SetSHGUISubtitle(LocalizationAccessHelperExtensions.T("ESC_TO_DISCONNECT_INPUT"),true);
            }
        }).EndCondition(()=>
        {
            // The phase ends only on the pause key. There is no timeout.
            return Pause.PauseKeyPressed();
        });

    }

    /// <summary>
    /// Builds a one-view SHGUI timeline. The first phase scrolls the voices app to position 6,
    /// shows text2 there, and ends when that position finishes. The second phase kills the
    /// timeline. The whole timeline then runs through flow.PlainTextIntro as a single step.
    /// </summary>
    void AddCustomChatIntro(string text1, string text2){
        SHGUIanimationtimeline timeline = new SHGUIanimationtimeline();
        APPvoices voices = new APPvoices();
        timeline.AddSubView(voices);

        timeline.NewPhase().OnStart(()=>{
            voices.ScrollToPosition(6f, false);
            voices.DisplayContentAtPosition(text2,false,6,22);
        }).EndCondition(()=>{return voices.IsPositionFinished(6);});

        timeline.NewPhase().OnStart(()=>{timeline.Kill();});

        ImplementedAction(()=>flow.PlainTextIntro(timeline, true, false));
    }
}
