/*
 * Counts the frames in which the enemy controller count dropped and shows that running number. A
 * frame where two enemies disappear adds only one.
 */
using UnityEngine;
using Assets.Scripts;

public class EnemyCountUpper : MonoBehaviour
{
    int EnemiesLastFrame;
    int count =0;
    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {
        int currentEnemyCount = BriraroAiManager.CURRENT.controllers.Count;
        if (currentEnemyCount < EnemiesLastFrame)
        {
            count++;

            string text = count + "";
            TextManager.DisplayQuick(text, 0.4f);
        }
        EnemiesLastFrame = currentEnemyCount;
    }
}
