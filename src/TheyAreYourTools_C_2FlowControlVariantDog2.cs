/*
 * Stages a dance-then-die dog lesson. It spawns DanceDogEnemies, sets win on death, and waits
 * until every enemy has spawned before disabling all controllers except Melvelin's. The player's
 * attack is blocked, and a death in the first 3f restarts the level. After RestartBlocker turns
 * on, the first real death re-enables the enemies in digit order and the second ends the lesson.
 * The ending clears the subtitle, shows overlay text, removes gun pickups, swaps power materials
 * to Concrete, fades audio, drives the disconnect effect and loads the next level.
 */
using System.Collections.Generic;
using Assets.Scripts.Utilities;
using System.Linq;
using UnityEngine;
using Utilities.CameraEffects;


/// Variant Dog2: Dog interaction tutorial. The Dance
public class TheyAreYourTools_C_2FlowControlVariantDog2 : LevelTimeline {


    /// <summary>
    /// Spawned before the teleport; the enemy names must start with a digit unless the name is
    /// Melvelin.
    /// </summary>
    public GameObject DanceDogEnemies;
    public GameObject DogLookAtEnemies;
    public GameObject TeleportToDog;
    public GameObject RestartBlocker;
    public GameObject TeleportPower;
    /// <summary>
    /// This material replaces every slot of any renderer carrying a "numat white emission power"
    /// material.
    /// </summary>
    public Material Concrete;

