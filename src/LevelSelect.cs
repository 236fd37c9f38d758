/*
 * Turns a child throwable object into a level selector: when that object is destroyed, the level
 * named LevelName is loaded through LevelSetupVR, and an active challenge is told first. A static
 * flag shared by all instances lets only the first selector destroyed after Initialize load
 * anything. SwitchMaterial recolours the selector through its MaterialSwitcher.
 */
using UnityEngine;

public class LevelSelect : MonoBehaviour
{
    public string LevelName;
    public bool triggersChallenges = true;

    public static bool LevelLoaded;

    bool loadOnce;

    /// <summary>
    /// Must run before the throwable is destroyed, and needs a ThrowableItem among the children.
    /// </summary>
    public void Initialize()
    {
        ThrowableItem throwable = this.GetComponentInChildren<ThrowableItem>();
        throwable.LevelName = LevelName;
        throwable.triggersChallenges = triggersChallenges;
        throwable.OnDestroy += OnPyramideDestroy;

        LevelLoaded = false;
    }

    void OnPyramideDestroy()
    {
        if (loadOnce)
        {
            return;
        }
        loadOnce = true;

        if (!LevelLoaded && LevelSetupVR.Instance != null)
        {
            if (ChallengeManager.InChallenge)
            {
                ChallengeManager.Instance.GetCurrent().OnLevelLoadFromSelection(LevelName);
            }
            LevelSetupVR.Instance.LoadLevelInternal(LevelName);
        }
        LevelLoaded = true;
    }

    public void SwitchMaterial(bool red)
    {
        MaterialSwitcher materialSwitcher = GetComponentInChildren<MaterialSwitcher>();
        if (materialSwitcher != null)
        {
            materialSwitcher.MaterialSwitch(red);
        }
    }
}
