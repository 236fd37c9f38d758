/*
 * Fades the bar level in with an opening line. After a one-second wait and EnemyCountBelow(2) it
 * spawns EnemiesToSpawn and ends with KillemAllEnding.
 */
using UnityEngine;
using Utilities.CameraEffects;

public class BeltatixDesperadosBar_PFlowControl : LevelTimeline
{
    public GameObject EnemiesToSpawn;
    
    private void Start()
    {
        this.Init();

        this.WaitForLevelLoad();

        this.StandardFadeIn(1.0f);

        this.DisplayText("BeltatixDesperadosBar.01.UNFINISHED_BUSINESS".T(), 0.4f);

        this.Wait(1.0f);

        this.EnemyCountBelow(2);
        
        this.SpawnEnemy(EnemiesToSpawn);

        this.DisplayText("BeltatixDesperadosBar.02.ASKING_FOR_TROUBLE".T(), 0.4f);

        this.KillemAllEnding();
    }
}
