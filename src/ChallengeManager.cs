/*
 * Keeps the fixed list of challenges, tracks which one is running and drives it. The manager
 * switches VRModifiers flags to match that challenge. StartNewChallenge stores the challenge and
 * sets the static InChallenge flag. It then calls SetModifires, which uses reflection to set every
 * bool field on VRModifiers to false and then sets to true the fields named in the challenge's
 * Mods, and only after that calls ChallengeStart. While a current challenge is held, Update
 * forwards every frame to it. NullCurrent drops it, and FinishChallenge only clears InChallenge.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class ChallengeManager : MonoBehaviour
{
    private static ChallengeManager _instance;
    public static ChallengeManager Instance
    {
        get
        {
            // When there is no stored instance and none in the scene, the getter builds a
            // persistent object and fills it.
            if (_instance == null && FindObjectOfType<ChallengeManager>() == null)
            {
                var go = new GameObject {name = "ChallengeManager"};
                // Keeps the manager, and with it the current challenge, alive across scene loads.
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<ChallengeManager>();
                // Init must run before GetChallengeByName or AllChalengesComplete, which index
                // Challenges directly.
                _instance.Init();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Static, so it can be read without going through Instance; it is set by StartNewChallenge and
    /// cleared by FinishChallenge.
    /// </summary>
    public static bool InChallenge;

    private Challenge currentChallenge;
    private Challenge[] Challenges;

    public Dictionary<MonitorEnum, string> GenericWinText = new Dictionary<MonitorEnum, string>
        {
            {MonitorEnum.FrontLeft, "CHALLENGE;COMPLETED"},
            {MonitorEnum.FrontMiddle, "CHALLENGE;COMPLETED"},
            {MonitorEnum.FrontRight, "CHALLENGE;COMPLETED"},
            {MonitorEnum.NearWindow, "CHALLENGE;COMPLETED"}
        };
    
    public Dictionary<MonitorEnum, string> GenericLooseText = new Dictionary<MonitorEnum, string>
        {
            {MonitorEnum.FrontLeft, "CHALLENGE;FAILED"},
            {MonitorEnum.FrontMiddle, "CHALLENGE;FAILED"},
            {MonitorEnum.FrontRight, "CHALLENGE;FAILED"},
            {MonitorEnum.NearWindow, "CHALLENGE;FAILED"}
        };

    private void Init()
    {
        // Every mod string must match the name of a public bool field on VRModifiers exactly,
        // because SetModifires looks each one up with First. The Endless and Speedrun constructors
        // read LevelSetupVR.Instance, so that must be available when this runs.
        Challenges = new[]
        {
            new Challenge("No Guns Allowed", "Beat the;game|without;shooting", "NoGunsAllowed",
                new[]{"NoAmmo", "MindWaveOn"}, GenericWinText, GenericLooseText, new[] {"SniperChallenge"}),
            
            new Challenge("Headshot Challenge", "Only|headshots|kill", "SniperChallenge",
                new[]{"HeadshotOnly", "MindWaveOff"},
                GenericWinText, GenericLooseText),
            
            new TenMinChallenge("10 Min Challange", "Beat the;game|within;10 minutes|or die;trying", "10MinChallange",
                new []{"MindWaveOn", "TenMinRun"}, GenericWinText,
                GenericLooseText, new [] {"NoDeath"}, null, 600f),
            
            new SpeedrunChallenge("Speedrun", "Beat;levels|as fast;as you can", "SpeedrunRT",
                new[]{"SpeedrunRT"},
                GenericWinText, GenericLooseText),
            
            new SpeedrunChallenge("Speedrun Game Time", "Time;flows|Only when;you move|So move;as little|as possible",
                "SpeedrunGT", new[]{"SpeedrunGT"},
                GenericWinText, GenericLooseText),
            
            new NoDeathChallenge("No Death Challenge", "Beat the;game|Try not;to die", "NoDeath",
                new[]{"NoDeath"},
                GenericWinText, GenericLooseText),

            new EndlessChallenge("Endless", "Shoot;red guys|Survive", "Endless", new [] {"Endless"},
                GenericWinText, GenericLooseText),

            new Challenge("Hardcore", "Shattering;weapons|One bullet|Faster;motion|bigger;challenge",
                "Hardcore", new[]{"DestroyableWeapons", "MindWaveOn",
                    "OneShoot", "FasterTimescale"},
                GenericWinText, GenericLooseText),
          
        };
    }

    /// <summary>
    /// Unity calls this every frame; the current challenge does its per-frame work only while it is
    /// set.
    /// </summary>
    private void Update()
    {
        if (currentChallenge != null)
        {
            currentChallenge.Update();
        }
    }

    public LevelSetupVR.LevelInfoVR GetLevel(string name)
    {
        return LevelSetupVR.Instance.GetLevelByName(name);
    }

    public Challenge GetCurrent()
    {
        return currentChallenge;
    }

    public void NullCurrent()
    {
        currentChallenge = null;
    }

    /// <summary>
    /// Uses a linear scan with string.Equals, which is ordinal and case-sensitive. It returns the
    /// first match, or null when no challenge has that Name.
    /// </summary>
    public Challenge GetChallengeByName(string name)
    {
        for (int i = 0; i < Challenges.Length; i++)
        {
            if (Challenges[i].Name.Equals(name))
            {
                return Challenges[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true only when every challenge reports IsComplete; an empty array would also give
    /// true.
    /// </summary>
    public bool AllChalengesComplete()
    {
        for (int i = 0; i < Challenges.Length; i++)
        {
            if (!Challenges[i].IsComplete)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Modifier flags are set before ChallengeStart, so they are already in place when the
    /// challenge starts.
    /// </summary>
    public void StartNewChallenge(Challenge newChallenge)
    {
        InChallenge = true;
        currentChallenge = newChallenge;
        SetModifires();
        currentChallenge.ChallengeStart();
    }

    /// <summary>
    /// Leaves currentChallenge and the VRModifiers flags untouched.
    /// </summary>
    public void FinishChallenge()
    {

        InChallenge = false;
    }

    public String NextLevel()
    {
        return currentChallenge.GetLevel();
    }

    public void SaveChallenge()
    {
    }

    /// <summary>
    /// GetFields returns public fields of VRModifiers. Only bool ones are kept, so the float
    /// TimeShiftModifier is never reset. The list is returned so SetModifires can reuse it without
    /// reflecting again.
    /// </summary>
    public IList<FieldInfo> ClearMods()
    {
        FieldInfo[] allFields = typeof(VRModifiers).GetFields();
        var all = allFields.ToList();
        var mods = all.Where(m => m.FieldType == typeof(bool));
        // Where yields a lazy sequence, not an IList, so in practice ToList builds the list.
        IList<FieldInfo> list = mods as IList<FieldInfo> ?? mods.ToList();
        for (int i = 0; i < list.Count; i++)
        {
            FieldInfo info = list[i];
            info.SetValue(VRModifiers.Instance, false);
        }
        return list;
    }

    /// <summary>
    /// Does nothing without a current challenge. For Hardcore it leaves DestroyableWeapons,
    /// MindWaveOn, OneShoot and FasterTimescale true and every other bool false.
    /// </summary>
    public void SetModifires()
    {
        if (currentChallenge != null)
        {
            IList<FieldInfo> list = ClearMods();
            for (int i = 0; i < currentChallenge.Mods.Length; i++)
            {
                string mod = currentChallenge.Mods[i];
                // First throws InvalidOperationException if a mod name matches no field.
                list.First(m => m.Name == mod).SetValue(VRModifiers.Instance, true);
            }
        }
    }

    /// <summary>
    /// Quitting during a challenge with TenMinRun on counts as a failure of that challenge.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (InChallenge && VRModifiers.Instance.TenMinRun)
        {
            Instance.GetCurrent().Fail();        
        }
    }
}
