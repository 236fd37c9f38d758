using UnityEngine;

/// <summary>
/// The VR endless arena's flow: counts the enemies killed in it (each drop in the level's live enemy count).
/// </summary>
public class EndlessVRFlowControl : MonoBehaviour
{
    public int totalKilled;

    private int enemiesLastFrame;

    private void Update()
    {
        if (BriraroAiManager.CURRENT == null)
        {
            return;
        }
        int enemies = BriraroAiManager.CURRENT.controllers.Count;
        if (enemies < enemiesLastFrame)
        {
            totalKilled += enemiesLastFrame - enemies;
        }
        enemiesLastFrame = enemies;
    }
}
