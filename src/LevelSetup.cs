/*
 * Builds the game's level catalogue from the "GameData" XML resource and drives moving between
 * scenes. Awake parses mods first, then challenges, which look up mod IDs among the parsed mods,
 * then story and endless levels, whose story entries read per-challenge par times and so need
 * challenges loaded. Parsed data lives in static lists that outlive scene changes, alongside
 * CurrentLevelInfo, which the lookup, unlock, save and load methods read and replace. Loading a
 * level saves progress through SaveManager, resets several per-level managers, stores the previous
 * scene name on a persistent object and starts an async scene load on the current Instance.
 */
using System.Globalization;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utilities;
using Newtonsoft.Json;
using System.Xml.Linq;
using System.Linq;
using System;
using System.Reflection;
using Debug = UnityEngine.Debug;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using Utilities.CameraEffects;


/// <summary>
/// Awake configures the freshly loaded scene from CurrentLevelInfo. The static members keep the
/// catalogue and the player's progress between scenes, because static fields are not reset when a
/// scene is replaced.
/// </summary>
public class LevelSetup : MonoBehaviour
{
    /// <summary>
    /// Pairs the numeric "id" attribute of an endless level with that level's UniqueSHName. Only
    /// AddEndlessLevelInfo creates these, and only for elements that carry an "id".
    /// </summary>
    public struct LevelID
    {
        public int ID;
        public string LevelSHName;
    }

    public static List<LevelID> LevelIDs = new List<LevelID>();

    public static bool endllessEnded = false;
    public static bool challengesPrepared = false;
    /// <summary>
    /// Set in Awake from whether the scene contains an object named "EndlessControl".
    /// </summary>
    public static bool IsEndless { get; private set; }
    /// <summary>
    /// Set in Awake from whether the scene contains an object named "_SegwayOmni".
    /// </summary>
    public static bool IsMenu { get; private set; }

    /// <summary>
    /// Story levels are kept in XML document order, and LoadStoryLevels gives each its position as
    /// its ID. For those levels, list index and ID are therefore equal: the third Level element
    /// sits at index 2 with ID 2.
    /// </summary>
    public static List<LevelInfo> Levels = new List<LevelInfo>();
    public static List<LevelInfo> EndlessLevels = new List<LevelInfo>();

    /// <summary>
    /// LoadNextLevel and LevelResetPlaycount reset it to 0, and RestartLevel increments it. Start
    /// copies it into the playthrough's AttemptNumber.
    /// </summary>
    public static int CurrentLevelPlayCount = 0;
    public static int CurrentGameKills = 0;
    /// <summary>
    /// Start records both clocks. UnlockNextLevel subtracts them to get the real-time and game-time
    /// length of the attempt.
    /// </summary>
    public static float RealTimeStartTime = 0;
    public static float GameTimeStartTime = 0;

    /// <summary>
    /// RegisterEvent appends to it with a timestamp prefix. This class only ever adds entries.
    /// </summary>
    public static List<string> eventLog = new List<string>();

    /// <summary>
    /// Stays null until the first Awake resolves it from the loaded scene. The load, restart and
    /// unlock methods dereference it, so they assume Awake has already run.
    /// </summary>
    public static LevelInfo CurrentLevelInfo = null;

    /// <summary>
    /// Whichever of PrepareMods, PrepareChallenges or PrepereLevels runs first parses the document.
    /// The others reuse the cached copy.
    /// </summary>
    private static XDocument gameDataXml = null;

    /// <summary>
    /// Start instantiates this prefab only when the scene has no LevelFlowControl of its own.
    /// </summary>
    public GameObject DefaultLevelFlowControlPrefab;
    /// <summary>
    /// Assigned at the end of Start. LoadLevel(string) runs its coroutine on this object, so it
    /// needs a LevelSetup that has already started.
    /// </summary>
    public static LevelSetup Instance;

    public static bool newEndlessUnlocked = false;

    /// <summary>
    /// Static, so endless IDs keep counting upward if the endless list is ever parsed again.
    /// </summary>
    private static int endlessCounter = 0;

    /// <summary>
    /// Every Level element under any Story element is added, with its zero-based position passed as
    /// its ID.
    /// </summary>
    private static void LoadStoryLevels(XDocument data)
    {
        IEnumerable<XElement> element = data.Descendants("Story");
        IEnumerable<XElement> levels = element.Descendants("Level");
        // Materialising the query once means the indexer and Count() do not re-run the XML search
        // on each loop pass.
        IList<XElement> levelsList = levels as IList<XElement> ?? levels.ToList();
        for (var i = 0; i < levelsList.Count(); i++)
        {
            AddLevelInfo(levelsList[i], i);
        }
    }

    /// <summary>
    /// Parsing happens in two passes. All endless levels are added first, and only then are score
    /// requirements resolved, so a level can name a requirement that appears later in the XML.
    /// </summary>
    private static void LoadEndlessLevels(XDocument data)
    {
        IEnumerable<XElement> element = data.Descendants("Endless");
        IEnumerable<XElement> levels = element.Descendants("Level");
        IList<XElement> levelsList = levels as IList<XElement> ?? levels.ToList();

        foreach (XElement levelesElement in levelsList)
        {
            AddEndlessLevelInfo(levelesElement);
        }

        foreach (LevelInfo endlessLevel in EndlessLevels)
        {
            endlessLevel.LoadLevelKillInfo();
            // GetEndlessLevelInfoBySceneFileName never returns null. An unmatched name gives an
            // unregistered LevelInfo that carries just that scene name.
            if (endlessLevel.endlessInfo.requiredLevelName != null)
                endlessLevel.endlessInfo.requiredLevelScore =
                    GetEndlessLevelInfoBySceneFileName(endlessLevel.endlessInfo.requiredLevelName);
        }
    }