    void Start() {

        Init();

        WaitForLevelLoad();

        Deactivate(TeleportPower);
        
        // SetWinOnDeath is applied before anything spawns.
        ExecuteFunction(() => flow.SetWinOnDeath());


        SpawnEnemy(DanceDogEnemies);

        TeleportPlayer(TeleportToDog);

        MakePlayerLookAt(DogLookAtEnemies);

        // This phase ends only when BriraroAiManager.CURRENT reports that all enemies have
        // spawned, so the disable below finds every controller.
        NewPhase().EndCondition(() => BriraroAiManager.CURRENT.AreAllSpawned());
        ExecuteFunction(() => DisableAllEnemyControllersButNotMelvelin());
        ChatIntro(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog2.01.ANOTHER_LESSON"), false, 22, false, false, false);

        ExecuteFunction(() => flow.AudioFadeInSubmasterChannel(0.5f));

        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog2.02.DANCE_DOG"), 0.4f);

        ExecuteFunction(() => {
            // ForceDeathInterpolator is set to 0 and attacks are blocked, inside a single deferred
            // step.
            MonoBehaviourSingleton<PlayerActionsBase>.Instance.ForceDeathInterpolator = 0;
            flow.BlockPlayerAttack();
        });

        // Within this 3f window a player death restarts the level instead of moving on.
        WaitXSecondsOrPerformActionOnPlayerDeath(3f, () => LevelSetup.RestartLevel());

        // Activated right after that window, before the "die" prompt.
        Activate(RestartBlocker);
        DisplayText(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog2.03.DIE_DOG"), 0.4f);

        // This first wait uses a duration of 1.0f.
        WaitUntilPlayerReallyDies().SetDuration(1.0f);

        // Controllers come back here, between the two death waits.
        ExecuteFunction(() => EnableAllEnemyControllers());

        WaitUntilPlayerReallyDies();

        ExecuteFunction(() => TextManager.SetSubtitle(string.Empty, true, true));

        WaitRealtime(1.0f);

        // The overlay call holds its text even though the player has died.
        ExecuteFunction(() => flow.DisplayOverlayTextIgnorePlayersDeath(LocalizationAccessHelperExtensions.T("TheyAreYourTools_C_2FlowControlVariantDog2.04.GOOD_DOG"), 1.0f));

        WaitRealtime(2.0f);

        ImplementedAction(() => flow.EnemiesDisappearEffect());
        // EndWithReplay is set to false after the disappear effect and before the disconnect
        // sequence.
        ExecuteFunction(() => flow.EndWithReplay = false);
        
        

        Interpolator("StaticPunch");

        // This call is not wrapped in ExecuteFunction, so the sound plays when Start runs, not at
        // this point in the sequence.
        MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["Sounds/Source/R_Glitch_0"], null, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX, 128, true, false, false, true);

        ExecuteFunction(() => {
            // Every GunPickup in the scene is deactivated, not destroyed.
            foreach (var pickup in FindObjectsOfType<GunPickup>()) {
                pickup.gameObject.SetActive(false);
            }
        });
        ExecuteFunction(() => {
            foreach (var rend in FindObjectsOfType<Renderer>()) {
                // One matching material is enough; for example, a renderer with three materials
                // and one match ends up with all three as Concrete.
                if (rend.materials.Any(m => m.name.StartsWith("numat white emission power"))) {
                    // The array is replaced slot by slot and then assigned back, since
                    // Renderer.materials changes take effect only on assignment.
                    var mats = rend.materials;
                    for (int i = 0; i < mats.Length; i++) {
                        mats[i] = Concrete;
                    }
                    rend.materials = mats;
                }
            }
        });
        ExecuteFunction(() => {
            flow.AudioFadeOutSubmasterChannel(0.5f);
            // The disconnect sound gets a 1.5f fade-out while the submaster channel fades over
            // 0.5f.
            flow.PlayDisconnectingSound(2).gameObject.AddComponent<AudioFadeOut>().fadeoutTime = 1.5f;
            });

        // The effect's TimeScale is set to 6.5f and it is then stopped, as two separate steps.
        ExecuteFunction(() => MonoBehaviourSingleton<Utilities.CameraEffects.CameraEffectsManager>.Instance["DisconnectStaticFadeToBlack"].TimeScale = 6.5f);

        ExecuteFunction(() => MonoBehaviourSingleton<Utilities.CameraEffects.CameraEffectsManager>.Instance["DisconnectStaticFadeToBlack"].Stop());

        Interpolator("StaticPunch");

        WaitUntilNoTextOnScreen();

        WaitRealtime(0.7f);

        // Reset comes after the text clears and a 0.7f pause, just before LoadNextLevel.
        ExecuteFunction(() => MonoBehaviourSingleton<CameraEffectsManager>.Instance["DisconnectStaticFadeToBlack"].Reset());

        ImplementedAction(() => flow.LoadNextLevel());

        // A third StaticPunch is queued after the level load step.
        Interpolator("StaticPunch");
    }

    /// <summary>
    /// Turns off every controller except the one named "Melvelin".
    /// </summary>
    void DisableAllEnemyControllersButNotMelvelin()
    {
        // Every controller except one named "Melvelin" is disabled.
        foreach (var controller in FindObjectsOfType<BriraroAiController>()) {
            if (controller.name != "Melvelin") {

                controller.enabled = false;
                // The first character of the name must be a digit, or int.Parse throws
                // FormatException; for example, "4Guard" gives 4.
                float nameIndex = int.Parse(controller.name[0].ToString());
                MonoBehaviourSingleton<Assets.Scripts.Utilities.DelayedInvokeMarshal>.Instance.Enqueue(() => {}, nameIndex);
            }
        }

    }

    /// <summary>
    /// Turns each controller except Melvelin's off at once, then queues it to turn back on through
    /// DelayedInvokeMarshal, with its name's first digit as Enqueue's second argument.
    /// </summary>
    void EnableAllEnemyControllers()
    {

        var enemies = FindObjectsOfType<BriraroAiController>();
        List<BriraroAiController> enemiesSorted = enemies.ToList();

        // "Melvelin" is removed up front, so the name check inside the loop always passes.
        enemiesSorted.RemoveAll(e => e.name == "Melvelin");
        for (int i = 0; i< enemiesSorted.Count; i ++) {
            var controller = enemiesSorted[i];
            if (controller.name != "Melvelin") {

                // Disabling first means each controller stays off until its queued action runs.
                controller.enabled = false;
                // For example, "2Dancer" yields 2, which is passed as a float.
                float nameIndex = int.Parse(controller.name[0].ToString());
                // controller is declared inside the loop, so each queued lambda keeps its own controller.
                MonoBehaviourSingleton<Assets.Scripts.Utilities.DelayedInvokeMarshal>.Instance.Enqueue(() => controller.enabled = true, nameIndex);
            }
        };

    }
    


}
