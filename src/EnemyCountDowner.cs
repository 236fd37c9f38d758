/*
 * Each time the enemy controller count drops between frames, shows the value of
 * GetEnemyCountWithSpawners as a short message.
 */
using UnityEngine;
using Assets.Scripts;

public class EnemyCountDowner : MonoBehaviour
{
    int EnemiesLastFrame;
	// Use this for initialization
	void Start () {
	
	}

    void Update()
    {
        int currentEnemyCount = BriraroAiManager.CURRENT.controllers.Count;
        if (currentEnemyCount < EnemiesLastFrame)
        {
            string text = BriraroAiManager.CURRENT.GetEnemyCountWithSpawners()+"";
            TextManager.DisplayQuick(text, 0.4f);
        }
        EnemiesLastFrame = currentEnemyCount;
    }
}
