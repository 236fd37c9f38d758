/*
 * Drives endless waves from the BriraroAiSpawner on the same GameObject. It counts kills from
 * drops in the enemy controller count and, in Standard mode only, shows the running total. After
 * (wave + 1)² kills in the current wave it advances the wave, resets the wave's kill count, and
 * sets the spawner's on-scene cap. From wave 3 onward each advance also makes all spawn templates
 * harder. Non-standard modes start with a higher cap and suppress all of its messages.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Xml.Serialization;

using Assets.Scripts;

public class EndlessWaveManager : MonoBehaviour {

    BriraroAiSpawner spawner;
    public int CurrentWave = 1;

    public int StartingWaveOffset = 0;

    bool isNotStandardEndless = false;

    string[] flavors;

    int EnemiesLastFrame;

    int EnemiesKilledThisWave = 0;
    int TotalKilled = 0;


    bool introDisplayed = false;

	void Start () 
    {
        EndlessControl EC = GameObject.FindObjectOfType<EndlessControl>();
        if (EC != null)
        {
            if (EC.CurrentMode != EndlessControl.EndlessMode.Standard)
            {
                StartingWaveOffset += 2;
                isNotStandardEndless = true;
            }
        }
        spawner = gameObject.GetComponent<BriraroAiSpawner>();
        // The starting cap has an extra +1. With the defaults it is 1 + 0 + 1 = 2 in Standard mode
        // and 1 + 2 + 1 = 4 otherwise.
        spawner.MaxEnemiesOnScene = CurrentWave + StartingWaveOffset + 1;
        flavors = LocalizationAccessHelperExtensions.ListT("EndlessWaveManager.flavors.01.NEXT_WAVE__MORE_WILL_COME__IT").ToArray();
	}
    public void Update()
    {
        int currentEnemyCount = BriraroAiManager.CURRENT.controllers.Count;
        if (currentEnemyCount < EnemiesLastFrame)
        {
            int enemiesKilled = EnemiesLastFrame - currentEnemyCount;
            EnemiesKilledThisWave += EnemiesLastFrame - currentEnemyCount;
            string text = "EndlessWaveManager.02.".T();
            for (int i = 0; i < enemiesKilled; i++)
            {
                TotalKilled++;
                text = string.Empty + TotalKilled;
                if (!isNotStandardEndless)
                {
                    TextManager.DisplayQuick(text.Split('|'));
                }
            }

            // Wave 1 needs 4 kills and wave 2 needs 9. The count resets to 0, so extra kills are
            // lost: 3 kills followed by a double kill reaches 5, advances the wave and drops the
            // fifth kill.
            float killsToNextWave = (CurrentWave + 1) * (CurrentWave + 1);

            if (EnemiesKilledThisWave >= killsToNextWave)
            {
                EnemiesKilledThisWave = 0;

                if (CurrentWave != 0 && !isNotStandardEndless)
                {
                    text = TotalKilled + "|" + flavors[UnityEngine.Random.Range(0, flavors.Length)];
                    TextManager.DisplayQuick(text.Split('|'));
                }

                CurrentWave++;
                if (CurrentWave >= 3)
                {
                    spawner.MakeAllTemplatesHarder();
                }

                // After an advance the cap has no +1; for example, wave 2 in Standard mode gives
                // 2.
                spawner.MaxEnemiesOnScene = CurrentWave + StartingWaveOffset;
            }
        }
        EnemiesLastFrame = BriraroAiManager.CURRENT.controllers.Count;
    }
}
