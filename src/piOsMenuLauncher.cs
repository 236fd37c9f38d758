using UnityEngine;

/// <summary>
/// The start of the first scene: with no save yet, or after a soft reset (which also forgets the
/// story), it runs the first-launch console script; otherwise, or when coming back from a settings
/// restart, it opens the piOS menu.
/// </summary>
public class piOsMenuLauncher : MonoBehaviour
{
    public static bool ForceFirstLaunch;

    private void Start()
    {
        bool firstLaunch = ForceFirstLaunch || SaveManager.Instance.SaveData.Count == 0;
        if (ForceFirstLaunch)
        {
            ForceFirstLaunch = false;
            SaveManager.Instance.ResetStory();
        }

        if (!Settings.GoToSettings && firstLaunch)
            gameObject.AddComponent<FirstLaunch>();
        else
            gameObject.AddComponent<piOsMenu>().ForceStart();
    }
}
