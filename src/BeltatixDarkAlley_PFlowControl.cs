/*
 * Fades the alley level in and shows the grab-the-gun text with a pickup tutorial. After
 * EnemyCountBelow(1) it spawns EnemiesToSpawn, then ends with KillemAllEnding.
 */
using UnityEngine;
using Utilities.CameraEffects;

public class BeltatixDarkAlley_PFlowControl : LevelTimeline
{
    public GameObject EnemiesToSpawn;
    
    private void Start()
    {
        this.Init();

        this.WaitForLevelLoad();
        this.StandardFadeIn(1.0f);

        this.DisplayText("BeltatixDarkAlley.01.S_GRAB_THE_GUN".T(), 0.4f);
        ExecuteFunction(delegate
        {
            // Pistol ammo is only topped up when the OnlyOneBullet gameplay modifier is off.
            if (!MonoBehaviourSingleton<GameplayModifiers>.Instance.OnlyOneBullet)
            {
                flow.IncreaseAmmoCountInAllPistols();
            }

            flow.RequestTutorialMessageLongDelay("PICK_WEAPON_TUTORIAL_INPUT", "gunpickup", 0);
        });
        
        this.Wait(0.7f);

        this.EnemyCountBelow(1);
        this.SpawnEnemy(EnemiesToSpawn);
        
        this.DisplayText("BeltatixDarkAlley.02.IT_WAS_A_SETUP".T(), 0.4f);

        this.Wait(0.1f);
        this.KillemAllEnding();
    }
}