    /// <summary>
    /// The flag attributes below count only by being present, whatever their value. For example,
    /// intermission="false" still sets IsIntermission to true.
    /// </summary>
    public static void AddLevelInfo(XElement element, int id = -1)
    {
        // The "scene" attribute is required; without it, reading .Value throws a
        // NullReferenceException.
        XAttribute sceneName = element.Attribute("scene");
        LevelInfo li = new LevelInfo();
        li.SceneFileName = sceneName.Value;
        li.IsIntermission = element.Attribute("intermission") != null;
        li.IgnoreInChallenges = element.Attribute("ignoreInChallenges") != null;
        li.IsTalking = element.Attribute("talking") != null;
        if (element.Attribute("name") != null)
            li.UniqueSHName = element.Attribute("name").Value.T();
        if (element.Attribute("excludeFromChallenges") != null)
        {
            // Takes a comma-separated list of challenge IDs, so "3,5" excludes challenges 3 and 5.
            // An empty item, as in "3,,5", makes int.Parse throw.
            foreach (string exID in element.Attribute("excludeFromChallenges").Value.Split(','))
            {
                int challengeId = int.Parse(exID);
                li.ExcludeFromChallenges.Add(challengeId);
            }
        }

        if (element.Attribute("rt") != null)
        {
            // Pars are written with a dot, e.g. "12.5", whatever the machine's decimal separator.
            li.realTimePar = float.Parse(element.Attribute("rt").Value.ToString(), CultureInfo.InvariantCulture);
        }

        if (element.Attribute("gt") != null)
        {
            // Game-time, hotswitch and mod pars use the same culture-independent parsing as the
            // real-time par.
            li.gameTimePar = float.Parse(element.Attribute("gt").Value.ToString(), CultureInfo.InvariantCulture);
        }

        if (element.Attribute("ht") != null)
        {
            li.hotswitchTimePar = float.Parse(element.Attribute("ht").Value.ToString(), CultureInfo.InvariantCulture);
        }

        if (element.Attribute("mt") != null)
        {
            li.modTimePar = float.Parse(element.Attribute("mt").Value.ToString(), CultureInfo.InvariantCulture);
        }

        li.Tags = element.Value.T().Split(',');
        li.Tags = new string[] {"▀▄ █ ▌ ░ ▒ ▓ ■▪", "▀▄ █ ▌ ░ ▒ ▓ ■▪", "▀▄ █ ▌ ░ ▒ ▓ ■▪", "▀▄ █ ▌ ░ ▒ ▓ ■▪", "▀▄ █ ▌ ░ ▒ ▓ ■▪", "▀▄ █ ▌ ░ ▒ ▓ ■▪"};

        if (element.Attribute("interapp") != null)
            li.interapp = (string) element.Attribute("interapp");

        if (element.Attribute("addObject") != null)
            li.AdditionalComponent = (string) element.Attribute("addObject");

        if (element.Attribute("onRestart") != null)
            li.LevelOnRestart = element.Attribute("onRestart").Value;

        if (element.Attribute("flowControl") != null)
            li.FlowControl = element.Attribute("flowControl").Value;

        // Parsed with the current culture. Only a plain integer is expected here.
        if (element.Attribute("secrets") != null)
            li.Secrets = Int32.Parse(element.Attribute("secrets").Value);

        // Story levels with no "levelmusic" attribute play the "MUSIC_1" clip.
        if (element.Attribute("levelmusic") != null)
            li.LevelMusic = element.Attribute("levelmusic").Value;
        else
            li.LevelMusic = "MUSIC_1";

        // Par times are only read for challenges already in AllChallenges. PrepareChallenges must
        // therefore run before story levels load, which Awake ensures. An attribute such as
        // challenge_4="30.5" stores a par of 30.5 for challenge 4.
        li.LevelTime.challengesTime = new Dictionary<int, float>();
        for (int i = 0; i < GameplayModifiers.AllChallenges.Count; i++)
        {
            ChallengeInfo challenge = GameplayModifiers.AllChallenges[i];
            if (element.Attribute("challenge_" + challenge.ID) != null)
            {
                li.ChallengesTimesPars.Add(challenge.ID,
                    float.Parse(element.Attribute("challenge_" + challenge.ID).Value, CultureInfo.InvariantCulture));
            }
        }

        // With no ID supplied the level gets -1. SaveIfHighest and GetNewLevelInfo take -1 to mean
        // a name lookup failed.
        li.ID = id;


        Levels.Add(li);
    }

