/*
 * Starts the main menu's fade-out, turns menu navigation off, then loads the scene named by
 * levelFilename 0.25 seconds later through Invoke.
 */
using UnityEngine;

public class LevelButtonHandler : MonoBehaviour
{
    public string levelFilename = string.Empty;

    void Start()
    {
    }

    void Update()
    {
    }

    public void OnLevelButtonClicked(bool force = false)
    {
        // Clicks count only when this button sits under the active menu screen, unless force is
        // set, and only while navigation is on.
        if (MainMenu.Instance.ActiveScreen == GetComponentInParent<MenuScreen>() || force)
        {
            if (MainMenu.Instance.NavigationActive)
            {
                LoadAssignedLevel();
            }
        }
    }

    public void LoadAssignedLevel()
    {
        TutorialManager.CURRENT.SetPlayerKnowledge("ziom", true);

        MainMenu.Instance.Fadeout();
        // With navigation off, any further click fails the NavigationActive check, so the level
        // loads only once.
        MainMenu.Instance.NavigationActive = false;
        Invoke("LoadLevel", 0.25f);
    }

    void LoadLevel()
    {
        Application.LoadLevel(levelFilename);
    }
}
