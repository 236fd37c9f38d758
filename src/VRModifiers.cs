/*
 * Holds the global modifier flags that challenges switch on. On each challenge start,
 * ChallengeManager resets every public bool field here by reflection and then sets the ones named
 * in the challenge's mods. A new bool field is therefore reset with the others and can be named as
 * a mod. The singleton reuses an instance found in the scene, or else creates a persistent one.
 */
using UI = UnityEngine.UI;
using UnityEngine;

public class VRModifiers : MonoBehaviour
{
    private static VRModifiers _instance;
    public static VRModifiers Instance
    {
        get
        {
            // Stores the instance found in the scene, and creates a new object only when none
            // exists.
            if (_instance == null && (_instance = FindObjectOfType<VRModifiers>()) == null)
            {
                var go = new GameObject { name = "VRModifiers" };
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<VRModifiers>();
            }
            return _instance;
        }
    }

    public bool SpeedrunRT;
    public bool SpeedrunGT;
    public bool NoAmmo;
    public bool MindWaveOn;
    public bool MindWaveOff;
    public bool HeadshotOnly;
    public bool TenMinRun;
    public bool NoDeath;
    public bool Endless;
    public bool DestroyableWeapons;
    public bool OneShoot;
    public bool FasterTimescale;
    /// <summary>
    /// Being a float, it is not reset by ChallengeManager.ClearMods.
    /// </summary>
    public float TimeShiftModifier = 5f;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public bool LevelSelection()
    {
        // True when any of SpeedrunGT, SpeedrunRT or Endless is on.
        return Instance.SpeedrunGT || Instance.SpeedrunRT || Instance.Endless;
    }
}