    /// <summary>
    /// Endless levels get their own EndlessInfo with unlock requirements. They are added to
    /// EndlessLevels, never to Levels.
    /// </summary>
    public static void AddEndlessLevelInfo(XElement element)
    {
        XAttribute sceneName = element.Attribute("scene");
        LevelInfo li = new LevelInfo();
        li.SceneFileName = sceneName.Value;
        li.endlessInfo = new EndlessInfo();

        if (element.Attribute("name") != null)
            li.UniqueSHName = element.Attribute("name").Value.T();

        // Resolved at parse time through the combined story and endless lookup. A story level
        // resolves because story levels load first. An endless level listed later in the XML does
        // not yet exist and gives a placeholder with ID -1.
        if (element.Attribute("levelRequired") != null)
            li.endlessInfo.requirePrevLevel =
                GetLevelInfoBySceneFileName((string) element.Attribute("levelRequired"));

        // The explicit XAttribute casts use XML conversion rules. A non-numeric value throws a
        // FormatException, and storyFinished must be "true", "false", "1" or "0".
        if (element.Attribute("killsRequired") != null)
            li.endlessInfo.killsRequired = (int) element.Attribute("killsRequired");

        if (element.Attribute("requiredLevelScore") != null)
        {
            // Only the name is stored here. LoadEndlessLevels turns it into requiredLevelScore
            // once every endless level exists.
            li.endlessInfo.requiredLevelName = (string) element.Attribute("requiredLevelScore");

            // killsOnLevelRequired is read only when requiredLevelScore is present; on its own it
            // is ignored.
            if (element.Attribute("killsOnLevelRequired") != null)
                li.endlessInfo.killsOnLevelRequired = (int) element.Attribute("killsOnLevelRequired");
        }

        // This writes the same field as "levelRequired". When both attributes exist,
        // "requirePrevLevel" wins because it is applied later.
        if (element.Attribute("requirePrevLevel") != null)
            li.endlessInfo.requirePrevLevel =
                GetLevelInfoBySceneFileName((string) element.Attribute("requirePrevLevel"));

        if (element.Attribute("storyFinished") != null)
            li.endlessInfo.storyFinishedRequired = (bool) element.Attribute("storyFinished");

        if (element.Attribute("flowControl") != null)
            li.FlowControl = element.Attribute("flowControl").Value;

        if (element.Attribute("addObject") != null)
            li.AdditionalComponent = element.Attribute("addObject").Value;

        // An unrecognised mode string falls back to Standard. With no "mode" attribute at all,
        // Mode keeps the LevelInfo's initial value.
        if (element.Attribute("mode") != null)
            switch (element.Attribute("mode").Value)
            {
                case "raceToKill":
                    li.Mode = EndlessControl.EndlessMode.RaceToKillCount;
                    break;

                case "timed":
                    li.Mode = EndlessControl.EndlessMode.TimedLimited;
                    break;

                case "standard":
                    li.Mode = EndlessControl.EndlessMode.Standard;
                    break;

                default:
                    li.Mode = EndlessControl.EndlessMode.Standard;
                    break;
            }

        // Any value other than "realTime" means in-game time. A missing attribute leaves
        // IsRealTimed untouched.
        if (element.Attribute("timeMode") != null)
            switch (element.Attribute("timeMode").Value)
            {
                case "ingameTime":
                    li.IsRealTimed = false;
                    break;

                case "realTime":
                    li.IsRealTimed = true;
                    break;

                default:
                    li.IsRealTimed = false;
                    break;
            }

        li.Tags = element.Value.T().Split(',');

        // Endless levels are numbered 1337, 1338 and so on in load order. This keeps them apart
        // from story IDs, which start at 0, as long as there are fewer than 1337 story levels.
        li.ID = 1337 + endlessCounter;
        endlessCounter++;

        // The "id" attribute does not become li.ID. It is only recorded in LevelIDs against the
        // level's UniqueSHName.
        if (element.Attribute("id") != null)
        {
            LevelID levelId = new LevelID();
            levelId.ID = int.Parse(element.Attribute("id").Value);
            levelId.LevelSHName = li.UniqueSHName;
            LevelIDs.Add(levelId);
        }

        EndlessLevels.Add(li);
    }


    /// <summary>
    /// The first pass matches the scene name joined with the level's additional-object text, and
    /// the second pass matches the bare scene name. A combined key therefore beats a level that
    /// only shares the scene.
    /// </summary>
    public static LevelInfo GetEndlessLevelInfoBySceneFileName(string levelName)
    {
        for (int i = 0; i < EndlessLevels.Count; i++)
        {
            if (EndlessLevels[i].SceneFileName + EndlessLevels[i].GetAdditionalObjectOnLevel() == levelName)
            {
                return EndlessLevels[i];
            }
        }

        for (int i = 0; i < EndlessLevels.Count; i++)
        {
            if (EndlessLevels[i].SceneFileName == levelName)
            {
                return EndlessLevels[i];
            }
        }

        LevelInfo li = new LevelInfo();
        li.SceneFileName = levelName;
        return li;
    }

    /// <summary>
    /// The search tries combined keys in story then endless levels, then bare scene names in the
    /// same order. When nothing matches it returns a new unregistered LevelInfo whose ID is defID,
    /// -1 by default.
    /// </summary>
    public static LevelInfo GetLevelInfoBySceneFileName(string levelName, int defID = -1)
    {
        for (int i = 0; i < Levels.Count; i++)
        {
            if (Levels[i].SceneFileName + Levels[i].GetAdditionalObjectOnLevel() == levelName)
            {
                return Levels[i];
            }
        }

        for (int i = 0; i < EndlessLevels.Count; i++)
        {
            if (EndlessLevels[i].SceneFileName + EndlessLevels[i].GetAdditionalObjectOnLevel() == levelName)
            {
                return EndlessLevels[i];
            }
        }

        for (int i = 0; i < Levels.Count; i++)
        {
            if (Levels[i].SceneFileName == levelName)
            {
                return Levels[i];
            }
        }

        for (int i = 0; i < EndlessLevels.Count; i++)
        {
            if (EndlessLevels[i].SceneFileName == levelName)
            {
                return EndlessLevels[i];
            }
        }

        LevelInfo li = new LevelInfo();
        li.SceneFileName = levelName;
        li.ID = defID;
        return li;
    }

    /// <summary>
    /// The fallback LevelInfo has only its UniqueSHName set, so its ID is whatever LevelInfo starts
    /// with.
    /// </summary>
    public static LevelInfo GetLevelInfoByUniqueSHName(string levelName)
    {
        for (int i = 0; i < Levels.Count; i++)
        {
            if (Levels[i].UniqueSHName == levelName)
            {
                return Levels[i];
            }
        }

        for (int i = 0; i < EndlessLevels.Count; i++)
        {
            if (EndlessLevels[i].UniqueSHName == levelName)
            {
                return EndlessLevels[i];
            }
        }

        LevelInfo li = new LevelInfo();
        li.UniqueSHName = levelName;
        return li;
    }

    /// <summary>
    /// Searches story and then endless levels. The fallback describes the currently loaded scene
    /// with ID 0, which coincides with the first story level's ID.
    /// </summary>
    public static LevelInfo GetLevelInfoByID(int id)
    {
        for (int i = 0; i < Levels.Count; i++)
        {
            if (Levels[i].ID == id)
            {
                return Levels[i];
            }
        }

        for (int i = 0; i < EndlessLevels.Count; i++)
        {
            if (EndlessLevels[i].ID == id)
            {
                return EndlessLevels[i];
            }
        }

        LevelInfo li = new LevelInfo {SceneFileName = Application.loadedLevelName, ID = 0};
        return li;
    }


