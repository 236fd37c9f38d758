using NodeCanvas;
using UnityEngine;
using Utilities.CameraEffects;

/// <summary>
/// A level's flow: the object LevelSetup looks for in a scene (placing the default one when the
/// scene has none). Holds the steps and player helpers the level timelines call; Instance follows the active flow.
/// </summary>
public class LevelFlowControl : MonoBehaviour
{
    public static LevelFlowControl Instance;

    /// <summary>
    /// The level's hotswitch overlay on the terminal (TeleportPower puts it here), or null.
    /// </summary>
    [HideInInspector]
    public AppHotswitch OverlayApp;

    public bool ENDINGTRIGGER;
    public bool EndWithReplay;
    public bool ThrowWeaponOnLevelEnding;

    private bool levelEnding;

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        Instance = this;
    }

    /// <summary>
    /// The level is won: the next level is unlocked (progress saved) and loaded.
    /// </summary>
    public Status LoadNextLevel()
    {
        if (!levelEnding)
        {
            levelEnding = true;
            LevelSetup.UnlockNextLevel();
            LevelSetup.LoadNextLevel();
        }
        return Status.Success;
    }

    public Status LoadNextLevelWithTunnels()
    {
        return LoadNextLevel();
    }

    public Status LoadNextLevelWithTunnelsWithoutScramble()
    {
        return LoadNextLevel();
    }

    public void LoadNextLevelInstant()
    {
        LoadNextLevel();
    }

    /// <summary>
    /// Puts the app on top of the terminal on the first call; with wait, Running until the app has left it.
    /// </summary>
    public Status LaunchSHGUIApp(SHGUIview app, bool wait, bool hideBackground)
    {
        if (launchedApp != app)
        {
            launchedApp = app;
            SHGUI.Instance.AddViewOnTop(app);
        }
        return wait && !app.remove && SHGUI.Instance.views.Contains(app) ? Status.Running : Status.Success;
    }

    private SHGUIview launchedApp;

    /// <summary>
    /// The level's intro as a view on the terminal, launched as an app is.
    /// </summary>
    public Status PlainTextIntro(SHGUIview intro, bool wait, bool hideBackground)
    {
        return LaunchSHGUIApp(intro, wait, hideBackground);
    }

    public Status IntroTextSegway(string text)
    {
        TextManager.DisplayQuick(text, 1f);
        return Status.Success;
    }

    public Status TextSegway(string text)
    {
        return IntroTextSegway(text);
    }

    public void Activate(GameObject target)
    {
        target.SetActive(true);
    }

    public void TeleportPlayer(Transform destination)
    {
        Transform player = MonoBehaviourSingleton<PlayerControllerBase>.Instance.transform;
        player.position = destination.position;
        player.rotation = destination.rotation;
    }

    public void MakePlayerLookAt(Transform target)
    {
        Transform player = MonoBehaviourSingleton<PlayerControllerBase>.Instance.transform;
        Vector3 direction = target.position - player.position;
        direction.y = 0f;
        if (direction.sqrMagnitude > 0f)
        {
            player.rotation = Quaternion.LookRotation(direction);
        }
    }

    public void GiveWeaponToPlayer(GameObject weapon)
    {
        HandManager.THIS.GiveWeapon(weapon, weapon.GetComponent<GunPickup>());
    }

    public void SetHotswitchReady(bool ready, float delay)
    {
        if (TeleportPower.Instance != null)
        {
            TeleportPower.Instance.enabled = ready;
        }
    }

    public void ReleasePlayerLookAt()
    {
        MonoBehaviourSingleton<PlayerActionsBase>.Instance.ReleaseLookAt();
    }

    /// <summary>
    /// Pulls the player's view onto the target until ReleaseLookAt.
    /// </summary>
    public void LockPlayerLookAt(Transform target)
    {
        MonoBehaviourSingleton<PlayerActionsBase>.Instance.LockLookAt(target);
    }

    public void BlockPlayerActions(bool block)
    {
        MonoBehaviourSingleton<PlayerActionsBase>.Instance.BlockPlayerActions = block;
    }

    /// <summary>
    /// Blocked looking switches the player's look rigs off, so only scripted looks turn the view.
    /// </summary>
    public void BlockPlayerLooking(bool block)
    {
        if (CameraLook.CameraLookX != null)
        {
            CameraLook.CameraLookX.enabled = !block;
        }
        if (CameraLook.CameraLookY != null)
        {
            CameraLook.CameraLookY.enabled = !block;
        }
    }

    /// <summary>
    /// Blocked walking ignores the movement input; pushes such as MovementOffset still move the player.
    /// </summary>
    public void BlockPlayerWalking(bool block)
    {
        MonoBehaviourSingleton<PlayerControllerBase>.Instance.PlayerControlled = !block;
    }

    public void LockPlayerLookAt(Transform target, bool makePlayerLookAtLookAtFasterInitially, float time = 1f)
    {
        PlayerActions player = FindObjectOfType<PlayerActions>();
        if (makePlayerLookAtLookAtFasterInitially && player != null)
        {
            player.LockLookAtTweened(target, time);
        }
        else
        {
            LockPlayerLookAt(target);
        }
    }

    public void LockPlayerLookAt(Vector3 position, bool makePlayerLookAtLookAtFasterInitially, float time = 1f)
    {
        if (makePlayerLookAtLookAtFasterInitially)
        {
            PlayerLookater.GetInstance().LookAtMeTweened(position, time);
        }
        else
        {
            MonoBehaviourSingleton<PlayerActionsBase>.Instance.LockLookAtPosition(position);
        }
    }

    public int GetCurrentEnemyCountWithSpawners()
    {
        return BriraroAiManager.CURRENT != null ? BriraroAiManager.CURRENT.GetEnemyCountWithSpawners() : 0;
    }

    public void AudioFadeInSubmasterChannel(float time)
    {
        MonoBehaviourSingleton<AudioManager>.Instance.AudioFadeInSubmasterChannel(time);
    }

    public void AudioFadeOutSubmasterChannel(float time)
    {
        MonoBehaviourSingleton<AudioManager>.Instance.AudioFadeOutSubmasterChannel(time);
    }

    public void PlayerAttack()
    {
        PlayerActions player = FindObjectOfType<PlayerActions>();
        if (player != null)
        {
            player.ForceAttack();
        }
    }

    public void RequestTutorialMessage(string message, string knowledge, float delay)
    {
        TutorialManager.CURRENT.RequestTutorialMessage(message, knowledge, delay, 0f);
    }

    public void RequestTutorialMessageLongDelay(string message, string knowledge, float delay)
    {
        TutorialManager.CURRENT.RequestTutorialMessage(message, knowledge, delay + 10f, 0f);
    }

    public void WaitForPlayerKnowledgeSomeSeconds(string knowledge)
    {
        TutorialManager.CURRENT.SetPlayerKnowledge(knowledge, false);
    }

    public void IncreaseAmmoCountInAllPistols()
    {
        foreach (Gun gun in FindObjectsOfType<Gun>())
        {
            gun.ammoCount = gun.ammoMax;
        }
    }

    public void SetMaxTimescale(float value)
    {
        MonoBehaviourSingleton<TimeControl>.Instance.maxTimescale = value;
    }

    public void SetMinTimescale(float value)
    {
        MonoBehaviourSingleton<TimeControl>.Instance.minTimescale = value;
    }

    public void SetWinOnDeath()
    {
        MonoBehaviourSingleton<PlayerActionsBase>.Instance.WinOnDeath = true;
    }

    public void BlockPlayerAttack()
    {
        BlockPlayerActions(true);
    }

    public void DisplayOverlayTextIgnorePlayersDeath(string text, float duration)
    {
        TextManager.DisplayQuick(text, duration);
    }

    public void DestroyAllPickups()
    {
        foreach (GunPickup pickup in FindObjectsOfType<GunPickup>())
        {
            Destroy(pickup.gameObject);
        }
    }

    public void GiveSimpleMeleeWeaponToPlayer(GunPickup weapon)
    {
        HandManager.THIS.GiveWeapon(weapon.gameObject, weapon);
    }

    /// <summary>
    /// The player takes the throwable as if picking it up.
    /// </summary>
    public void GiveThrowableItemToPlayer(GunPickup throwable)
    {
        throwable.Pickup();
    }

    /// <summary>
    /// From now on the player can't walk closer to the point (PlayerController.LockMovementTowardPoint), until released.
    /// </summary>
    public void LockPlayerMovementTowardPoint(Transform point)
    {
        ((PlayerController)PlayerControllerBase.Instance).LockMovementTowardPoint = point.position;
    }

    public void ReleasePlayerMovementTowardsPoint()
    {
        ((PlayerController)PlayerControllerBase.Instance).LockMovementTowardPoint = Vector3.zero;
    }

    public AudioSource PlayDisconnectingSound(int variant)
    {
        return MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["Disconnecting" + variant], null, 1f,
            MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX);
    }

    /// <summary>
    /// The enemies left vanish at once.
    /// </summary>
    public Status EnemiesDisappearEffect()
    {
        if (BriraroAiManager.CURRENT != null)
        {
            foreach (BriraroAiController enemy in BriraroAiManager.CURRENT.controllers.ToArray())
            {
                if (enemy != null)
                {
                    Destroy(enemy.gameObject);
                }
            }
        }
        return Status.Success;
    }

    public Status ClickToContinue()
    {
        return Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Return) ? Status.Success : Status.Running;
    }

    /// <summary>
    /// The level's win chant: the given number of "SUPER HOT" words, one per click (a click replaces the word shown).
    /// </summary>
    public Status SuperHotSuperHotEndingClickThrough(int words)
    {
        if (chantWords < words)
        {
            if (chantWords == 0 || ClickToContinue() == Status.Success)
            {
                if (TextManager.THIS != null)
                {
                    TextManager.THIS.ClearOnlyMainText();
                }
                TextManager.DisplayQuick(chantPhrases[chantWords % chantPhrases.Length], chantWordTime);
                chantWords++;
            }
            return Status.Running;
        }
        return Status.Success;
    }

    public Status SuperHotSuperHotEnding()
    {
        return SuperHotSuperHotEndingClickThrough(2);
    }

    /// <summary>
    /// Plays the win chant by itself (after the replay screen): "SUPER", then "HOT", a second each.
    /// </summary>
    public void StartSuperHotSuperHotAnimation()
    {
        TextManager.DisplayQuick("SUPER|HOT", 1f);
    }

    private int chantWords;

    private string[] chantPhrases = { "SUPER", "HOT" };

    private float chantWordTime = 1f;

    /// <summary>
    /// The win chant shows the text's '|'-separated phrases in turn instead of "SUPER" and "HOT", each for the given
    /// real time.
    /// </summary>
    public void SetSuperHotOverridePhrases(string phrases, float wordTime)
    {
        string[] split = phrases.Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (split.Length > 0)
        {
            chantPhrases = split;
        }
        chantWordTime = wordTime;
    }

    public void TurnCrosshairOff()
    {
        if (Crosshair2D.Instance != null)
        {
            Crosshair2D.Instance.TurnOffRenderers();
        }
    }

    public void ReplaceStandardCamera(Camera camera)
    {
        CameraManager.Instance.ReplaceStandardCamera(camera);
    }

    public void ReturnToStandardCamera()
    {
        CameraManager.Instance.ReturnToStandardCamera();
    }

    public void ExternalCameraFadeIn(float time)
    {
        CameraEffectsInterpolator fade = CameraEffectsManager.Instance["FadeToBlack"];
        fade.TimeScale = time > 0f ? 1f / time : float.MaxValue;
        fade.Play(PlayMode.Reversed);
    }

    public void SetMaximumVerticalAngleOfPlayersHead(float angle)
    {
        if (CameraLook.CameraLookY != null)
        {
            CameraLook.CameraLookY.maximumY = angle;
            CameraLook.CameraLookY.minimumY = -angle;
        }
    }

    public AudioSource PlayAudioClip(AudioClip clip, Vector3? position, UnityEngine.Audio.AudioMixerGroup mixer)
    {
        return MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(clip, position, 1f, mixer);
    }

    /// <summary>
    /// The named sound fades out over the time and is removed.
    /// </summary>
    public void FadeOutAudioAndLeave(string soundName, float time)
    {
        MonoBehaviourSingleton<AudioManager>.Instance.FindObjectAndFade(soundName, time);
    }
}
