/*
 * Runs a dog tutorial in stages. It teleports the player to the dog, shows a chat intro and blocks
 * player actions. It reacts to movement and waits for the text to clear before allowing actions
 * again. Walk and good prompts follow a StayAWhileAndListen step, then a click-through ending. A
 * looping disconnect sound is started with a fade-in, a last line is shown, and the loop is faded
 * out and destroyed before the next level loads. The two private audio fields carry the loop and
 * its fader between the lambdas that start and stop it.
 */
using Assets.Scripts.Utilities;
using UnityEngine;
using Utilities.CameraEffects;


/// Variant Dog1: Dog interaction tutorial.
public class TheyAreYourTools_C_2FlowControlVariantDog1 : LevelTimeline {


    public GameObject StandStillThrowables;
    public GameObject DogLookAt;
    public GameObject TeleportToDog;
    public GameObject TeleportPower;
    /// <summary>
    /// This is set inside the start lambda and read by the later fade-out lambda, so that lambda
    /// must run after the start lambda.
    /// </summary>
    private AudioSource disconnectLoop;
    /// <summary>
    /// This points at the AudioFadeIn added to the loop's GameObject, and is used only to set the
    /// volume and fade time.
    /// </summary>
    private AudioFadeIn fadeofdisconnectLoop;

    void Start() {

        Init();

        WaitForLevelLoad();

        // TeleportPower starts deactivated, and this file never activates it.
        Deactivate(TeleportPower);

        TeleportPlayer(TeleportToDog);

        MakePlayerLookAt(DogLookAt);

        // The boolean and numeric arguments are passed as they stand; the 32 differs from Dog2's
        // 22.
        ChatIntro(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog1.01.THE_TUTORIAL"), false, 32, false, true, false);

        ExecuteFunction(() =>flow.AudioFadeInSubmasterChannel(0.5f));
        // Player actions stay blocked from here until BlockPlayerActions(false) below.
        BlockPlayerActions();

        // The 6f argument also appears on ReactToPlayerNotMovement below.
        ReactToPlayerMovement(6f);

        // The unblock waits for the intro text to clear plus a 1.5f realtime pause.
        WaitUntilNoTextOnScreen();

        WaitRealtime(1.5f);

        BlockPlayerActions(false);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog1.02.WALK"), 1f);

        ReactToPlayerNotMovement(6f);

        WaitUntilNoTextOnScreen();

        WaitRealtime(0.5f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog1.03.GOOD"), 0.4f);

        // The StaticPunch interpolator plays right after the "good" text.
        Interpolator("StaticPunch");

        WaitRealtime(0.5f);

        WaitUntilNoTextOnScreen();

        // The 8f and true arguments are passed as they stand.
        StayAWhileAndListen(8f, true);

        WaitRealtime(1.0f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog1.04.GOOD_DOG"), 1.5f);
        
        WaitRealtime(2f);

        // The argument 3 goes to the click-through ending before the disconnect loop starts.
        ImplementedAction(() => flow.SuperHotSuperHotEndingClickThrough(3));

        ExecuteFunction(() => {
            // The returned AudioSource is stored so the later lambda can reach its GameObject.
            disconnectLoop = MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["DisconnectLooping"], null, 0f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, true, true, false, true);
            // AddComponent is followed by GetComponent on the same object, which returns the fader
            // just added; its desired volume is set to 0.5f over 5f.
            disconnectLoop.gameObject.AddComponent<AudioFadeIn>();
            fadeofdisconnectLoop = disconnectLoop.gameObject.GetComponent<AudioFadeIn>();
            fadeofdisconnectLoop.desiredVolume =0.5f;
            fadeofdisconnectLoop.fadeinTime =5f;
        });

        WaitRealtime(3.5f);

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog1.05.YOU_ARE_NOT_IN_DDDDD_CONTROL"), 0.4f);

        WaitUntilNoTextOnScreen();

        ExecuteFunction(()=> {
            // Adds a fader with a 1f fadeout; the loop is found through the field that the start
            // lambda filled.
            disconnectLoop.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 1f;
        });

        WaitRealtime(0.5f);

        // Queued in order: LoadNextLevel, then EndWithReplay set to false, then
        // SuperHotSuperHotEnding.
        ImplementedAction(() => flow.LoadNextLevel());
        ExecuteFunction(() => flow.EndWithReplay = false);
        ImplementedAction(() => flow.SuperHotSuperHotEnding());
    }
}