    /// <summary>
    /// Each entry is the timestamp prefix followed directly by the description.
    /// </summary>
    public static void RegisterEvent(string eventDescription) => eventLog.Add(GetCurrentTimestamp() + eventDescription);


    /// <summary>
    /// Builds a local-time prefix: a lowercase three-letter month abbreviation in invariant
    /// culture, a two-digit day, HH:MM:SS with two digits each, and a trailing ": ".
    /// </summary>
    public static string GetCurrentTimestamp()
    {
        var logTimeStamp = new StringBuilder();
        logTimeStamp.Append(DateTime.Now.ToString("MMM", CultureInfo.InvariantCulture).ToLower());
        logTimeStamp.Append(" ");
        logTimeStamp.Append(DateTime.Now.Day.ToString("D2"));
        logTimeStamp.Append(" ");
        logTimeStamp.Append(DateTime.Now.Hour.ToString("D2") + ":" + DateTime.Now.Minute.ToString("D2") + ":" +
                            DateTime.Now.Second.ToString("D2"));
        logTimeStamp.Append(": ");
        return logTimeStamp.ToString();
    }

    /// <summary>
    /// A list is reloaded only while it holds fewer than two entries, so repeated Awake calls
    /// across scenes do not append duplicates. The load itself appends to whatever the list already
    /// holds.
    /// </summary>
    public static void PrepereLevels()
    {
        if (Levels.Count < 2 || EndlessLevels.Count < 2)
        {
            if (gameDataXml == null)
            {
                TextAsset gameDataAsset = (TextAsset)Resources.Load("GameData");
                gameDataXml = XDocument.Parse(gameDataAsset.text);
            }
            if (Levels.Count < 2)
            {
                LoadStoryLevels(gameDataXml);
            }
            if (EndlessLevels.Count < 2)
            {
                LoadEndlessLevels(gameDataXml);
            }
        }
    }

    /// <summary>
    /// Returns early once AllMods has entries, so mods are parsed only once per run.
    /// </summary>
    private static void PrepareMods()
    {
        if (gameDataXml == null)
        {
            TextAsset gameDataAsset = Resources.Load<TextAsset>("GameData");
            gameDataXml = XDocument.Parse(gameDataAsset.text);
        }

        if (GameplayModifiers.AllMods.Count > 0)
            return;

        IEnumerable<XElement> element = gameDataXml.Descendants("Mods");
        IEnumerable<XElement> modElements = element.Descendants("Mod");
        IList<XElement> modsList = modElements as IList<XElement> ?? modElements.ToList();
        for (var i = 0; i < modsList.Count(); i++)
        {
            ModInfo modInfo = new ModInfo();
            // GetFields with no binding flags returns the public fields of GameplayModifiers, both
            // static and instance ones.
            FieldInfo[] fields = typeof(GameplayModifiers).GetFields();

            // Each Mod's "boolName" is matched by name against a public bool field. When no field
            // matches, Find leaves Mod null.
            modInfo.Mod = fields.ToList().Find((field) => field.FieldType == typeof(bool) &&
                                                     field.Name == modsList[i].Attribute("boolName").Value);
            modInfo.ID = int.Parse(modsList[i].Attribute("id").Value);

            GameplayModifiers.AllMods.Add(modInfo);
        }
    }

    /// <summary>
    /// Depends on AllMods already being filled: each ID in a challenge's required "mods" list is
    /// looked up there. An ID with no matching mod adds a null entry to ModFields.
    /// </summary>
    private static void PrepareChallenges()
    {
        if (gameDataXml == null)
        {
            TextAsset gameDataAsset = Resources.Load<TextAsset>("GameData");
            gameDataXml = XDocument.Parse(gameDataAsset.text);
        }

        // When challenges were already parsed this returns before the flag below is set.
        // challengesPrepared becomes true only on the run that actually parses them.
        if (GameplayModifiers.AllChallenges.Count > 0)
            return;

        IEnumerable<XElement> element = gameDataXml.Descendants("Challenges");
        IEnumerable<XElement> challengeElements = element.Descendants("challenge");
        IList<XElement> challengeList = challengeElements as IList<XElement> ?? challengeElements.ToList();
        for (int i = 0; i < challengeList.Count(); i++)
        {
            var challenge = new ChallengeInfo();
            challenge.Name = challengeList[i].Attribute("name").Value;
            challenge.ID = int.Parse(challengeList[i].Attribute("id").Value);
            if (challengeList[i].Attribute("grandPrize") != null)
                challenge.GrandPrize = challengeList[i].Attribute("grandPrize").Value;
            if (challengeList[i].Attribute("unlockRequirement") != null)
                challenge.UnlockRequirement = int.Parse(challengeList[i].Attribute("unlockRequirement").Value);
            string[] chmods = challengeList[i].Attribute("mods").Value.Split(',');
            List<FieldInfo> mods = new List<FieldInfo>();
            for (int j = 0; j < chmods.Length; j++)
            {
                string modCurrentID = chmods[j];
                int modId = int.Parse(modCurrentID);
                ModInfo modInfo = GameplayModifiers.AllMods.Find(m => m.ID == modId);
                challenge.ModFields.Add(modInfo);
            }
            GameplayModifiers.AllChallenges.Add(challenge);
        }

        challengesPrepared = true;
    }


    /// <summary>
    /// Stores the current challenge's progress as JSON under "challengeProgressInfo" plus the
    /// challenge ID, for example "challengeProgressInfo7", then saves to disk. It expects
    /// CurrentChallenge to be set and to have an entry in ChallengeProgressData.
    /// </summary>
    public static void SerializeCurrentChallengeInfo()
    {
        string serialize = JsonConvert.SerializeObject(
            GameplayModifiers.ChallengeProgressData[GameplayModifiers.CurrentChallenge.ID]);
        SaveManager.Instance.SetValue("challengeProgressInfo" + GameplayModifiers.CurrentChallenge.ID, serialize);
        SaveManager.Instance.Save();
    }

