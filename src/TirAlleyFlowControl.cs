/*
 * Runs a short ambush that ends in a disconnect. The level starts with a brief time shift and a
 * fade-in. Music fades out and two enemy waves spawn one after the other. Once they are cleared,
 * restarts are blocked, gun pickups are hidden and glowing materials are swapped for Concrete. A
 * looping disconnect sound is then faded in and out around a disconnect prompt and a fade to
 * black, and the next level loads.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Utilities.CameraEffects;

public class TirAlleyFlowControl : LevelTimeline
{
    public GameObject EnemiesToSpawn;

    public GameObject EnemiesToSpawn2;

    public GameObject BlockRestart;

    public Material Concrete;

 public GameObject navMeshObstacle;

    /// <summary>
    /// Created by an early queued function and used by the later ones, so that step has to run
    /// before any of them.
    /// </summary>
    private AudioSource disconnectLoop;
    private AudioFadeIn fadeofdisconnectLoop;

    void Start()
    {
        Init();

        Timeshift(0.1f, 1f);
        WaitRealtime(0.1f);

        StandardFadeIn(1);

        DisplayText(LocalizationAccessHelperExtensions.T("TirAlleyFlowControl.01.WRONG_TURN"));

        Wait(2.2f);

        ExecuteFunction(()=>{
            flow.FadeOutAudioAndLeave("AnimatedTrack",0.4f);

        });

        Wait(0.5f);
        Activate(navMeshObstacle);
        SpawnEnemy(EnemiesToSpawn);
        Wait(0.1f);
        // The second wave spawns only once the enemy count drops below 1, which means every enemy
        // of the first wave is dead.
        EnemyCountBelow(1);
        SpawnEnemy(EnemiesToSpawn2);

        KillemAllEnding(true);
        ExecuteFunction(()=>{
            flow.Activate(BlockRestart);
            });
        Interpolator("StaticPunch");

        ExecuteFunction(()=>
            {
                foreach (var item in FindObjectsOfType<GunPickup>()) {item.gameObject.SetActive(false);}
            }
        );
        ExecuteFunction(()=>
            {
                foreach (var item in FindObjectsOfType<Renderer>()){
                    // Unity's Renderer.materials returns a copy of the array. The replaced array
                    // is therefore assigned back, otherwise the swap would not take effect. Every
                    // slot of a matching renderer becomes Concrete, not just the matching one.
                    if(item.materials.Any(m => m.name.StartsWith("numat white emission power 2 nofog"))){
                        var arr = item.materials;
                        for(int i=0;i<arr.Length;i++){arr[i] = Concrete;}
                        item.materials = arr;
                    }
                }
            }
        );

        ExecuteFunction(()=>
            {
                flow.AudioFadeOutSubmasterChannel(0.5f);

                // The loop starts at volume 0, and the AudioFadeIn added below raises it to 0.5
                // over 5 s.
                disconnectLoop = MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(
                    AudioManager.AudioClips["DisconnectLooping"], 
                    null, 
                    0f, 
                    MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX,
                    128,
                    looppingFlag:true,
                    autodestroy:false);

                disconnectLoop.gameObject.AddComponent<AudioFadeIn>();
                fadeofdisconnectLoop = disconnectLoop.gameObject.GetComponent<AudioFadeIn>();
                fadeofdisconnectLoop.desiredVolume = 0.5f;
                fadeofdisconnectLoop.fadeinTime = 5f;
            }
        );
        WaitRealtime(7f);

        Interpolator("StaticPunch");

        ExecuteFunction(()=>{flow.PlayAudioClip(AudioManager.AudioClips["Sounds/Source/R_Glitch_0"],null,MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX);});
        WaitRealtime(0.2f);
        // A fade-out is added before the prompt and a fade-in with a 0.5 s time after it, which
        // dips the loop around the prompt.
        ExecuteFunction(()=>{disconnectLoop.gameObject.AddComponent<AudioFadeOut>().fadeoutTime = 1f;});
        DisconnectPrompter(LocalizationAccessHelperExtensions.T("TirAlleyFlowControl.01.UNAUTHORIZED_ACCESS"));
        ExecuteFunction(()=>{flow.PlayAudioClip(AudioManager.AudioClips["Sounds/Source/R_Glitch_0"],null,MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX);});
        Interpolator("StaticPunch");
        ExecuteFunction(()=>{
            disconnectLoop.gameObject.AddComponent<AudioFadeIn>().fadeinTime = 0.5f;});


        WaitRealtime(1.5f);

        WaitRealtime(2f);

        ExecuteFunction(()=>{
            // This fade also destroys the loop's object once it finishes.
            disconnectLoop.gameObject.AddComponent<AudioFadeOutAndDestroy>().fadeoutTime = 3f;
            flow.PlayDisconnectingSound(1);
            });

        Interpolator("DisconnectStaticFadeToBlack");

        WaitRealtime(8.5f);

        ExecuteFunction(()=>{
            // Stopped after the 8.5 s wait, once the fade to black has played.
            MonoBehaviourSingleton<CameraEffectsManager>.Instance["DisconnectStaticFadeToBlack"].Stop();
        });

        Interpolator("StaticPunch");
        WaitRealtime(0.2f);
        Interpolator("StaticPunch");
        WaitRealtime(0.2f);

        // A temporary SHGUI view with the cursor hidden, run just before the level load.
        var ta = new SHGUItempview(0.1f);
        ta.allowCursorDraw = false;
        RunSHApp(ta, true, true);

        ImplementedAction(()=>flow.LoadNextLevelWithTunnelsWithoutScramble());

    }
}
