using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The gameplay modifiers of the current level. Every public bool field is one modifier, named by
/// a GameData &lt;Mod boolName&gt;; at each scene load each takes the player's saved choice, or
/// during a challenge exactly the challenge's modifiers. The mod and challenge tables and the current
/// challenge are kept across levels.
/// </summary>
public class GameplayModifiers : MonoBehaviourSingleton<GameplayModifiers>
{
    public bool KillingThrows;
    public bool noRestarts;
    public bool PlayablePause;
    public bool FasterMovement;
    public bool noSlomoJump;
    public bool POWER;
    public bool OnlyOneBullet;
    public bool NoShooting;

    public static List<ModInfo> AllMods { get; } = new List<ModInfo>();

    public static List<ChallengeInfo> AllChallenges { get; } = new List<ChallengeInfo>();

    public static ChallengeInfo CurrentChallenge { get; set; }

    public static Dictionary<int, ChallengeProgressInfo> ChallengeProgressData { get; } = new Dictionary<int, ChallengeProgressInfo>();

    public static void ResetChallenge()
    {
        CurrentChallenge = null;
    }

    public override void Init()
    {
        Apply();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Apply();
    }

    private void Apply()
    {
        foreach (FieldInfo mod in Mods())
        {
            bool on = CurrentChallenge != null
                ? CurrentChallenge.ModFields.Any(m => m != null && m.Mod == mod)
                : (bool)SaveManager.Instance.GetValue(mod.Name, false);
            mod.SetValue(this, on);
        }
    }

    private static IEnumerable<FieldInfo> Mods()
    {
        return typeof(GameplayModifiers).GetFields().Where(f => f.FieldType == typeof(bool));
    }

    /// <summary>
    /// Shows the long names of the modifiers that are on as uptitles, going round while loop is
    /// set.
    /// </summary>
    public void ShowActiveMods(bool loop = true)
    {
        if (TextManager.THIS == null)
            return;
        XDocument gameData = XDocument.Parse((Resources.Load("GameData") as TextAsset).text);
        TextManager.THIS.LoopUptitles = loop;
        foreach (XElement mod in gameData.Descendants("Mods").Descendants("Mod"))
        {
            FieldInfo field = typeof(GameplayModifiers).GetField(mod.Attribute("boolName").Value);
            if (field != null && field.FieldType == typeof(bool) && (bool)field.GetValue(this))
                TextManager.AddUptitleToQueue(mod.Attribute("longName").Value.T());
        }
    }
}