    /// <summary>
    /// Saved progress is added only for challenges with no entry in memory yet, so progress already
    /// in memory wins over the saved copy.
    /// </summary>
    public static void RefreshChallengeData()
    {
        foreach (ChallengeInfo challengeInfo in GameplayModifiers.AllChallenges)
        {
            var savedValue = SaveManager.Instance.GetValue("challengeProgressInfo" + challengeInfo.ID);
            if (savedValue != null)
            {
                string json = savedValue as string;
                var savedData = JsonConvert.DeserializeObject<ChallengeProgressInfo>(json);
                if (!GameplayModifiers.ChallengeProgressData.ContainsKey(challengeInfo.ID))
                {
                    GameplayModifiers.ChallengeProgressData.Add(challengeInfo.ID, savedData);
                }
            }
        }

        if (GameplayModifiers.ChallengeProgressData.Count > 0)
        {
            // Copies each progress record's highest finished level onto its challenge. A progress
            // key with no matching challenge gives a null from Find.
            foreach (KeyValuePair<int, ChallengeProgressInfo> challengeProgress in GameplayModifiers.ChallengeProgressData)
            {
                ChallengeInfo foundChallenge =
                    GameplayModifiers.AllChallenges.Find(c => c.ID == challengeProgress.Key);
                foundChallenge.HighestFinishedLevelName = challengeProgress.Value.HighestFinishedLevelName;
            }
        }
    }

    /// <summary>
    /// The order matters: mods, then challenges, then levels, because each step looks up data from
    /// the one before.
    /// </summary>
    private void Awake()
    {
        if (firstFrame)
        {
            firstFrame = false;
        }

        PrepareMods();
        PrepareChallenges();
        PrepereLevels();

        // Resolves the level either when none is set or when the current one is an unregistered
        // placeholder with ID -1. In the placeholder case its additional-object text is appended,
        // so the combined-key match can find the right entry.
        if (CurrentLevelInfo == null || CurrentLevelInfo.ID == -1)
        {
            CurrentLevelInfo = CurrentLevelInfo == null
                ? GetLevelInfoBySceneFileName(Application.loadedLevelName)
                : GetLevelInfoBySceneFileName(Application.loadedLevelName +
                                              CurrentLevelInfo.GetAdditionalObjectOnLevel());
        }

        // The AdditionalComponent text is split on '|'. Empty entries and entries starting with
        // "rpl:" are skipped. Each remaining entry is resolved with Type.GetType and added to a
        // new object named "Init".
        if (GetCurrentLevelInfo().GetAdditionalObjectOnLevel().StartsWith("rpl:") ||
            GetCurrentLevelInfo().GetAdditionalObjectOnLevel() != String.Empty)
        {
            var go = new GameObject("Init");
            string[] components = GetCurrentLevelInfo().AdditionalComponent.Split('|');

            for (int i = 0; i < components.Length; i++)
            {
                var componentName = components[i];
                if (componentName.Length == 0)
                    continue;

                if (componentName.StartsWith("rpl:"))
                {
                    continue;
                }
                // Type.GetType with an unqualified name finds only types in the calling assembly
                // or the core library, and returns null otherwise.
                Type componentType = Type.GetType(componentName);
                go.AddComponent(componentType);
            }
        }

        string flowControl = GetCurrentLevelInfo().FlowControl;
        if (!string.IsNullOrEmpty(flowControl))
        {
            // Requires an object tagged "FlowControl" whose children are the candidate flow
            // controls.
            GameObject flowControlContainer = GameObject.FindGameObjectWithTag("FlowControl");

            bool anyActive = false;


            // Find if there is any FlowControl already active, EX: CoolDown level after the track level
            for (int i = 0; i < flowControlContainer.transform.childCount; i++)
            {
                Transform child = flowControlContainer.transform.GetChild(i);

                if (child.gameObject.activeSelf)
                {
                    anyActive = true;
                    break;
                }
            }

            // Only when no child is active does this activate the child named FlowControl and
            // deactivate all the others.
            if (!anyActive)
            {
                for (int i = 0; i < flowControlContainer.transform.childCount; i++)
                {
                    Transform child = flowControlContainer.transform.GetChild(i);
                    child.gameObject.SetActive(child.name.Equals(flowControl));
                }
            }
        }

        IsEndless = GameObject.Find("EndlessControl") != null;
        IsMenu = GameObject.Find("_SegwayOmni") != null;
        if (IsEndless)
        {
            // Assumes the object named "EndlessControl" carries an EndlessControl component, since
            // the lookup above was by name only.
            EndlessControl endlessControl = FindObjectOfType<EndlessControl>();

            // RaceToKillCount and TimedLimited are passed through. Every other mode becomes
            // Standard.
            switch (CurrentLevelInfo.Mode)
            {
                case EndlessControl.EndlessMode.RaceToKillCount:
                    endlessControl.CurrentMode = EndlessControl.EndlessMode.RaceToKillCount;
                    break;
                case EndlessControl.EndlessMode.TimedLimited:
                    endlessControl.CurrentMode = EndlessControl.EndlessMode.TimedLimited;
                    break;
                default:
                    endlessControl.CurrentMode = EndlessControl.EndlessMode.Standard;
                    break;
            }
            endlessControl.isTimedRealTime = CurrentLevelInfo.IsRealTimed;
        }
    }

    /// <summary>
    /// Unlike Awake, this switches even when another flow control is already active. The
    /// BlacknessCamera is enabled even when the name is empty.
    /// </summary>
    public void SwitchToFlowControl(string flowControlName)
    {
        if (!string.IsNullOrEmpty(flowControlName))
        {
            GameObject flowControlCont = GameObject.FindGameObjectWithTag("FlowControl");
            bool shouldChange = false;
            if (!shouldChange)
            {
                for (int i = 0; i < flowControlCont.transform.childCount; i++)
                {
                    Transform child = flowControlCont.transform.GetChild(i);
                    child.gameObject.SetActive(child.name.Equals(flowControlName));
                }
            }
        }
        CameraManager.Instance.BlacknessCamera.enabled = true;
    }

    /// <summary>
    /// Resets the cut tracker, makes sure a LevelFlowControl exists, fills in analytics details and
    /// starts the attempt clocks.
    /// </summary>
    private void Start()
    {
        Cutinator.Reset();
        if (FindObjectOfType<LevelFlowControl>() == null && DefaultLevelFlowControlPrefab != null)
        {
            GameObject go = Instantiate(DefaultLevelFlowControlPrefab);
            go.name = "DefaultLevelFlowControl";
        }

        // The analytics name joins the scene name and the additional-object text with "_".
        if (CurrentLevelInfo != null)
            AnalProbe.CurrentPlaythrough.LevelName =
                Application.loadedLevelName + "_" + CurrentLevelInfo.GetAdditionalObjectOnLevel();
        else AnalProbe.CurrentPlaythrough.LevelName = Application.loadedLevelName;

        AnalProbe.CurrentPlaythrough.AttemptNumber = CurrentLevelPlayCount;

        RealTimeStartTime = Time.realtimeSinceStartup;
        GameTimeStartTime = Time.time;
        // Instance is assigned last, so it always points at the LevelSetup of the most recently
        // started scene.
        Instance = this;
    }

    private bool firstFrame = true;

    public bool ScriptsLoaded = false;

    private int loadingCounter = 10;

    /// <summary>
    /// Waits for steady frames before declaring scripts loaded. The counter starts at 10 and only
    /// drops on frames with an unscaled delta under 0.1 s. The first such frame that finds it below
    /// zero, the twelfth steady frame, triggers ScriptsHaveLoaded once. Slow frames are skipped
    /// without resetting the count.
    /// </summary>
    private void Update()
    {
        if (!ScriptsLoaded)
        {
            if (Time.unscaledDeltaTime < 0.1f)
            {
                if (loadingCounter < 0)
                {
                    ScriptsLoaded = true;
                    ScriptsHaveLoaded();
                }
                else
                {
                    loadingCounter--;
                }
            }
        }
    }

    /// <summary>
    /// Plays the level music from AudioManager.AudioClips through the music mixer, logs the scene
    /// load, and removes the loading-sound object.
    /// </summary>
    private void ScriptsHaveLoaded()
    {
        // LevelMusic is used as a key into AudioClips, so it must name an existing clip unless it
        // is empty.
        if (CurrentLevelInfo.LevelMusic != string.Empty)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayLoopedClip(AudioManager.AudioClips[CurrentLevelInfo.LevelMusic], 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerMusic);   
        }
        RegisterEvent("scenario " + Application.loadedLevelName + " loaded");
        Destroy(GameObject.Find("audio: LevelLoadingSound"));
    }

    /// <summary>
    /// Advances CurrentLevelInfo before loading, so the next scene's Awake finds its level already
    /// resolved.
    /// </summary>
    public static void LoadNextLevelInternal()
    {
        CurrentLevelInfo = GetNextLevelInfo();
        LoadLevel(CurrentLevelInfo.SceneFileName);
    }

    /// <summary>
    /// Looks up by combined key in story levels only. Like the other index lookups below, it
    /// returns 0 when nothing matches, which is indistinguishable from the first level.
    /// </summary>
    public static int GetLevelIndexByLevelName(string levelName)
    {
        for (int i = 0; i < Levels.Count; i++)
        {
            if (Levels[i].SceneFileName + Levels[i].GetAdditionalObjectOnLevel() == levelName)
            {
                return i;
            }
        }

        return 0;
    }

    public static int GetLevelIndexByName(string name)
    {
        for (int i = 0; i < Levels.Count; i++)
        {
            if (Levels[i].UniqueSHName == name)
            {
                return i;
            }
        }

        return 0;
    }

    public static int GetLevelIndexByID(int id)
    {
        for (int i = 0; i < Levels.Count; i++)
        {
            if (Levels[i].ID == id)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Writes the finished level's name only when nothing is stored yet, or when this level's ID is
    /// greater than the stored one's. If the stored text does not resolve as a name, it is retried
    /// as a scene key. The value is set but not saved to disk here.
    /// </summary>
    public static void SaveIfHighest(LevelInfo li)
    {
        var existValue = SaveManager.Instance.GetValue("highestfinishedLevel");
        if (existValue == null)
        {
            SaveManager.Instance.SetValue("highestfinishedLevel", li.UniqueSHName);
        }
        else
        {
            LevelInfo levelInfo = GetLevelInfoByUniqueSHName((string)existValue);
            if (levelInfo.ID == -1)
            {
                levelInfo = GetLevelInfoBySceneFileName((string) existValue);
            }
            if (levelInfo.ID < li.ID)
            {
                SaveManager.Instance.SetValue("highestfinishedLevel", li.UniqueSHName);
            }
        }
    }

    /// <summary>
    /// Returns the first story level whose ID exceeds the highest finished one. It returns
    /// Levels[1] when nothing is saved or every level is finished, so at least two story levels
    /// must exist.
    /// </summary>
    public static LevelInfo GetNewLevelInfo()
    {
        var existValue = SaveManager.Instance.GetValue("highestfinishedLevel");
        if (existValue == null)
        {
            return Levels[1];
        }

        LevelInfo levelInfo = GetLevelInfoByUniqueSHName((string)existValue);
        if (levelInfo.ID == -1)
        {
            levelInfo = GetLevelInfoBySceneFileName((string)existValue);
        }

        for (int i = 0; i < Levels.Count; i++)
        {
            LevelInfo li = Levels[i];
            if (li.ID > levelInfo.ID)
            {
                return li;
            }
        }

        return Levels[1];
    }

    /// <summary>
    /// Starts at the index after the current level. Inside a challenge it also skips intermissions,
    /// levels ignored in challenges and levels excluding that challenge. For example, with the
    /// current level at index 4, index 5 an intermission and index 6 excluded, the result is index
    /// 7, or Levels[0] if only seven levels exist.
    /// </summary>
    public static LevelInfo GetNextLevelInfo()
    {
        int index = GetLevelIndexByID(CurrentLevelInfo.ID) + 1;
        if (GameplayModifiers.CurrentChallenge != null)
        {
            while (index < Levels.Count && (Levels[index].IsIntermission || Levels[index].IgnoreInChallenges ||
                                            Levels[index].ExcludeFromChallenges.Contains(GameplayModifiers
                                                .CurrentChallenge.ID)))
            {
                index++;
            }
        }

        LevelInfo result = Levels[0];

        if (index >= Levels.Count)
        {
            result = Levels[0];
        }
        else
        {
            result = Levels[index];
        }

        return result;
    }

    public static LevelInfo GetCurrentLevelInfo()
    {
        return CurrentLevelInfo;
    }

    public static void RestartLevelInternal()
    {
        LoadLevel(Application.loadedLevelName);
    }

    /// <summary>
    /// Time stops while the next scene starts loading. Open sets timeScale back to 1 once the load
    /// begins.
    /// </summary>
    public static void LoadNextLevel(bool withFadeOut = true)
    {
        CurrentLevelPlayCount = 0;
        CurrentGameKills = 0;
        if (MonoBehaviourSingleton<TimeControl>.Instance != null)
            MonoBehaviourSingleton<TimeControl>.Instance.enabled = false;
        Time.timeScale = 0;
        LoadNextLevelInternal();
    }

    /// <summary>
    /// Plays the hotswitch effect in reverse at four times speed, then queues two actions with
    /// delays of 0.1 and 0.4. The first plays a click and opens the hotswitch app. The second shows
    /// the restart view, or launches the level named by LevelOnRestart if one is set.
    /// </summary>
    public static void RestartLevel()
    {
        CurrentLevelPlayCount++;
        CurrentGameKills = 0;
        MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOn(false);
        TextManager.THIS.Clear();
        TextManager.THIS.AllowTextDisplay = false;
        MonoBehaviourSingleton<CameraEffectsManager>.Instance["HotswitchRealtime"].TimeScale = 4;
        MonoBehaviourSingleton<CameraEffectsManager>.Instance["HotswitchRealtime"]
            .Play(Utilities.CameraEffects.PlayMode.Reversed);
        MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() =>
            {
                MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["NextLevelClick"], null,
                    0.2f,
                    MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX);
                CyberspaceFlowControl.PrepareForAsciiOverlay();
                AppHotswitch hotswitch = MonoBehaviourSingleton<SHGUI>.Instance.LaunchAppByName("AppHotswitch") as AppHotswitch;
                PlayerActions.duration = 3;
                hotswitch.IsFilling = true;
            }, 0.1f, true
        );

        MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(
            () =>
            {
                if (String.IsNullOrEmpty(CurrentLevelInfo.LevelOnRestart))
                {
                    MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(new APPrestartlevel
                    {
                        overrideFadeInSpeed = float.MaxValue
                    });
                }
                else
                {
                    MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(
                        new APPlaunchlevel(GetLevelInfoBySceneFileName(CurrentLevelInfo.LevelOnRestart)));
                }
            }, 0.4f, true);
    }

    public static void LevelResetPlaycount()
    {
        CurrentLevelPlayCount = 0;
    }

    /// <summary>
    /// Records CurrentLevelInfo as the last played level unless it is the menu or an intermission;
    /// in those cases it records l, when one is given. It then resets kills, time shifters, enemies
    /// and tutorial knowledge. The "PersistentData" object survives the load and carries the name
    /// of the scene being left.
    /// </summary>
    public static void PrepareForLoadingLevel(LevelInfo l = null)
    {
        if (CurrentLevelInfo.SceneFileName != "SHMenu" && !CurrentLevelInfo.IsIntermission)
            SaveManager.Instance.SaveData["lastPlayedLevel"] = CurrentLevelInfo;
        else
        {
            if (l != null)
                SaveManager.Instance.SaveData["lastPlayedLevel"] = l;
        }
        SaveManager.Instance.Save();
        CurrentGameKills = 0;
        TimeControl.TerminateAllTimeShifters();
        EnemyManager.ResetInstance();
        TutorialManager.CURRENT.ResetKnowledge();
        GameObject persistentHolder = GameObject.Find("PersistentData");
        if (persistentHolder == null)
            persistentHolder = new GameObject("PersistentData", typeof(CrossLevelData));
        persistentHolder.GetComponent<CrossLevelData>().PrevoiusLevel = Application.loadedLevelName;
        DontDestroyOnLoad(persistentHolder);
    }

    /// <summary>
    /// Saves and resets state first, then loads asynchronously. Instance must be set by a
    /// LevelSetup Start.
    /// </summary>
    public static void LoadLevel(string sceneName)
    {
        PrepareForLoadingLevel();
        Instance.StartCoroutine(Instance.Open(sceneName));
    }

    /// <summary>
    /// Only changes CurrentLevelInfo. No scene is loaded.
    /// </summary>
    public static void LoadLevel(int id)
    {
        CurrentLevelInfo = GetLevelInfoByID(id);
    }

    /// <summary>
    /// Moves CurrentLevelInfo one story level back, stopping at the first level.
    /// </summary>
    public static void GetPreviousLevel()
    {
        CurrentLevelInfo = Levels[Mathf.Max(0, GetLevelIndexByID(CurrentLevelInfo.ID) - 1)];
    }

    /// <summary>
    /// Does nothing when the current level is the last story level. An ID not found among story
    /// levels maps to index 0, so the index here becomes 1.
    /// </summary>
    public static void UnlockNextLevel()
    {
        int index = GetLevelIndexByID(CurrentLevelInfo.ID) + 1;
        string nextLevelSceneName = String.Empty;
        if (index > Levels.Count - 1)
            return;

        if (GameplayModifiers.CurrentChallenge != null)
        {
            // "nope" matches no level name, so with no saved progress the lookup falls back to a
            // placeholder.
            string highestFinishedName = "nope";
            if (GameplayModifiers.ChallengeProgressData.ContainsKey(GameplayModifiers.CurrentChallenge.ID))
                highestFinishedName = GameplayModifiers.ChallengeProgressData[GameplayModifiers.CurrentChallenge.ID]
                    .HighestFinishedLevelName;
            LevelInfo currentLevel = CurrentLevelInfo;
            LevelInfo highestFinishedLevel = GetLevelInfoByUniqueSHName(highestFinishedName);
            int levelIndex = GetLevelIndexByID(highestFinishedLevel.ID);
            // The current level's ID is compared with the index of the highest finished level. For
            // story levels these are equal, so the progress record moves forward or stays at the
            // same level.
            if (currentLevel.ID >= levelIndex)
            {
                if (GameplayModifiers.ChallengeProgressData.ContainsKey(GameplayModifiers.CurrentChallenge.ID))
                {
                    GameplayModifiers.ChallengeProgressData[GameplayModifiers.CurrentChallenge.ID]
                        .HighestFinishedLevelName = CurrentLevelInfo.UniqueSHName;
                }
                else
                {
                    GameplayModifiers.ChallengeProgressData.Add(GameplayModifiers.CurrentChallenge.ID,
                        new ChallengeProgressInfo(CurrentLevelInfo.UniqueSHName));
                }
            }

            SerializeCurrentChallengeInfo();
        }
        else
        {
            // Per-level play counts are stored under the scene key plus "PlayCount". A missing
            // value counts as 0, so the first finish stores 1.
            SaveManager.Instance.SaveData[
                    CurrentLevelInfo.SceneFileName + CurrentLevelInfo.GetAdditionalObjectOnLevel() + "PlayCount"]
                = (int) SaveManager.Instance.GetValue(
                      CurrentLevelInfo.SceneFileName + CurrentLevelInfo.GetAdditionalObjectOnLevel() + "PlayCount", 0) +
                  1;

            nextLevelSceneName = Levels[index].SceneFileName;

            int highest = 0;
            LevelInfo savedInfo =
                GetLevelInfoByUniqueSHName((string)SaveManager.Instance.GetValue("highestfinishedLevel", string.Empty));
            if (savedInfo != null)
            {
                highest = savedInfo.ID;
            }

            SaveManager.Instance.SetValue("WasPlayedBefore", true);

            // index is the next level's position. With a saved highest ID of 2, finishing level 3
            // gives index 4, which is greater than 2, so level 3's name becomes the new highest
            // finished level.
            if (index > highest)
            {
                SaveManager.Instance.SaveData["highestfinishedLevel"] =
                    Levels[GetLevelIndexByID(CurrentLevelInfo.ID)].UniqueSHName;
            }

            SaveManager.Instance.Save();

            // Analytics record the player's position and facing angle, the attempt's game-time and
            // real-time length from the Start timestamps, and whether this level had already been
            // passed.
            if (MainDebug.AnalyticsActive)
            {
                AnalProbe.CurrentPlaythrough.X = MonoBehaviourSingleton<PlayerActionsBase>.Instance.transform.position.x;
                AnalProbe.CurrentPlaythrough.Y = MonoBehaviourSingleton<PlayerActionsBase>.Instance.transform.position.y;
                AnalProbe.CurrentPlaythrough.Z = MonoBehaviourSingleton<PlayerActionsBase>.Instance.transform.position.z;
                AnalProbe.CurrentPlaythrough.FacingRotation = Vector3.Angle(
                    MonoBehaviourSingleton<PlayerActionsBase>.Instance.transform.forward, Vector3.forward);
                AnalProbe.CurrentPlaythrough.AttemptGametime = Time.time - GameTimeStartTime;
                AnalProbe.CurrentPlaythrough.AttemptRealtime = Time.realtimeSinceStartup - RealTimeStartTime;
                AnalProbe.CurrentPlaythrough.AttemptSuccessful = true;
                AnalProbe.CurrentPlaythrough.FinishedBefore = index <= highest;
                AnalProbe.PushProbeAsync(AnalProbe.CurrentPlaythrough);
            }
        }
    }

    /// <summary>
    /// Same as the non-challenge save path, but it uses the current level's own index and also
    /// writes when that index equals the stored highest ID.
    /// </summary>
    public static void UnlockCurrentLevel()
    {
        int index = GetLevelIndexByID(CurrentLevelInfo.ID);
        string nextLevelSceneName = String.Empty;

        nextLevelSceneName = Levels[index].SceneFileName;

        int highest = 0;
        LevelInfo savedInfo = GetLevelInfoByUniqueSHName((string)SaveManager.Instance.GetValue("highestfinishedLevel", string.Empty));
        if (savedInfo != null)
        {
            highest = savedInfo.ID;
        }

        SaveManager.Instance.SetValue("WasPlayedBefore", true);

        if (index >= highest)
        {
            SaveManager.Instance.SaveData["highestfinishedLevel"] = Levels[index].UniqueSHName;
        }

        SaveManager.Instance.Save();
    }

    /// <summary>
    /// Holds the most recent async load so other code can read its progress.
    /// </summary>
    public static AsyncOperation LoadingLevelOperation = null;

    /// <summary>
    /// Restores normal time, undoing the zero timeScale set by LoadNextLevel, before the async
    /// scene load starts. Yielding the AsyncOperation waits until the load completes.
    /// </summary>
    public IEnumerator Open(string LevelName)
    {
        Time.timeScale = 1;
        TimeControl.forcedTimeScale = 1;
        LoadingLevelOperation = SceneManager.LoadSceneAsync(LevelName);
        while (true)
        {
            LoadingLevelOperation.allowSceneActivation = true;
            Debug.Log("Loading: " + (LoadingLevelOperation.progress * 100).ToString("F0") + "%");
            yield return LoadingLevelOperation;
        }
    }

    /// <summary>
    /// Calls SceneManager.LoadScene directly, without the saving and resets that LoadLevel performs
    /// first.
    /// </summary>
    public static void StartAsyncLevelLoad(string LevelName)
    {
        SceneManager.LoadScene(LevelName);
    }
}
