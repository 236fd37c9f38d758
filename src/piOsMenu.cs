/*
 * Builds a text-mode directory menu from two XML resources, "FolderStructure" for the folder tree
 * and "GameData" for mods, challenges and puns, and turns each XML element into a commander button
 * in a SHGUI view. ForceStart loads both documents and builds the root view. CreateViewFromNode
 * walks one element's children and picks a button kind from the element name or its "type"
 * attribute. Folder buttons call CreateViewFromNode again on their own element when activated, so
 * each deeper level is built only when the user opens it. Level, endless, mod, challenge and
 * replay lists add generated buttons to the same view. The lock passes (LockUnfinishedLevels,
 * CheckEndlessAvaliability) then read buttons back from SHGUI's interactable view, after
 * AppendLevelData or AppendGameDataListFromNode has put the view into SHGUI.views, and
 * CreateViewFromNode takes that entry out again before placing the finished view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Utilities.Replays;
using Assets.SHScripts.Utilities.Replays;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Xml.Linq;
using System.IO;
using Random = UnityEngine.Random;

public class piOsMenu : MonoBehaviour
{
    private const bool E3 = false;

    /// <summary>
    /// When true, CreateViewFromNode sends the next finished view to SHGUI's queue instead of on
    /// top and resets the flag. It also decides whether the "last" entry keeps its
    /// prefix-plus-suffix text.
    /// </summary>
    public bool AddToQueueMode;

    /// <summary>
    /// Set by the first ForceStart call, so any later call returns null without building anything.
    /// </summary>
    private bool started;

    /// <summary>
    /// Overwritten by every CreateViewFromNode call, including the recursive ones started by folder
    /// buttons. ForceStart therefore returns whichever view was built last: the root view, or the
    /// settings view when Settings.GoToSettings was set.
    /// </summary>
    private SHGUIcommanderview createdView = null;

    /// <summary>
    /// Holds the ENDLESS folder button that got the "new" marker, so that building the endless list
    /// later can remove the blinking marker from that button.
    /// </summary>
    private SHGUIcommanderbutton EndlessUpdateButton;

    /// <summary>
    /// While true, "exploit" items produce no button and exploitExists stays false.
    /// </summary>
    public bool dontShowExploit = true;

    /// <summary>
    /// Hides the "last" item only when an exploit button has already been built (exploitExists).
    /// </summary>
    public bool dontShowPlayLast = false;

    /// <summary>
    /// Filled during the root build when Settings.GoToSettings is set and a folder name contains
    /// "SETTINGS". If no such folder is found it stays null, and ForceStart's
    /// CreateViewFromNode(null) then builds a second root view.
    /// </summary>
    private XElement settingsNode;

    /// <summary>
    /// Set when an exploit button is built. It persists across builds and gates the "last" item and
    /// its tag-1337 skip.
    /// </summary>
    private bool exploitExists = false;

    public static bool piOSMenuOn;

    public static bool playingTreeDude = false;

    /// <summary>
    /// Localized lines shown as random scrolling notifications on challenge level buttons that
    /// missed the red time. The four lists are filled in Awake, before ForceStart can run.
    /// </summary>
    private string[] naggingFlavours;

    private string[] endlessPropositions;

    private string[] lockedFlavours;

    private List<string> callToActionEndlessTexts;

    /// <summary>
    /// Parsed "FolderStructure" resource. Its root is the menu root, and GetStoryLevelsNode reads
    /// its "levels" elements.
    /// </summary>
    public XDocument DATA;

    /// <summary>
    /// Parsed "GameData" resource, read for its first "Mods" and "Challenges" elements.
    /// GetRandomTimepun parses the resource again on its own instead of using this field.
    /// </summary>
    public XDocument GameData;

    void Awake()
    {
        AnalProbe.PushEnvironmentSurvey();
        KillstagramIdManager.Instance.GetCachedKillstagramId();
        MonoBehaviourSingleton<Utilities.CameraEffects.CameraEffectsManager>.Instance["BlackMenuIn"].Play();
        Cursor.lockState = CursorLockMode.Confined;

        // ListT returns a list, and it is stored as an array here because the notification code
        // indexes it with Length.
        naggingFlavours = LocalizationAccessHelperExtensions.ListT("piOsMenu.naggingFlavours.01.WHAT_ARE_YOU_WAITING_FOR___CAN").ToArray();

        endlessPropositions = LocalizationAccessHelperExtensions.ListT("piOsMenu.endlessPropositions.02.TRY_THIS_ONE__TRY_NOW__PLAY_NOW").ToArray();

        lockedFlavours = LocalizationAccessHelperExtensions.ListT("piOsMenu.lockedFlavours.03.THIS_WOULD_BE_AWESOME_FOR_YOU").ToArray();

        // Kept as a List because GetRandomEndlessCallToAction indexes it with Count.
        callToActionEndlessTexts = LocalizationAccessHelperExtensions.ListT("piOsMenu.callToActionEndlessTexts.04.HOW_MANY_CAN_YOU_KILL__YOU_HAVEN");
    }

    /// <summary>
    /// Builds the menu once. The optional tag lists and download speed only affect the root build;
    /// folders opened later get null lists and a speed of 1.
    /// </summary>
    public SHGUIcommanderview ForceStart(bool addToQueue = false, List<int> allowedTags = null, List<int> downloadedTags = null, float downloadSpeed = 1f)
    {
        if (started) return null;
        AddToQueueMode = addToQueue;
        started = true;
        // The root pass runs first because it is what captures settingsNode, which the
        // GoToSettings branch below needs.
        CreateDirectoryStructure(allowedTags, downloadedTags, downloadSpeed);

        if (Application.isEditor)
        {
            // Only in the editor is the save reloaded here before the menu reads values from it.
            SaveManager.Instance.Load();
        }

        // A one-shot camera effect name left in the save. It is played together with the slow-in
        // sound and then cleared two steps below, so it affects just this menu start.
        var menuInterpolator = SaveManager.Instance.GetValue("menuStartInterpolator", null) as string;
        if (!string.IsNullOrEmpty(menuInterpolator))
        {
            MonoBehaviourSingleton<Utilities.CameraEffects.CameraEffectsManager>.Instance[menuInterpolator].Play();
            MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["MenuSlowIn"], null, 0.1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX);
        }
        SaveManager.Instance.SetValue("menuStartInterpolator", null);

        Cursor.lockState = CursorLockMode.Confined;

        // Clears any active challenge so the root menu and its lists are built outside challenge
        // mode. CreateViewFromNode, AppendLevelData and PrepareLevelDescription all branch on
        // CurrentChallenge.
        if (GameplayModifiers.CurrentChallenge != null)
        {
            GameplayModifiers.ResetChallenge();
        }

        if (Settings.GoToSettings)
        {
            // Opens the settings folder on top of the root view. The flag is then cleared, so the
            // next ForceStart-driven build does not jump to settings again.
            CreateViewFromNode(settingsNode);
        }

        Settings.GoToSettings = false;

        return createdView;
    }

    /// <summary>
    /// Both resources are reparsed on every call. If either TextAsset is missing, the cast yields
    /// null and reading .text throws before any view is built.
    /// </summary>
    private void CreateDirectoryStructure(List<int> allowedTags, List<int> downloadedTags, float downloadSpeed = 1f)
    {
        DATA = XDocument.Parse((Resources.Load("FolderStructure") as TextAsset).text);
        GameData = XDocument.Parse((Resources.Load("GameData") as TextAsset).text);
        CreateViewFromNode(null, allowedTags, downloadedTags, downloadSpeed);
    }

    /// <summary>
    /// An element with no "tag" attribute is always shown. Otherwise its integer tag must appear in
    /// allowedTags: tag="3" with allowed {0,1,3} is shown, with {0,1} it is hidden. A non-integer
    /// tag makes int.Parse throw.
    /// </summary>
    bool ShouldBeShown(XElement node, List<int> allowedTags)
    {
        var tag = node.Attribute("tag");
        if (tag == null) return true;
        var idTag = int.Parse(tag.Value);
        for (int i=0;i<allowedTags.Count;i++)
        {
            if (idTag == allowedTags[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The reverse default of ShouldBeShown: an untagged element is never marked downloadable. A
    /// tagged one is marked only when its tag is in downloadedTags.
    /// </summary>
    bool ShouldBeDownloaded(XElement node, List<int> downloadedTags)
    {
        var tag = node.Attribute("tag");
        if (tag == null) return false;
        var idTag = int.Parse(tag.Value);

        for (int i=0;i<downloadedTags.Count;i++)
        {
            if (idTag == downloadedTags[i])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds one commander view for element e, or for DATA.Root when e is null. It adds one button
    /// per visible child, or several for list types, then places the view on SHGUI's stack or
    /// queue. isChallenge is passed down to level buttons and to nested folders.
    /// </summary>
    private void CreateViewFromNode(XElement e = null, List<int> allowedTags = null, List<int> downloadedTags = null, float downloadSpeed = 1f, bool isChallenge = false)
    {
        bool isRoot = false;
        // A null element marks the root build. The root view gets the path "C:\" and no "/.."
        // button.
        if (e == null)
        {
            isRoot = true;
            e = DATA.Root;
        }

        // After the story is finished, the saved tags plus 0 and 1 replace allowedTags entirely,
        // even a list the caller passed in.
        if ((bool)SaveManager.Instance.GetValue("storyFinished", false))
        {
            allowedTags = SaveManager.Instance.GetTags();
            allowedTags.Add(0);
            allowedTags.Add(1);
        }

        // Default visibility is tags 0 and 1 plus any saved tags. A null saved-tag list leaves
        // just {0, 1}.
        if (allowedTags == null)
        {
            allowedTags = new List<int>() {0, 1};
            List<int> savedTags = SaveManager.Instance.GetTags();
            if (savedTags != null)
                for (int i = 0; i < savedTags.Count; i++)
                {
                    allowedTags.Add(savedTags[i]);
                }
        }

        if (downloadedTags == null)
        {
            downloadedTags = new List<int>();
        }
        

        // Right-panel text for the current element. It is reset at the top of every iteration so
        // text from one element cannot leak into the next.
        var viewBuffor = "";

        createdView = new SHGUIcommanderview() { isRoot = isRoot };
        SHGUIcommanderbutton button = null;
        var dir = LocalizationAccessHelperExtensions.T("piOsMenu.directory.01.DIRECTORY");
        var up = LocalizationAccessHelperExtensions.T("piOsMenu.goUp.02.GO_UP");
        if (!isRoot)
        {
            // Every non-root view starts with a "/.." entry that pops the view and resets the
            // challenge. Backing out of a challenge level list therefore also leaves challenge
            // mode.
            button = new SHGUIcommanderbutton("/..         │" + LocalizationAccessHelperExtensions.T("MENU_UPFOL8CHARS"), 'w'
                , x =>
                {
                    MonoBehaviourSingleton<SHGUI>.Instance.PopView();
                    GameplayModifiers.ResetChallenge();
                })
                .SetListLink(createdView)
                .SetData(dir + " " + up);
            createdView.AddButtonView(button);

            // The path is the parent view's path plus the upper-cased element name: parent "C:\"
            // and element <games> give "C:\GAMES\". It relies on the parent still being the
            // interactable view while this one is built; otherwise the path is left unset.
            var parentView = MonoBehaviourSingleton<SHGUI>.Instance.GetInteractableView() as SHGUIcommanderview;           
            if (parentView != null)
            {
                createdView.path = parentView.path + e.Name.ToString().ToUpper() + "\\";
            }  

           
        }
        else
        {
            createdView.path = "C:\\";
        }

        foreach (var element in e.Elements())
        {
            var node = element;
            viewBuffor = string.Empty;
            var buttonName = string.Empty;
            // Hidden elements are skipped before any button is made, so they also skip the
            // placeholder and download steps at the end of the loop.
            if (!ShouldBeShown(element, allowedTags)) continue;

            // Any element not named "item" is treated as a folder, whatever its name.
            if (element.Name.ToString() != "item")
            {
                buttonName = element.Name.ToString().ToUpper();
                // Pads the name with spaces to 12 characters so the "│" column lines up: "GAMES"
                // gets 7 spaces. Longer names are not cut here.
                for (;buttonName.Length < 12; buttonName += " ");
                buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_FOLDER8CHARS");
                viewBuffor = dir + buttonName;

                // Settings detection compares the upper-cased, padded name against "SETTINGS" with
                // Contains, so any folder whose name includes that word matches.
                if (Settings.GoToSettings && buttonName.Contains("settings".ToUpper()))
                {
                    settingsNode = node;
                }

                var tempViewBuffor = viewBuffor;              
                if (Settings.Instance.CurrentLanguage == LocalizationLanguageSelector.AvailableLanguage.DEU)
                {
                    // For German the first space in the panel text is removed. Because the
                    // directory word and the padded name are joined without a separator, that is
                    // whichever space comes first in the localized directory word or in the
                    // padding.
                    tempViewBuffor = viewBuffor.Remove(viewBuffor.IndexOf(' '), 1);
                }
                
                button = new SHGUIcommanderbutton(buttonName, 'w'
                    , x =>
                    {
                        // Opening a folder passes null tag lists and a speed of 1, so nested views
                        // recompute visibility from the save and never show download markers. node
                        // is a per-iteration copy, so each lambda opens its own element.
                        CreateViewFromNode(node, null, null, 1f, isChallenge);
                    }).SetListLink(createdView).SetData(tempViewBuffor);

                if (element.Name.ToString().ToUpper() == "ENDLESS"  && LevelSetup.newEndlessUnlocked)
                {
                    // Only the folder literally named ENDLESS gets the "new" marker, and only
                    // while LevelSetup.newEndlessUnlocked is set. The endlesslevels branch clears
                    // that flag again.
                    button.AddDescriptionLikeUpdatedOrNew();
                    EndlessUpdateButton = button;
                }

                if (ShouldBeDownloaded(node, downloadedTags))
                {
                    MarkButtonAsDownloadable(button, downloadSpeed);
                }

                createdView.AddButtonView(button);
            }
            else
            {
                // An "item" must carry "type" and "name" attributes; the name is a localization
                // key. The chain below is matched on type, and unknown types create no button.
                var type = element.Attribute("type").Value.ToString();
                buttonName = LocalizationAccessHelperExtensions.T(element.Attribute("name").Value).ToString();
                // Pads item names to 12 characters in the same way folder names are padded.
                for (;buttonName.Length < 12; buttonName += " ");
                if (type == "readme")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    // A readme shows the localized element text, passed through
                    // GetScrambledSimply, as its panel text. It has no activation action.
                    viewBuffor = StringScrambler.GetScrambledSimply(LocalizationAccessHelperExtensions.T(node.Value).ToString());
                    button = new SHGUIcommanderbutton(buttonName, 'w')
                        .SetListLink(createdView)
                        .SetData(viewBuffor);

                    // An align value of left, center or right sets ContentAlign. Any other value
                    // keeps the button's default.
                    if (element.Attribute("align") != null)
                    {
                        if (element.Attribute("align").Value == "left")
                        {
                            button.ContentAlign = SHAlign.Left;
                        }
                        else if (element.Attribute("align").Value == "center")
                        {
                            button.ContentAlign = SHAlign.Center;
                        }
                        if (element.Attribute("align").Value == "right")
                        {
                            button.ContentAlign = SHAlign.Right;
                        }
                    }
                    
                    createdView.AddButtonView(button);
                }
                else if (type == "separator")
                {
                    // The separator label is optional. Without a name attribute the row is made
                    // entirely of dashes.
                    var nameAttr = element.Attribute("name");
                    var cleanText = string.Empty;
                    if (nameAttr != null)
                    {
                        cleanText = LocalizationAccessHelperExtensions.T(nameAttr.Value).ToString();
                    }

                    StringBuilder separatorName = new StringBuilder();
                    separatorName.Append(cleanText);
                    // Fills with dashes to 12 characters, then appends a fixed dashed suffix:
                    // "Tools" becomes "Tools-------│--------". A label of 12 characters or more
                    // gets no dashes before the "│".
                    while (separatorName.Length < 12)
                    {
                        separatorName.Append('-');
                    }

                    separatorName.Append("│--------");

                    viewBuffor = string.Empty;
                    button = new SHGUIcommanderbutton(separatorName.ToString(), 'w')
                    .SetListLink(createdView)
                    .SetData(viewBuffor);
                    // Separators are locked. Their panel text is empty, and the download step at
                    // the end of the loop gives them fixed timings.
                    button.SetLocked(true);

                    createdView.AddButtonView(button);
                }
                else if (type == "level")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    var LevelLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.level.03.LEVEL");
                    // Random.Range on ints excludes the upper bound, so the number shown after the
                    // name is 0 to 2999. "level" items have no activation action.
                    viewBuffor = LevelLocalized.ToString() + " " + buttonName + " " + Random.Range(0, 3000);
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                        , null)
                        .SetListLink(createdView)
                        .SetData(viewBuffor);

                    createdView.AddButtonView(button);
                }
                else if (type == "userlevel")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    var userLevelLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.userlevel.04.USERLEVEL");
                    viewBuffor = userLevelLocalized.ToString() + " " + buttonName + " " + Random.Range(0, 3000);
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                        , x =>
                        {
                            // Reads the bundle and scene attributes when activated. The bundle
                            // attribute is also read right away for the panel text, so a userlevel
                            // item without "bundle" fails while the menu is being built.
                            MonoBehaviourSingleton<SHGUI>.Instance.LaunchUserLevel(node.Attribute("bundle").Value.ToString(), node.Attribute("scene").Value.ToString());
                        })
                        .SetListLink(createdView)
                        .SetData("launches user level: " + node.Attribute("bundle").Value.ToString());

                    createdView.AddButtonView(button);
                }
                else if (type == "mod")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    // The mod's localized text is wrapped in two long fillers on each side before
                    // scrambling. The button has no activation action.
                    viewBuffor = StringScrambler.GetScrambledSimply(StringScrambler.longfiller + StringScrambler.longfiller + "\n\n" + LocalizationAccessHelperExtensions.T(node.Value).ToString() + StringScrambler.longfiller + StringScrambler.longfiller);
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                        , null)
                        .SetListLink(createdView)
                        .SetData(viewBuffor);

                    createdView.AddButtonView(button);
                }
                else if (type == "app")
                {
                    var appLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.app.05.APP");
                    var appname = node.Attribute("appclass").Value.ToString();
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    viewBuffor = appLocalized.ToString() + " " + buttonName + " " + Random.Range(0, 3000);
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                        , x =>
                        {
                            // Stores "<appclass>unlocked" as true in the save before launching the
                            // app, so every app launched from here is recorded.
                            SaveManager.Instance.SetValue(appname + "unlocked", true);
                            MonoBehaviourSingleton<SHGUI>.Instance.LaunchAppByName(node.Attribute("appclass").Value.ToString());
                        })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);

                    // Apps are explicitly unlocked, even if a SHGUIcommanderbutton default would
                    // lock them.
                    button.SetLocked(false);

                    createdView.AddButtonView(button);

                    // Only the APPquit app class flags its button as the quit button.
                    if (node.Attribute("appclass").Value.ToString() == "APPquit")
                    {
                        button.IsQuitButton = true;
                    }
                }
                else if (type == "lua")
                {
                    var appLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.app.05.APP");
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    viewBuffor = appLocalized.ToString() + " " + buttonName + " " + Random.Range(0, 3000);
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                        , x =>
                        {
                            MonoBehaviourSingleton<SHGUI>.Instance.LaunchLuaAppByScriptName(node.Attribute("luafile").Value.ToString());
                        })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);

                    createdView.AddButtonView(button);
                }
                else if (type == "exploit")
                {
                    // While dontShowExploit is set, this branch adds nothing.
                    if (dontShowExploit)
                    {

                    }
                    else
                    {
                        exploitExists = true;
                        var appLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.app.05.APP");
                        buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                        viewBuffor = appLocalized.ToString() + " " + buttonName + " " + Random.Range(0, 3000);
                        button = new SHGUIcommanderbutton(buttonName, 'w'
                                , x =>
                                {
                                    // Commander views are removed from the queue both now and
                                    // again when the morph finishes. The commander views still on
                                    // the stack are removed right after the morph view is added.
                                    MonoBehaviourSingleton<SHGUI>.Instance.viewQueue.RemoveAll(v => v is SHGUIcommanderview);

                                    APPmorph appdestroy = new APPmorph();
                                    appdestroy.PunchIn(1f);
                                    // After the morph, everything is killed, leftover commander
                                    // views are cleared, and the next queued view (if any) is
                                    // shown.
                                    appdestroy.OnMorphFinished = () =>
                                    {
                                        MonoBehaviourSingleton<SHGUI>.Instance.viewQueue.RemoveAll(v => v is SHGUIcommanderview);
                                        MonoBehaviourSingleton<SHGUI>.Instance.KillAll();
                                        MonoBehaviourSingleton<SHGUI>.Instance.views.RemoveAll(v => v is SHGUIcommanderview);

                                        MonoBehaviourSingleton<SHGUI>.Instance.PopViewFromQueue();
                                    };
                                    MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(appdestroy);
                                    MonoBehaviourSingleton<SHGUI>.Instance.views.RemoveAll(v => v is SHGUIcommanderview);
                                })
                            .SetListLink(createdView)
                            .SetData(viewBuffor)
                            .SetRightPanelView(CreateExploitUpdatingView());

                        // The button text is rebuilt from its prefix with the item suffix,
                        // replacing the text given to the constructor.
                        button.ButtonText = button.prefix + "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                        button.RefreshText();

                        button.AddDescriptionLikeUpdatedOrNew();

                        createdView.AddButtonView(button);
                    }
                }
                else if (type == "reboot")
                {
                    var appLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.app.05.APP");
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    viewBuffor = appLocalized.ToString() + " " + buttonName + " " + Random.Range(0, 3000);
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                            , x =>
                            {
                                // Reboot resets the story progress first, then launches the
                                // FirstLaunch level.
                                SaveManager.Instance.ResetStory();
                                MonoBehaviourSingleton<SHGUI>.Instance.LaunchLevelViaApp("FirstLaunch");
                            })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);

                    createdView.AddButtonView(button);
                }
                else if (type == "endless")
                {
                    var appLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.app.05.APP");
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    viewBuffor = appLocalized.ToString() + " " + buttonName + " " + Random.Range(0, 3000);
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                            , x =>
                            {
                                SaveManager.Instance.ResetStory();
                                // The endless item also resets story progress before launching its
                                // fixed level.
                                MonoBehaviourSingleton<SHGUI>.Instance.LaunchLevelAppTunnels("LevelTest#59 LabEndless2");
                            })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);

                    createdView.AddButtonView(button);
                }
                else if (type == "last")
                {
                    // The "last" item is hidden only when both dontShowPlayLast and exploitExists
                    // are set.
                    if (dontShowPlayLast && exploitExists)
                    {
                    }
                    else
                    {
                        // "highestfinishedLevel" holds a UniqueSHName. The item is skipped only
                        // when that level's ID is at or past the exploit level's ID, no exploit
                        // button exists yet, and the saved tags contain 1337.
                        var curLevel = (string) SaveManager.Instance.GetValue("highestfinishedLevel", null);
                        if(curLevel != null)
                        {
                            var levelfromsettings = LevelSetup.GetLevelInfoByUniqueSHName(curLevel);
                            var exploitLevel = LevelSetup.GetLevelInfoByUniqueSHName(LocalizationAccessHelperExtensions.T("GameData.Story.Level.name.HACKERG_LVL"));
                            

                            if (levelfromsettings.ID>= exploitLevel.ID && !exploitExists)
                            {
                                if (SaveManager.Instance.GetTags().Contains(1337))
                                {
                                    // continue skips the rest of this iteration, including the
                                    // placeholder and download steps at the end of the loop.
                                    continue;
                                }
                            }

                            
                        }

                        // Builds a normal level button for LevelSetup.GetNewLevelInfo() under a
                        // custom name, then overrides its activation below to play a clip before
                        // launching that level.
                        PrepareLevelCommanderButtonForLevel(ref button, LevelSetup.GetNewLevelInfo(), createdView, "superhot.exe");
                        button.ButtonText = button.prefix + "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                        button.RefreshText();

                        button.AddDescriptionLikeUpdatedOrNew();

                        button
                            .SetOnActivate(x =>
                            {
                                MonoBehaviourSingleton<AudioManager>.Instance.PlayTerminalClip(AudioManager.AudioClips["SUPERGOT.EXE"], 0.2f);

                                MonoBehaviourSingleton<SHGUI>.Instance.LaunchLevelAppTunnels(LevelSetup.GetNewLevelInfo());
                            });

                        // Outside queue mode the text is replaced with the padded localized name
                        // alone, without any "│" suffix. In queue mode the prefix plus item suffix
                        // set above is kept.
                        if (AddToQueueMode == false)
                        {
                            button.ButtonText = buttonName;
                        }

                        button.RefreshText();
                        createdView.AddButtonView(button);
                    }
                }
                else if (type == "vid")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    var vidLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.vid.06.VID");
                    viewBuffor = vidLocalized.ToString() + " " + buttonName + " " + Random.Range(0, 3000);
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                            , x =>
                            {
                                // vid, wir, art and artcent items read their extra attribute
                                // (vidname, wirname, artname) only when activated, so a missing
                                // attribute fails when the button is pressed, not while the menu
                                // is built.
                                MonoBehaviourSingleton<SHGUI>.Instance.ShowVideo(node.Attribute("vidname").Value.ToString());
                            })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);

                    createdView.AddButtonView(button);
                }
                else if (type == "wir")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    var wirLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.wir.07.WIR");
                    viewBuffor = wirLocalized.ToString() + " " + buttonName + " " + Random.Range(0, 3000);
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                            , x =>
                            {
                                MonoBehaviourSingleton<SHGUI>.Instance.ShowWiresSchem(node.Attribute("wirname").Value.ToString());
                            })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);

                    createdView.AddButtonView(button);
                }
                else if (type == "art")
                {
                    var appLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.app.05.APP");
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    viewBuffor = appLocalized.ToString() + " " + buttonName + " " + Random.Range(0, 3000);
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                            , x =>
                            {
                                MonoBehaviourSingleton<SHGUI>.Instance.ShowArtFile(LocalizationAccessHelperExtensions.T(node.Attribute("name").Value).ToString(), node.Attribute("artname").Value.ToString());
                            })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);

                    createdView.AddButtonView(button);
                }
                else if (type == "artcent")
                {
                    var appLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.app.05.APP");
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    viewBuffor = appLocalized.ToString() + " " + buttonName + " " + Random.Range(0, 3000);
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                            , x =>
                            {
                                // Same as "art" except for the extra true argument passed to
                                // ShowArtFile.
                                MonoBehaviourSingleton<SHGUI>.Instance.ShowArtFile(LocalizationAccessHelperExtensions.T(node.Attribute("name").Value).ToString(), node.Attribute("artname").Value.ToString(), true);
                            })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);

                    createdView.AddButtonView(button);
                }
                else if (type == "storylevels")
                {
                    // Story levels are added to this view, which AppendLevelData also puts into
                    // SHGUI.views. LockUnfinishedLevels then reads the buttons through SHGUI's
                    // interactable view. It runs before the story is finished, and always inside a
                    // challenge.
                    AppendLevelData(createdView, LevelSetup.Levels, isChallenge);
                    if (!(bool)SaveManager.Instance.GetValue("storyFinished", false) || GameplayModifiers.CurrentChallenge != null)
                    {
                        LockUnfinishedLevels();
                    }
                }
                else if (type == "endlesslevels")
                {
                    // Opening the endless list clears the global "new endless" flag and removes
                    // the blinking marker from the ENDLESS folder button remembered during an
                    // earlier build.
                    LevelSetup.newEndlessUnlocked = false;
                    if (EndlessUpdateButton != null)
                        EndlessUpdateButton.RemoveBlinkingNewView();
                    AppendLevelData(createdView, LevelSetup.EndlessLevels);
                    CheckEndlessAvaliability(createdView, LevelSetup.EndlessLevels);
                }
                else if (type == "modslist")
                {
                    // First() throws if GameData has no Mods element. Only the first one is used.
                    AppendGameDataListFromNode(createdView, GameData.Descendants("Mods").First());
                }
                else if (type == "challengelist")
                {
                    // Uses only the first Challenges element in GameData.
                    PrepareChallengesList(createdView, GameData.Descendants("Challenges").First());
                }
                else if (type == "replaylist")
                {
                    AppendReplayList(createdView);
                }

                // The types from here down are tested with separate if statements instead of the
                // else-if chain above. Since none of them match an earlier type, each element
                // still produces at most one button.
                if (type == "deactivate")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    viewBuffor = StringScrambler.GetScrambledSimply(LocalizationAccessHelperExtensions.T(node.Value).ToString());
                    // On highlight, appends the first 12 characters of every active mod button in
                    // the interactable view to the panel text. This assumes each such ButtonText
                    // is at least 12 characters long.
                    void OnHighlight()
                    {
                        var childrenWithMods = MonoBehaviourSingleton<SHGUI>.Instance.GetInteractableView().children
                            .Where(c => c is SHGUIcommanderbutton && (c as SHGUIcommanderbutton).AssignedModifier != null && (c as SHGUIcommanderbutton).Active);

                        foreach (var childButton in childrenWithMods)
                        {
                            button.data += (childButton as SHGUIcommanderbutton).ButtonText.Substring(0, 12) + "\n";
                        }
                    }
                    button = new SHGUIcommanderbutton(buttonName, 'w')
                        .SetListLink(createdView)
                        .SetData(viewBuffor)
                        .SetOnActivate(x =>
                        {

                            // Turns off every mod button in the interactable view. Each mod's save
                            // flag, keyed by the modifier field name, is set to false, and the
                            // save is written once after the loop.
                            var children = MonoBehaviourSingleton<SHGUI>.Instance.GetInteractableView().children
                                .Where(c => c is SHGUIcommanderbutton && (c as SHGUIcommanderbutton).AssignedModifier != null);

                            foreach (SHGUIcommanderbutton childButton in children)
                            {
                                SaveManager.Instance.SaveData[childButton.AssignedModifier.Name] = false;
                                childButton.SetActive(false);
                            }

                            SaveManager.Instance.Save();
                            // The panel text is reset to the plain localized text and the button
                            // is re-highlighted after deactivation.
                            button.data = LocalizationAccessHelperExtensions.T(node.Value);
                            button.highlighted = true;
                        })
                        .SetOnHighlight(OnHighlight)
                        .SetOnDeHighlight(() =>
                        {
                            // Restoring the text on de-highlight keeps the names appended by
                            // OnHighlight from piling up across repeated highlights.
                            button.data = LocalizationAccessHelperExtensions.T(node.Value);
                        });

                    createdView.AddButtonView(button);
                }



                if (type == "web")
                {
                    var linkSuffix = LocalizationAccessHelperExtensions.T("piOsMenu.link.08.LINK");
                    buttonName += linkSuffix;
                    viewBuffor = StringScrambler.GetScrambledSimply(LocalizationAccessHelperExtensions.T(node.Value).ToString());
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                            , null)
                        .SetListLink(createdView)
                        .SetData(viewBuffor);

                    // The url attribute is required. A "[USER_ID]" placeholder is replaced with
                    // the id cached by KillstagramIdManager, which Awake also asks for. No
                    // activation action is set here.
                    button.Url = node.Attribute("url").Value;

                    if (button != null && button.Url.Contains("[USER_ID]"))
                    {
                        button.Url = button.Url.Replace("[USER_ID]", KillstagramIdManager.Instance.GetCachedKillstagramId());
                    }


                    createdView.AddButtonView(button);
                }

                if (type == "softReset")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    viewBuffor = StringScrambler.GetScrambledSimply(LocalizationAccessHelperExtensions.T(node.Value).ToString());
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                        , x =>
                        {
                            MonoBehaviourSingleton<SHGUI>.Instance.LaunchAppByName("APPSoftReset");
                        })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);


                    createdView.AddButtonView(button);
                }

                if (type == "hideUI")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    // The initial text reads "Hide UI: OFF" or "Hide UI: ON" through the
                    // scrambler. After a toggle, the text is set directly without scrambling.
                    viewBuffor = StringScrambler.GetScrambledSimply("Hide UI:" + (MainDebug.hideUI == false ? " OFF" : " ON"));
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                        , x =>
                        {
                            // Flips MainDebug.hideUI and rewrites the panel text of the activated
                            // button x, then refreshes its panel.
                            MainDebug.hideUI = !MainDebug.hideUI;
                            x.SetData("Hide UI: " + (MainDebug.hideUI == false ? "OFF" : "ON"));
                            x.RefreshRightPanel();
                        })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);


                    createdView.AddButtonView(button);
                }

                if (type == "Controls")
                {
                    // Controls, Graphics, Physic and Audio items use the folder suffix but launch
                    // a settings app instead of opening a nested view.
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_FOLDER8CHARS");
                    viewBuffor = StringScrambler.GetScrambledSimply(LocalizationAccessHelperExtensions.T(node.Value).ToString());
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                        , x =>
                        {
                            MonoBehaviourSingleton<SHGUI>.Instance.LaunchAppByName("APPControlsSettings");
                        })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);


                    createdView.AddButtonView(button);
                }

                if (type == "Graphics")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_FOLDER8CHARS");
                    viewBuffor = StringScrambler.GetScrambledSimply(LocalizationAccessHelperExtensions.T(node.Value).ToString());
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                            , x =>
                            {
                                MonoBehaviourSingleton<SHGUI>.Instance.LaunchAppByName("APPGraphicsSettings");
                            })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);


                    createdView.AddButtonView(button);
                }

                if (type == "Physic")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_FOLDER8CHARS");
                    viewBuffor = StringScrambler.GetScrambledSimply(LocalizationAccessHelperExtensions.T(node.Value).ToString());
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                            , x =>
                            {
                                MonoBehaviourSingleton<SHGUI>.Instance.LaunchAppByName("APPPhysicSettings");
                            })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);


                    createdView.AddButtonView(button);
                }

                if (type == "Audio")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_FOLDER8CHARS");
                    viewBuffor = StringScrambler.GetScrambledSimply(LocalizationAccessHelperExtensions.T(node.Value).ToString());
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                            , x =>
                            {
                                MonoBehaviourSingleton<SHGUI>.Instance.LaunchAppByName("AppAudioSettings");
                            })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);


                    createdView.AddButtonView(button);
                }
                
                if (type == "defaultGodmode")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    viewBuffor = StringScrambler.GetScrambledSimply("GodMode:" + (MainDebug.defaultGodmode == false ? " OFF" : " ON"));
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                            , x =>
                            {
                                // Flips MainDebug.defaultGodmode and rewrites the panel text of
                                // the activated button x, in the same way as the hideUI toggle.
                                MainDebug.defaultGodmode = !MainDebug.defaultGodmode;
                                x.SetData("GodMode : " + (MainDebug.defaultGodmode == false ? "OFF" : "ON"));
                                x.RefreshRightPanel();
                            })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);


                    createdView.AddButtonView(button);
                }

                if (type == "settingReset")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    viewBuffor = StringScrambler.GetScrambledSimply(LocalizationAccessHelperExtensions.T(node.Value).ToString());
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                        , x =>
                        {
                            MonoBehaviourSingleton<SHGUI>.Instance.LaunchAppByName("APPResetStory");
                        })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);


                    createdView.AddButtonView(button);
                }

                if (type == "settingUnlock")
                {
                    buttonName += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
                    viewBuffor = StringScrambler.GetScrambledSimply(LocalizationAccessHelperExtensions.T(node.Value).ToString());
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                        , x =>
                        {
                            MonoBehaviourSingleton<SHGUI>.Instance.LaunchAppByName("APPUnlockEverything");
                        })
                        .SetListLink(createdView)
                        .SetData(viewBuffor);


                    createdView.AddButtonView(button);
                }

                if (type == "attracktMode")
                {
                    // The attract-mode row uses a fixed "│>------<" suffix, the same suffix mod
                    // rows get, and shows its state through SetActive.
                    buttonName += "│>------<";
                    viewBuffor = StringScrambler.GetScrambledSimply(LocalizationAccessHelperExtensions.T(node.Value).ToString());
                    button = new SHGUIcommanderbutton(buttonName, 'w'
                            , null)
                        .SetListLink(createdView)
                        .SetData(viewBuffor);

                    // A separate local holds this button because button is declared outside the
                    // loop and is reassigned by later elements. The lambda must keep pointing at
                    // this row.
                    var attractButton = button;
                    button.SetOnActivate(x =>
                    {
                        // Inverts the saved "attractBlackBg" value (default false) and mirrors the
                        // new value onto the button's active state.
                        SaveManager.Instance.SaveData["attractBlackBg"] = !(bool) SaveManager.Instance.GetValue("attractBlackBg", false);
                        attractButton.SetActive((bool) SaveManager.Instance.GetValue("attractBlackBg", false));
                    });
                    
                    button.SetActive((bool) SaveManager.Instance.GetValue("attractBlackBg", false));
                    createdView.AddButtonView(button);
                }

                // Replaces a "[RANDOM_TIME_PUN]" placeholder in the panel text with a random pun
                // from GameData, which GetRandomTimepun reparses on each call.
                if (button != null && button.data.Contains("[RANDOM_TIME_PUN]"))
                {
                    button.data = button.data.Replace("[RANDOM_TIME_PUN]", GetRandomTimepun());
                }

                // Downloadable items get random timings scaled by downloadSpeed. Separators get
                // the fixed pair 3.5 and 0.0001 instead.
                if (button != null && ShouldBeDownloaded(node, downloadedTags))
                {
                    if (type != "separator")
                        MarkButtonAsDownloadable(button, downloadSpeed);
                    else 
                    {
                        button.MarkAsDownloadable(3.5f, 0.0001f);
                    }
                }
            }

        }

        // In direct mode, runs the current button's highlight handler once so its panel content is
        // prepared before the view appears. Queued views skip this.
        if (createdView.buttons[createdView.currentButton].OnHighlight != null && AddToQueueMode == false)
        {
            createdView.buttons[createdView.currentButton].OnHighlight();
        }

        // The level and mod lists are already on the stack for their lock passes; added once.
        MonoBehaviourSingleton<SHGUI>.Instance.views.Remove(createdView);

        // A queued view is placed just once. AddToQueueMode is reset, so later folder views built
        // by this menu go on top.
        if (AddToQueueMode == false)
        {
            MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(createdView);
        }
        else
        {
            MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(createdView);
            AddToQueueMode = false;
        }
    }

    /// <summary>
    /// Both timings are random and scaled by the multiplier: the first in 0.5–3, the second in 3–6.
    /// With a multiplier of 2 they fall in 1–6 and 6–12.
    /// </summary>
    void MarkButtonAsDownloadable(SHGUIcommanderbutton b, float downloadSpeedMultiplier = 1f)
    {
        if (b == null) return;
        b.MarkAsDownloadable(Random.Range(0.5f, 3f) * downloadSpeedMultiplier, Random.Range(3f, 6f) * downloadSpeedMultiplier);
    }


    /// <summary>
    /// Builds the right-panel animation for the exploit button: a 32x19 flat view whose timeline
    /// runs its phases in the order they are added. There is a 1 s progress bar appearance, a 10 s
    /// fill, a 0.5 s completion, a 2 s centered "updated" notice and a 2 s readme text.
    /// </summary>
    SHGUIFlatView CreateExploitUpdatingView()
    {

        SHGUIFlatView updateView = new SHGUIFlatView(0, 1, 32, 19);
        // The view and its timeline only advance while visible, so the sequence plays while the
        // panel is shown.
        updateView.UpdateOnlyWhenVisible = true;

        SHGUIanimationtimeline timeline = updateView.AddSubView(new SHGUIanimationtimeline()) as SHGUIanimationtimeline;
        timeline.UpdateOnlyWhenVisible = true;
        SHGUIprogressbar progressView = null;


        timeline.NewPhase()
            //Downloading
            .OnStart(() =>
            {
                // The progress bar is created when the first phase starts. The later phases
                // capture progressView and rely on it already existing.
                progressView = timeline.AddSubView(new SHGUIprogressbar(0, 7, 29, LocalizationAccessHelperExtensions.T("DOWNLOADING"), "")) as SHGUIprogressbar;
                progressView.overrideFadeInSpeed = float.MaxValue;
            })
            .OnUpdate(() => {

            })
            .EndAfter(1f);
            
        SHGUIanimationphase phase1_5 = timeline.NewPhase();
        phase1_5.OnStart(() => {

        })
        .OnUpdate(() => {
            // The bar follows the phase's own progress, going from empty to full over the 10 s
            // phase.
            progressView.currentProgress = phase1_5.GetProgress();
        })
        .EndAfter(10f);

        timeline.NewPhase()
            //Done
            .OnStart(() => {
                progressView.currentProgress = 1f;
                progressView.labelView.hidden = true;
            })
            .OnUpdate(() => {

            })
            .EndAfter(0.5f);

        SHGUItext updatedViewText = null;
        SHGUIframe updatedViewFrame = null;
        string crackUpdatedText = LocalizationAccessHelperExtensions.T("piOsMenu.01.SUPERHOT_EXE_UPDATED");

            timeline.NewPhase()
            //Updated notice
            .OnStart(() =>
            {
                progressView.Kill();

                // Centers the notice in 32 columns: a 20-character text gives left = 16 − 10 = 6,
                // and the frame spans 5 to 27 around row 8.
                int left = 16 - (crackUpdatedText.Length / 2);

                updatedViewFrame = timeline.AddSubView(new SHGUIframe(left - 1, 7, left + crackUpdatedText.Length + 1, 9, 'z')) as SHGUIframe;
                updatedViewText = timeline.AddSubView(new SHGUItext(crackUpdatedText, 16 - (crackUpdatedText.Length / 2), 8, 'z')) as SHGUItext;

                // Marks drawing as finished as soon as the notice is shown, before the last readme
                // phase.
                updateView.HasDrawingFinished = true;
            })
            .OnUpdate(() => {

            })
            .EndAfter(2f);
            
        SHGUItext readmeView = null;

        timeline.NewPhase()
            //Beta version notice
            .OnStart(() =>
            {
                // Kills the bar again along with the notice views before the readme text is added
                // and centered for a 32-character line.
                progressView.Kill();
                updatedViewFrame.Kill();
                updatedViewText.Kill();

                readmeView = timeline.AddSubView(new SHGUItext(LocalizationAccessHelperExtensions.T("FolderStructure.Data.item.PROUDLY_PRESENTS___BETA_VERSION"), 0, 0)) as SHGUItext;

                readmeView.CenterTextForLineLength(32);
            })
            .OnUpdate(() => {

            })
            .EndAfter(2f);

        return updateView;
    }

    /// <summary>
    /// Adds one replay button per entry of the complete replay list. Each button is built through
    /// the ref parameter, which is reassigned on every pass.
    /// </summary>
    private void AppendReplayList(SHGUIcommanderview l)
    {
        SHGUIcommanderbutton button = null;
        foreach (var spec in Utilities.Replays.ReplayManager.Instance.GetCompleteReplayList())
        {
            PrepareReplayCommanderButton(ref button, new FileInfo(spec.Path), spec.LevelName, l);
            l.AddButtonView(button);
        }
    }

    private void PrepareReplayCommanderButton(ref SHGUIcommanderbutton b, FileInfo fileInfo, string sceneName, SHGUIcommanderview l)
    {
        // The file name is padded or cut to exactly 12 characters: "run01.rpl" gets 3 spaces,
        // "averylongreplay" becomes "averylongrep".
        string buttonText = fileInfo.Name;
        for (; buttonText.Length < 12; buttonText += " ")
            ;

        if (buttonText.Length > 12)
            buttonText = buttonText.Substring(0, 12);

        buttonText += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");
        string replayOfLevelText = LocalizationAccessHelperExtensions.T("piOsMenu.replayOfLevelText.09.REPLAY_OF_LEVEL_N_0_N_NRECORDED");
        // The localized template receives the level name as {0} and the file's last-access time in
        // UTC as {1}.
        string viewDescription = string.Format(replayOfLevelText, sceneName, fileInfo.LastAccessTimeUtc);
        b = new SHGUIcommanderbutton(buttonText, 'w')
            .SetListLink(l)
            .SetData(viewDescription);
        b.LevelToBeLoaded = sceneName;

        var replayPrefix = LocalizationAccessHelperExtensions.T("piOsMenu.rpl.10.RPL");
        // AdditionalComponent carries the localized replay prefix joined to the full, uncut file
        // name.
        b.AdditionalComponent = replayPrefix + fileInfo.Name;

        b.SetOnActivate(x =>
        {
            // The level is resolved from the scene name at activation time and set as
            // LevelSetup.CurrentLevelInfo before launching with the flags true, false.
            var levelInfo = LevelSetup.GetLevelInfoBySceneFileName(sceneName);
            LevelSetup.CurrentLevelInfo = levelInfo;

            MonoBehaviourSingleton<SHGUI>.Instance.LaunchLevelAppTunnels(levelInfo, true, false);
        });
    }

    /// <summary>
    /// Adds a button for each non-intermission level. In a challenge, levels flagged
    /// IgnoreInChallenges or excluding the current challenge ID are left out. The list is then
    /// added to SHGUI.views so the lock passes can reach its buttons.
    /// </summary>
    void AppendLevelData(SHGUIcommanderview l, List<LevelInfo> levels, bool isChallenge = false)
    {
        SHGUIcommanderbutton button = null;
        foreach (var element in levels)
        {
            if (element.IsIntermission) continue;
            if (GameplayModifiers.CurrentChallenge != null)
            {
                if (element.IgnoreInChallenges || element.ExcludeFromChallenges.Contains(GameplayModifiers.CurrentChallenge.ID))
                    continue;
            }
            PrepareLevelCommanderButtonForLevel(ref button, element, l, string.Empty, isChallenge);
            l.AddButtonView(button);
        }
        MonoBehaviourSingleton<SHGUI>.Instance.views.Add(l);
    }

    void PrepareLevelCommanderButtonForLevel(ref SHGUIcommanderbutton b, LevelInfo element, SHGUIcommanderview l, string customName = "", bool isChallenge = false)
    {
        // A level whose SceneFileName is "foo" becomes a locked divider row of dashes with empty
        // panel text and a no-op action. It returns before any level data is attached.
        if (element.SceneFileName == "foo")
        {
            var dividerText = "------------";
            dividerText += "│";
            dividerText += "--------";
            var dividerData = string.Empty;
            b = new SHGUIcommanderbutton(dividerText, 'w'
            , x =>
            {
            })
                .SetListLink(l)
                .SetData(dividerData);
            b.SetLocked(true);

            return;
        }

        // A custom name takes precedence over UniqueSHName. Either is padded or cut to 12
        // characters before the level suffix is added.
        var buttonText = customName == string.Empty ? element.UniqueSHName : customName;
        for (; buttonText.Length < 12; buttonText += " ")
            ;

        if (buttonText.Length > 12)
            buttonText = buttonText.Substring(0, 12);


        var mapstring = "│" + LocalizationAccessHelperExtensions.T("MENU_LEVEL8CHARS");


        buttonText += mapstring;

        // The panel text is built from the level's tags through the LevelInfo overload of
        // PrepareLevelDescription.
        string randomWordsForMap = PrepareLevelDescription(element.Tags.ToList(), element);

        var gTime = -1f;
        float bTime = -1f;

        if(element.gameTimePar != -1f)
        {
            var levelTime = element.LoadLevelTime();
            bTime = levelTime.gameTime;
        }


        b = new SHGUIcommanderbutton(buttonText, 'w'
            , null)
            .SetListLink(l)
            .SetData(randomWordsForMap);

        // LevelToBeLoaded (scene file) and LevelToBeLoadedName (unique name) are what the lock
        // passes and the intermission helpers match buttons on.
        b.LevelToBeLoaded = element.SceneFileName;
        b.LevelToBeLoadedName = element.UniqueSHName;

        var additionalComponent = element.AdditionalComponent;
        if(additionalComponent != null)
        {
            b.AdditionalComponent = additionalComponent;
        }


        if (!isChallenge)
        {
            // Outside challenges, a "cracked" notification is added only when the level has
            // secrets and all of them are found.
            if(element.Secrets > 0)
            {
                if(element.SecretsFound() == element.Secrets)
                {
                    b.AddScrollingNotification(LocalizationAccessHelperExtensions.T("MENU_CRACKED8CHARS"), false);
                }
            }
        }
        else
        {
            // In a challenge, a stored time under the challenge's par adds the red-time
            // notification. Par 12.0 with a stored 10.5 qualifies. A time at or over par has a 5%
            // chance of a nagging line. Without a par, no notification is added.
            if (element.LevelTime.challengesTime.ContainsKey(GameplayModifiers.CurrentChallenge.ID))
            {
                var timeFromMemory = element.LevelTime.challengesTime[GameplayModifiers.CurrentChallenge.ID];
                float redThres = 0f;
                if (element.ChallengesTimesPars.ContainsKey(GameplayModifiers.CurrentChallenge.ID))
                {
                    redThres = element.ChallengesTimesPars[GameplayModifiers.CurrentChallenge.ID];
                }

                if (redThres > 0f)
                {
                    if (timeFromMemory < redThres)
                    {
                        b.AddScrollingNotification(LocalizationAccessHelperExtensions.T("MENU_REDTIME8CHARS"), false);
                    }
                    else
                    {
                        if (Random.value > 0.95f)
                        {
                            b.AddScrollingNotification(naggingFlavours[Random.Range(0, naggingFlavours.Length)], true);
                        }
                    }
                }
            }
        }



        b.SetOnActivate(x =>
        {
            // The level is looked up again by unique name when activated, falling back to the
            // scene file name, so the launch uses LevelSetup's current LevelInfo.
            var levelFromMemory = LevelSetup.GetLevelInfoByUniqueSHName(element.UniqueSHName);
            if (levelFromMemory == null)
                levelFromMemory = LevelSetup.GetLevelInfoBySceneFileName(element.SceneFileName);

            LevelSetup.CurrentLevelInfo = levelFromMemory;

            bool startPlaying = true;

            MonoBehaviourSingleton<SHGUI>.Instance.LaunchLevelAppTunnels(levelFromMemory, startPlaying);
        });
    }

    /// <summary>
    /// Lists challenges from the given node. The challenge data is refreshed and any active
    /// challenge is reset first, so progress and lock state are computed outside challenge mode.
    /// </summary>
    void PrepareChallengesList(SHGUIcommanderview l, XElement baseNode = null)
    {
        LevelSetup.RefreshChallengeData();
        if (GameplayModifiers.CurrentChallenge != null)
        {
            GameplayModifiers.ResetChallenge();
        }

        string viewBuffor = string.Empty;
        SHGUIcommanderbutton button = null;
        foreach (var element in baseNode.Elements())
        {
            bool unlocked = true;
            // The unpadded localized name is kept for the level-list node built on activation.
            // challengeName itself is padded and may be scrambled.
            string challengeName = LocalizationAccessHelperExtensions.T(element.Attribute("name").Value);

            var originalName = challengeName;

            int requiredChallenge = -1;
            int requiredChallengeProgress = -1;

            if(element.Attribute("unlockRequirementChallengeID") != null)
            {
                requiredChallenge = int.Parse(element.Attribute("unlockRequirementChallengeID").Value);
            }

            if (element.Attribute("unlockRequirementChallengeProgress") != null)
            {
                requiredChallengeProgress = int.Parse(element.Attribute("unlockRequirementChallengeProgress").Value);
            }

            // A lock requirement applies only when both requirement attributes exist. The
            // challenge is then unlocked when the required challenge's won count reaches the
            // value: 5 required with 4 won stays locked.
            if (requiredChallenge != -1 && requiredChallengeProgress != -1)
            {
                int previousWon = -1;
                int previousMax = -1;

                var requiredChallengeData = GameplayModifiers.AllChallenges.Find(c => c.ID == requiredChallenge);
                // GetChallengeProgress returns (max, won) through its out parameters in that
                // order. Only the won count is used here.
                requiredChallengeData.GetChallengeProgress(out previousMax, out previousWon);

                unlocked = previousWon >= requiredChallengeProgress;
            }

            // The "unlockEverything" save flag overrides every requirement.
            if ((bool) SaveManager.Instance.GetValue("unlockEverything", false))
            {
                unlocked = true;
            }

            for (; challengeName.Length < 12; challengeName += " ")
                ;

            if (unlocked == false)
            {
                challengeName = StringScrambler.GetScrambledString(challengeName, 0.9f, "▀▄█▌▐░▒▓■▪01 ");
            }

            // Scrambling happens after padding, so the cut to 12 characters is applied last.
            if (challengeName.Length > 12)
                challengeName = challengeName.Substring(0, 12);

            // Every challenge element needs an integer "id" attribute matching an entry in
            // GameplayModifiers.AllChallenges.
            var challengeID = int.Parse(element.Attribute("id").Value);
            var challengeData = GameplayModifiers.AllChallenges.Find(c => c.ID == challengeID);
            int challengeFinished, challengeWhole;
            int challengeFinishedTime, challengeWholeTime;
            challengeData.GetChallengeProgress(out challengeWhole, out challengeFinished);
            challengeData.GetChallengeRedTimesProgress(out challengeWholeTime, out challengeFinishedTime);

            challengeName += "│" + LocalizationAccessHelperExtensions.T("MENU_FOLDER8CHARS");
            button = new SHGUIcommanderbutton(challengeName, 'w'
                    , null)
                .SetListLink(l);

            
            if (unlocked == true)
            {
                viewBuffor = LocalizationAccessHelperExtensions.T(element.Value);
                var finishedLevelsLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.finishedLevels.11.FINISHED_LEVELS__0__1");
                viewBuffor += string.Format("\n\n" + finishedLevelsLocalized + "\n", challengeFinished, challengeWhole);
                var achivedRedTimesLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.achievedRedTimes.12.ACHIEVED_RED_TIMES__0__1");
                // The red-time line appears only when the challenge has red times, and never for
                // challenge IDs 7 and 8. Their red-time counts still enter the percentage below.
                if (challengeWholeTime > 0 && challengeData.ID != 7 && challengeData.ID != 8)
                    viewBuffor += string.Format(achivedRedTimesLocalized + "\n", challengeFinishedTime, challengeWholeTime);

                // Combines levels and red times: 6 of 10 finished and 2 of 10 red gives 8/20 =
                // 40%. The padding keeps each notification 8 characters wide: "----5%->",
                // "---40%->", "--100%->".
                float percentage = ((float)challengeFinished + challengeFinishedTime) / ((float)challengeWhole + challengeWholeTime) * 100f;
                int percentageClippedToInt = (int)percentage;
                var percentageString = percentageClippedToInt.ToString() + "%";
                if (percentageString.Length == 2)
                {
                    button.AddScrollingNotification("----" + percentageString + "->", false);
                }
                else if (percentageString.Length == 3)
                {
                    button.AddScrollingNotification("---" + percentageString + "->", false);
                }
                else if (percentageString.Length == 4)
                {
                    button.AddScrollingNotification("--" + percentageString + "->", false);
                }

                button
                    .SetOnActivate(x =>
                    {
                        // Activation sets the current challenge. Challenge 111 launches one level
                        // directly. Any other challenge copies the story "levels" node, renames it
                        // to the challenge name so the view path shows it, and builds it in
                        // challenge mode.
                        GameplayModifiers.CurrentChallenge = challengeData;

                        if (GameplayModifiers.CurrentChallenge.ID == 111)
                        {
                            MonoBehaviourSingleton<SHGUI>.Instance.LaunchLevelAppTunnels(LevelSetup.GetLevelInfoBySceneFileName("BeltatixAddictIntro_P"));
                        }
                        else
                        {
                            var levelsNode = new XElement(GetStoryLevelsNode());
                            levelsNode.Name = originalName;
                            CreateViewFromNode(levelsNode, null, null, 1f, true);
                        }

                    });
            }
            else
            {
                // Locked challenges show the locked suffix and a requirement message between two
                // 320-character glitch strings, naming the challenge to beat and how many of its
                // levels.
                button.SetLocked(true);

                button.ButtonText = button.prefix + "│" + LocalizationAccessHelperExtensions.T("MENU_LOCKED8CHARS");
                button.RefreshText();

                var beatLevelsInChallengeToUnlock = LocalizationAccessHelperExtensions.T("piOsMenu.beatLevelsInChallengeToUnlock.13.BEAT_0_LEVELS_IN_N_T_1_CHALLENGE");
                viewBuffor = StringScrambler.GetGlitchString(320) + "\n\n\t"
                    +
                    string.Format(beatLevelsInChallengeToUnlock, requiredChallengeProgress,
                        GameplayModifiers.AllChallenges.Find(c => c.ID == requiredChallenge).Name)
                    + "\n\n"
                    + StringScrambler.GetGlitchString(320);
            }

            button.SetData(viewBuffor);
            l.AddButtonView(button);
        }
    }

    /// <summary>
    /// Builds level and mod rows from a GameData node, defaulting to DATA.Root. Level rows use
    /// PrepareLevelCommanderButtonForXElement. Mod rows become toggle buttons bound to a bool field
    /// of GameplayModifiers. The list is then added to SHGUI.views.
    /// </summary>
    void AppendGameDataListFromNode(SHGUIcommanderview l, XElement baseNode = null)
    {
        bool isRoot = false;
        if (baseNode == null)
        {
            isRoot = true;
            baseNode = DATA.Root;
        }

        string viewBuffor = string.Empty;
        SHGUIcommanderbutton button = null;
        foreach (var element in baseNode.Elements())
        {
            var buttonName = string.Empty;
            if (element.Name.ToString() == "Level")
            {
                // An "intermission" attribute skips the level whatever its value. In a challenge,
                // an "ignoreInChallenges" attribute does the same.
                if (element.Attribute("intermission") != null)
                    continue;

                if (GameplayModifiers.CurrentChallenge != null)
                {
                    if (element.Attribute("ignoreInChallenges") != null)
                        continue;
                }

                PrepareLevelCommanderButtonForXElement(ref button, element, l);
                l.AddButtonView(button);
            }
            else if (element.Name.ToString() == "Mod")
            {

                buttonName = LocalizationAccessHelperExtensions.T(element.Attribute("name").Value).ToString();
                for (; buttonName.Length < 12; buttonName += " ");

                if (buttonName.Length > 12)
                    buttonName = buttonName.Substring(0, 12);

                var fields = typeof(GameplayModifiers).GetFields();

                var totalKills = (int)SaveManager.Instance.GetValue("totalKills", 0);

                bool isLocked = false;

                // A mod unlocks only when the story is finished and total kills reach
                // killsRequired. With 300 required and 320 kills, it is unlocked once the story is
                // done.
                if (int.Parse(element.Attribute("killsRequired").Value) <= totalKills && (bool)SaveManager.Instance.GetValue("storyFinished", false))
                {

                    string modNameHeader = "^^^^^^^^^^^^^^^^^^^^^^^^^^\n^^^^^^^^ " + LocalizationAccessHelperExtensions.T(element.Attribute("name").Value).ToUpper() + ".MOD\n^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^\n\n";
                    viewBuffor = StringScrambler.GetScrambledSimply(modNameHeader) +
                                  StringScrambler.GetScrambledSimply(LocalizationAccessHelperExtensions.T(element.Value).ToString()) +
                                  "\n\n" +
                                  StringScrambler.GetScrambledSimply(StringScrambler.longfiller +
                                                                     StringScrambler.longfiller +
                                                                     StringScrambler.longfiller +
                                                                     StringScrambler.longfiller);
                }
                else
                {

                    isLocked = true;

                    string randomEntities = string.Empty;
                    // Adds 0–9 random carets (Random.value × 10, truncated) that vary the locked
                    // text's layout.
                    for(int i=0;i<(int)(Random.value*10f);i++)
                    {
                        randomEntities += "^";
                    }
                    string encrypted = string.Empty;
                    // A killsRequired of zero or less shows the "finish story" message. Otherwise
                    // the remaining kill count is shown: 500 required with 320 kills shows 180.
                    if (int.Parse(element.Attribute("killsRequired").Value) <= 0)
                    {
                        var lockedLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.finishStoryModeToUnlock0.14.LOCKED");
                        var finishLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.finishStoryModeToUnlock1.15.FINISH");
                        var storyModeLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.finishStoryModeToUnlock2.16.STORY_MODE");
                        var toUnlockLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.finishStoryModeToUnlock3.17.TO_UNLOCK");

                        encrypted =
                            "^^^^^^^^^^^^^^^^^^^^^"
                            + randomEntities
                            + StringScrambler.filler
                            + "^^"
                            + lockedLocalized
                            + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^"
                            + randomEntities + "^^^^^^^^^^^"
                            + randomEntities + ""
                            + randomEntities + "^^^^^^^"
                            + randomEntities + ""
                            + randomEntities + "^^^^^^^^^"
                            + finishLocalized+" ^^^^^^^"
                            + randomEntities
                            + randomEntities+" "+storyModeLocalized+" ^^^^^^"
                            + randomEntities + "^^^^^"
                            + StringScrambler.filler
                            + "^^^^^^^^^^^^^^^^^^^^ "+toUnlockLocalized+"^^^^^^^^^^^^^^^^^"
                            + randomEntities + ""
                            + StringScrambler.filler
                            + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";
                    }
                    else
                    {
                        var lockedLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.finishScoreMoreKillsToUnlock0.18.LOCKED");
                        var scoreLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.finishScoreMoreKillsToUnlock1.19.SCORE");
                        var moreKillsLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.finishScoreMoreKillsToUnlock2.20.MORE_KILLS");
                        var toUnlockLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.finishScoreMoreKillsToUnlock3.21.TO_UNLOCK");

                        encrypted =
                            "^^^^^^^^^^^^^^^^^^^^^"
                            + randomEntities
                            + StringScrambler.filler
                            + "^^"
                            + lockedLocalized
                            + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^"
                            + randomEntities + "^^^^^^^^^^^"
                            + randomEntities + ""
                            + randomEntities + "^^^^^^^"
                            + randomEntities + ""
                            + randomEntities + "^^^^^^^^^^^^"
                            + scoreLocalized+" "+ (int.Parse(element.Attribute("killsRequired").Value) - totalKills) + randomEntities + randomEntities + " " + moreKillsLocalized + " ^^^^^^"
                            + randomEntities + "^^^^^"
                            + StringScrambler.filler
                            + "^^^^^^^^^^^^^^^^^^^^ "+toUnlockLocalized+"^^^^^^^^^^^^^^^^^"
                            + randomEntities + ""
                            + StringScrambler.filler
                            + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";
                    }

                    viewBuffor = StringScrambler.GetScrambledSimply(encrypted);
                    var originalName = buttonName;
                    // A locked mod's name is scrambled after padding and cutting, so the row keeps
                    // its 12-character width.
                    buttonName = StringScrambler.GetScrambledString(originalName, 0.9f, "▀▄█▌▐░▒▓■▪01 ");
                }

                buttonName += "│" + ">------<";

                button = new SHGUIcommanderbutton(buttonName, 'w'
                    , null)
                    .SetListLink(l)
                    .SetData(viewBuffor);
                // Binds the row to the public bool field of GameplayModifiers named by "boolName".
                // No such field leaves AssignedModifier null, and the next line reads its Name.
                button.AssignedModifier = fields.ToList().Find(field => field.FieldType == typeof(bool) && field.Name == element.Attribute("boolName").Value);

                button.SetLocked(isLocked);
                // The on/off state comes from the save under the modifier field's name, which is
                // the same key the deactivate item sets to false.
                button.SetActive((bool)SaveManager.Instance.GetValue(button.AssignedModifier.Name, false));

                l.AddButtonView(button);
            }
        }

        MonoBehaviourSingleton<SHGUI>.Instance.views.Add(l);

    }

    void Update()
    {
    }

    /// <summary>
    /// The XElement counterpart of PrepareLevelCommanderButtonForLevel, reading the name, scene, gt
    /// and addObject attributes instead of a LevelInfo.
    /// </summary>
    void PrepareLevelCommanderButtonForXElement(ref SHGUIcommanderbutton b, XElement element, SHGUIcommanderview l, string customName = "")
    {
        var buttonText = customName == string.Empty ? LocalizationAccessHelperExtensions.T(element.Attribute("name").Value) : customName;
        for (; buttonText.Length < 12; buttonText += " ")
            ;

        if (buttonText.Length > 12)
            buttonText = buttonText.Substring(0, 12);


        buttonText += "│" + LocalizationAccessHelperExtensions.T("MENU_ITEM8CHARS");

        var buttonElementRandomWordsForMap = PrepareLevelDescription(LocalizationAccessHelperExtensions.T(element.Value).ToString());


        var gTime = -1f;
        float bTime = -1f;
        // With a numeric "gt", GTime gets that value and BTime the saved game time of the level
        // found by scene. Without gt both stay −1. A non-numeric gt leaves gTime at 0, the value
        // TryParse writes on failure, and BTime at −1.
        if (element.Attribute("gt") != null)
        {
            if (float.TryParse(element.Attribute("gt").Value, out gTime))
            {
                var levelInfo = LevelSetup.GetLevelInfoBySceneFileName(element.Attribute("scene").Value);
                var levelTime = levelInfo.LoadLevelTime();

                bTime = levelTime.gameTime;
            }
        }

        b = new SHGUIcommanderbutton(buttonText, 'w'
                , null)
            .SetListLink(l)
            .SetData(buttonElementRandomWordsForMap);

        b.LevelToBeLoaded = element.Attribute("scene").Value;

        var additionalComponentAttribute = element.Attribute("addObject");
        if(additionalComponentAttribute != null)
        {
            b.AdditionalComponent = additionalComponentAttribute.Value;
        }

        b.LevelToBeLoadedName = LocalizationAccessHelperExtensions.T(element.Attribute("name").Value);
        b.GTime = gTime;
        b.BTime = bTime;

        b
            .SetOnActivate(x =>
            {
                // The level is looked up again by localized name when activated, falling back to
                // the scene attribute, and set as LevelSetup.CurrentLevelInfo before launch.
                var levelFromMemory = LevelSetup.GetLevelInfoByUniqueSHName(LocalizationAccessHelperExtensions.T(element.Attribute("name").Value));
                if (levelFromMemory == null)
                    levelFromMemory = LevelSetup.GetLevelInfoBySceneFileName(element.Attribute("scene").Value);

                LevelSetup.CurrentLevelInfo = levelFromMemory;

                bool startPlaying = true;

                MonoBehaviourSingleton<SHGUI>.Instance.LaunchLevelAppTunnels(levelFromMemory, startPlaying);
            });
    }


    /// <summary>
    /// Builds a level's panel text from its tag keywords. Levels with a time, secrets, or an active
    /// challenge get layered filler with a time section and a secret line. Others get a
    /// 576-character glitch string with 25 keywords. The keyword list must hold at least one entry
    /// to be indexed.
    /// </summary>
    private string PrepareLevelDescription(List<string> dictionary, LevelInfo levelInfo)
    {
        levelInfo.LoadLevelTime();

        if (levelInfo.HaveLevelTime() || levelInfo.Secrets > 0 || GameplayModifiers.CurrentChallenge != null)
        {

            var randomEntities = string.Empty;
            // In a challenge, the text opens with 32 carets passed through the scrambler.
            if (GameplayModifiers.CurrentChallenge != null)
            {
                for (var i = 0; i < 32; i++)
                {
                    randomEntities += "^";
                }
                randomEntities = StringScrambler.GetScrambledSimply(randomEntities);
            }



            var leadingFiller = "^";
            // The filler length is 32 to 119 (int Range excludes the top), giving 33 to 120 carets
            // and 1 to 3 keywords: 70 → 2. These keywords are inserted before the filler is
            // scrambled. The middle and trailing fillers are scrambled first and get their
            // keywords afterwards.
            var fillerLength = Random.Range(32, 120);
            for (var i = 0; i < fillerLength; i++)
            {
                leadingFiller += "^";
            }
            for (var i = 0; i < fillerLength / 32; i++)
            {
                leadingFiller = leadingFiller.Insert(Random.Range(0, leadingFiller.Length - 1), dictionary[Random.Range(0, dictionary.Count)]);
            }



            var timeRed = "\n\n";

            if (GameplayModifiers.CurrentChallenge != null)
            {
                // With a stored challenge time, the red threshold is the challenge par, or else
                // the level's gameTimePar. ".00" drops the leading zero, so 9.456 shows as "9.46"
                // and 0.5 as ".50".
                if (levelInfo.LevelTime.challengesTime.ContainsKey(GameplayModifiers.CurrentChallenge.ID))
                {
                    timeRed += " " + GameplayModifiers.CurrentChallenge.Name + " " + LocalizationAccessHelperExtensions.T("MENU_CHALLENGECOMPLETED") + "\n\n";
                    var timeFromMemory = levelInfo.LevelTime.challengesTime[GameplayModifiers.CurrentChallenge.ID];
                    float redThres = 0f;
                    if (levelInfo.ChallengesTimesPars.ContainsKey(GameplayModifiers.CurrentChallenge.ID))
                    {
                        redThres = levelInfo.ChallengesTimesPars[GameplayModifiers.CurrentChallenge.ID];
                    }
                    else if (levelInfo.gameTimePar > 0f)
                    {
                        redThres = levelInfo.gameTimePar;
                    }

                    timeRed += " " + LocalizationAccessHelperExtensions.T("MENU_PERSONALBEST") + ": " + timeFromMemory.ToString(".00") + "s\n";
                    if (redThres > 0f)
                    {
                        if (timeFromMemory < redThres)
                        {
                            timeRed += " " + LocalizationAccessHelperExtensions.T("MENU_REDTIME") + ": " + redThres.ToString(".00") + "s\n\n";
                            timeRed += " " + LocalizationAccessHelperExtensions.T("MENU_REDTIMEACHIEVED") + "\n\n";
                        }
                        else
                        {
                            timeRed += " " + LocalizationAccessHelperExtensions.T("MENU_REDTIME") + ": " + redThres.ToString(".00") + "s\n\n";
                            timeRed += " " + LocalizationAccessHelperExtensions.T("MENU_REDTIMENOTACHIEVED") + "\n\n";
                        }
                    }
                    else
                    {
                        timeRed += "\n";
                    }
                }

                // timeRed still equal to "\n\n" means no stored challenge time, so the "not
                // completed" lines are added instead.
                if (timeRed == "\n\n")
                {
                    timeRed += " " + GameplayModifiers.CurrentChallenge.Name + " " + LocalizationAccessHelperExtensions.T("MENU_CHALLENGENOTCOMPLETED") + "\n";
                    timeRed += " " + LocalizationAccessHelperExtensions.T("MENU_CHALLENGENOTCOMPLETED2") + "\n\n";
                }

            }



            var middleFiller = StringScrambler.GetScrambledSimply(StringScrambler.filler);
            for (var i = 0; i < 10; i++)
            {
                middleFiller = middleFiller.Insert(Random.Range(0, middleFiller.Length - 1), dictionary[Random.Range(0, dictionary.Count)]);
            }

            string secretLine = string.Empty;
            // The secret line appears only outside challenges. It starts as "not cracked" and
            // switches to "cracked" when every secret is found.
            if(levelInfo.Secrets > 0 && GameplayModifiers.CurrentChallenge == null)
            {
                secretLine = "\n\n";
                secretLine += LocalizationAccessHelperExtensions.T("MENU_SECRETNOTCRACKED");
                secretLine += "\n\n";
                int secretsFound = levelInfo.SecretsFound();
                if(secretsFound > 0 && secretsFound == levelInfo.Secrets)
                {
                    secretLine = "\n\n";
                    secretLine += LocalizationAccessHelperExtensions.T("MENU_SECRETCRACKED");
                    secretLine += "\n\n";
                }
            }


            var trailingFiller = StringScrambler.GetScrambledSimply(StringScrambler.longfiller + StringScrambler.longfiller + StringScrambler.longfiller);
            for (var i = 0; i < 15; i++)
            {
                trailingFiller = trailingFiller.Insert(Random.Range(0, trailingFiller.Length - 1), dictionary[Random.Range(0, dictionary.Count)]);
            }

            // Outside challenges the time section is still just "\n\n" and is dropped, so a saved
            // level time only decides which layout is used.
            if (timeRed == "\n\n") timeRed = string.Empty;
            return randomEntities + StringScrambler.GetScrambledSimply(leadingFiller) + timeRed + middleFiller + secretLine + trailingFiller;
        }
        else
        {
            string glitchText = StringScrambler.GetGlitchString(576);
            int keywordCount = 25;

            for (var i = 0; i < keywordCount; i++)
            {
                glitchText = glitchText.Insert(Random.Range(0, glitchText.Length - 1), dictionary[Random.Range(0, dictionary.Count)]);
            }

            return glitchText;
        }
    }

    /// <summary>
    /// Keywords come from a comma-separated string. Split keeps empty entries, so "a,,b" gives
    /// three keywords, one of them empty, and the list is never empty.
    /// </summary>
    private string PrepareLevelDescription(string keywords)
    {
        string glitchText = StringScrambler.GetGlitchString(576);

        List<string> dictionary = keywords.Split(',').ToList();

        int keywordCount = 25;
        for (var i = 0; i < keywordCount; i++)
        {
            glitchText = glitchText.Insert(Random.Range(0, glitchText.Length - 1), dictionary[Random.Range(0, dictionary.Count)]);
        }

        return glitchText;
    }

    /// <summary>
    /// Returns the first "levels" element of DATA in document order. If there is none, indexing the
    /// empty list throws.
    /// </summary>
    XElement GetStoryLevelsNode()
    {
        var list = DATA.Root.Descendants("levels").ToList();
        var highestTagLevelsNode = list[0];
        return highestTagLevelsNode;
    }

    void FillLevelsList()
    {
        var gameDataAsset = Resources.Load("GameData") as TextAsset;
        var gameData = XDocument.Parse(gameDataAsset.text);
        var story = gameData.Descendants("Story");
        var levels = story.Descendants("Level");
    }

    /// <summary>
    /// Parses GameData again on each call and picks a random "pun" element. Its localized text is
    /// returned with every "|" turned into a line break: "A|B" becomes two lines.
    /// </summary>
    string GetRandomTimepun()
    {
        var gameDataAsset = Resources.Load("GameData") as TextAsset;
        var gameData = XDocument.Parse(gameDataAsset.text);
        var timepuns = gameData.Descendants("TimePuns");
        var puns = timepuns.Descendants("pun");
        XElement[] elements = puns as XElement[] ?? puns.ToArray();
        string timepunPun = LocalizationAccessHelperExtensions.T(elements[Random.Range(0, elements.Count())].Value);
        timepunPun = timepunPun.Replace("|", "\n");
        return timepunPun;
    }

    /// <summary>
    /// Returns a raw entry from the list loaded in Awake. Callers pass it through T again before
    /// showing it.
    /// </summary>
    string GetRandomEndlessCallToAction()
    {
        return callToActionEndlessTexts[Random.Range(0, callToActionEndlessTexts.Count)];
    }


    /// <summary>
    /// Locks or decorates endless level buttons. It reads them from SHGUI's interactable view, not
    /// from l, and every button is first unlocked before each level is checked again.
    /// </summary>
    public void CheckEndlessAvaliability(SHGUIcommanderview l, List<LevelInfo> element = null)
    {
        if (MainDebug.UnlockAllLevels)
            return;

        var children = (MonoBehaviourSingleton<SHGUI>.Instance.GetInteractableView() as SHGUIcommanderview).buttons;

        var levelButtonQuery = children
            .Where(c => c != null && c.LevelToBeLoaded != string.Empty);

        var levelButtons = levelButtonQuery.ToList();


        for (int i = 0; i < levelButtonQuery.Count(); i++)
        {
            levelButtons[i].SetLocked(false);
        }


        for (int i = 0; i < levelButtons.Count; i++)
        {
            string endlessLockInfo = string.Empty;

            // The LevelInfo key is the unique name joined with AdditionalComponent: name "ARENA"
            // with component "B" looks up "ARENAB". A null component adds nothing.
            var levelInfo = LevelSetup.GetLevelInfoByUniqueSHName(levelButtons[i].LevelToBeLoadedName + levelButtons[i].AdditionalComponent);

            // A locked level stays locked unless "unlockEverything" is set. Its name is scrambled,
            // it gets the locked suffix, and its panel lists only the unmet conditions.
            if (levelInfo.endlessInfo.isLocked && !(bool) SaveManager.Instance.GetValue("unlockEverything", false))
            {
                levelButtons[i].SetLocked(true);
 
                var plainPrefix = levelButtons[i].prefix.ToUpper();
                levelButtons[i].prefix = StringScrambler.GetScrambledString(plainPrefix, 0.9f, "▀▄█▌▐░▒▓■▪01 ");

                levelButtons[i].suffix = LocalizationAccessHelperExtensions.T("MENU_LOCKED8CHARS");
                levelButtons[i].ButtonText = levelButtons[i].prefix + "│" + LocalizationAccessHelperExtensions.T("MENU_LOCKED8CHARS");
                levelButtons[i].RefreshText();

                //Unlock conditions
                if (levelInfo.endlessInfo.isPossibleToUnlock)
                {
                    string totalKillsUnlock = string.Empty;
                    string scoreUnlock = string.Empty;
                    string preveLevelUnlock = string.Empty;
                    string storyFinished = string.Empty;

                    int kills = (int)SaveManager.Instance.GetValue("totalKills", 0);

                    string filler = string.Empty;
                    int count = (int)(Random.value * 15);
                    for(int j=0;j<count;j++)
                    {
                        filler += "^";
                    }

                    // Each condition is listed only while unmet. 300 required kills with 120 made
                    // shows 180. The story condition is listed whenever the level requires it,
                    // without checking the save.
                    if (levelInfo.endlessInfo.killsRequired > kills)
                    {
                        var getMoreKills = LocalizationAccessHelperExtensions.T("piOsMenu.getMoreKillsTotal.22.GET_0_MORE_KILLS_TOTAL");
                        totalKillsUnlock = string.Format("\n\n " + getMoreKills, levelInfo.endlessInfo.killsRequired - kills);
                    }
                    
                    if(levelInfo.endlessInfo.requirePrevLevel != null && levelInfo.endlessInfo.requirePrevLevel.endlessInfo.isLocked)
                    {
                        var unlockLevel = LocalizationAccessHelperExtensions.T("piOsMenu.unlockLevel.23.UNLOCK_LEVEL_0");
                        preveLevelUnlock = string.Format("\n\n " + unlockLevel, levelInfo.endlessInfo.requirePrevLevel.UniqueSHName);
                    }

                    if(levelInfo.endlessInfo.requiredLevelScore != null)
                    {
                        // Kills on the required level are read from the save key
                        // "<SceneFileName>endlessKillCount", defaulting to 0.
                        int killsOnRequiredLevel = (int) SaveManager.Instance.GetValue(levelInfo.endlessInfo.requiredLevelScore.SceneFileName + "endlessKillCount", 0);
                        if(levelInfo.endlessInfo.killsOnLevelRequired > killsOnRequiredLevel)
                        {
                            var scoreMoreKills = LocalizationAccessHelperExtensions.T("piOsMenu.scoreMoreKillsOn.24.SCORE_0_MORE_KILLS_ON_N_1");
                            scoreUnlock = string.Format("\n\n " + scoreMoreKills, levelInfo.endlessInfo.killsOnLevelRequired - killsOnRequiredLevel, levelInfo.endlessInfo.requiredLevelScore.UniqueSHName);
                        }    
                    }

                    if(levelInfo.endlessInfo.storyFinishedRequired)
                    {
                        var finishStory = LocalizationAccessHelperExtensions.T("piOsMenu.finishStory.25.FINISH_STORY");
                        storyFinished = "\n\n " + finishStory;
                    }

                    var lockedLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.endlessLockConditions0.26.LOCKED");
                    var toUnlockLocalized = LocalizationAccessHelperExtensions.T("piOsMenu.endlessLockConditions1.27.TO_UNLOCK");

                    var viewLock =
                    "^^^^^^^^^^^^^^^^^^^^^" +
                    filler +
                    StringScrambler.filler +
                    "^^\n\n         "+lockedLocalized+"\n\n" +
                    "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^" +
                    filler +
                    "^^^^^^^^^^^" +
                    filler + "" +
                    filler +
                    "^^^^^^^" +
                    preveLevelUnlock + totalKillsUnlock + scoreUnlock + storyFinished + " "+toUnlockLocalized+" \n\n" +

                    filler +
                    "^^^^^^^^^^^^^^^^^^^^ ^^^^^^^^^^^^^^^^^" +
                    filler + "" +
                    StringScrambler.filler +
                    "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";
                    endlessLockInfo = viewLock;

                }
                else
                {
                    string lockedFiller = "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";
                    // Four doublings give sixteen copies of the caret block for levels that cannot
                    // be unlocked.
                    lockedFiller += lockedFiller;
                    lockedFiller += lockedFiller;
                    lockedFiller += lockedFiller;
                    lockedFiller += lockedFiller;

                    endlessLockInfo = lockedFiller;
                }


                levelButtons[i].data = StringScrambler.GetScrambledSimply(endlessLockInfo);

                // 3% of locked buttons also get a random locked flavour line.
                if (UnityEngine.Random.value > 0.97f)
                {
                    levelButtons[i].AddScrollingNotification(lockedFlavours[UnityEngine.Random.Range(0, lockedFlavours.Length)], true);
                }
            }
            else
            {
                // Kill records are loaded before the best scores below are read from
                // EndlessKillInfo.
                levelInfo.LoadLevelKillInfo();

                string filler = string.Empty;
                int count = UnityEngine.Random.Range(20, 50);
                for (int j = 0; j < count; j++)
                {
                    filler += "^";
                }

                string encrypted = StringScrambler.GetScrambledSimply(
                    filler +
                    StringScrambler.longfiller +
                    filler);

                string endlessType = string.Empty;
                string endlessSuffix = string.Empty;

                // RaceToKillCount shows the kill-target text with 20 and the mode suffix.
                // TimedLimited picks real-time or game-time wording. Every other mode, Timed
                // included, falls to the standard arena text and suffix.
                switch (levelInfo.Mode)
                {
                    case EndlessControl.EndlessMode.RaceToKillCount:
                        var score20As = LocalizationAccessHelperExtensions.T("piOsMenu.scoreKillsAsFastAsPossible.28.SCORE_0_KILLS_N____AS_FAST_AS");
                        endlessType = "\n\n " +
                            string.Format(score20As, 20) +
                            "\n\n";
                        endlessSuffix = "│" + LocalizationAccessHelperExtensions.T("MENU_MODE8CHARS");
                        break;


                    case EndlessControl.EndlessMode.TimedLimited:
                        if (levelInfo.IsRealTimed)
                        {
                            endlessType = "\n\n " + LocalizationAccessHelperExtensions.T("MENU_REALTIMELIMIT") + "\n";
                        }
                        else
                        {
                            endlessType = "\n\n " + LocalizationAccessHelperExtensions.T("MENU_TIMELIMIT") + "\n";
                        }
                        endlessSuffix = "│" + LocalizationAccessHelperExtensions.T("MENU_MODE8CHARS");
                        break;

                    case EndlessControl.EndlessMode.Standard:
                    default:
                        endlessType = "\n\n " + LocalizationAccessHelperExtensions.T("MENU_ENDLESSARENA") + "\n";
                        endlessSuffix = "│" + LocalizationAccessHelperExtensions.T("MENU_ARENA8CHARS");
                        break;
                }

                string endlessData = string.Empty;
                switch (levelInfo.Mode)
                {
                    case EndlessControl.EndlessMode.RaceToKillCount:
                        // A race best time counts only when it is above 0 and below
                        // float.MaxValue. Otherwise a call to action is shown instead.
                        if (levelInfo.endlessInfo.EndlessKillInfo.raceToKillBestTime > 0f
                            && levelInfo.endlessInfo.EndlessKillInfo.raceToKillBestTime < float.MaxValue)
                        {
                            endlessData += "\n " + LocalizationAccessHelperExtensions.T("MENU_PERSONALBEST")
                                 +
                                 LocalizationAccessHelperExtensions.T(": ") +
                                 levelInfo.endlessInfo.EndlessKillInfo.raceToKillBestTime.ToString("0.00") +
                                 "\n\n";
                        }
                        else
                        {
                            endlessData += " " + LocalizationAccessHelperExtensions.T(GetRandomEndlessCallToAction()) + "\n\n";
                        }
                        break;
                    case EndlessControl.EndlessMode.Timed:
                    case EndlessControl.EndlessMode.TimedLimited:
                    case EndlessControl.EndlessMode.Standard:
                    default:
                        // Normal and hotswitch bests are shown when positive. The call to action
                        // appears only when both are exactly 0.
                        if (levelInfo.endlessInfo.EndlessKillInfo.normalBest > 0)
                        {
                            var personalBest = LocalizationAccessHelperExtensions.T("piOsMenu.personalBest.29.PERSONAL_BEST");
                            endlessData += "\n " + personalBest
                                + ": " +
                                levelInfo.endlessInfo.EndlessKillInfo.normalBest + "\n\n";
                        }

                        if (levelInfo.endlessInfo.EndlessKillInfo.hotswitchBest > 0)
                        {
                            var bestScoreHotswitch = LocalizationAccessHelperExtensions.T("piOsMenu.bestScoreHotswitch.30.BEST_SCORE_HOTSWITCH");
                            endlessData += "\n " + bestScoreHotswitch
                                +
                                LocalizationAccessHelperExtensions.T(": ") +
                                levelInfo.endlessInfo.EndlessKillInfo.hotswitchBest + "\n\n";
                        }

                        if (levelInfo.endlessInfo.EndlessKillInfo.normalBest == 0 && levelInfo.endlessInfo.EndlessKillInfo.hotswitchBest == 0)
                        {
                            endlessData += " " + LocalizationAccessHelperExtensions.T(GetRandomEndlessCallToAction()) + "\n\n";
                        }
                        break;
                }


                var trailingFiller = StringScrambler.GetScrambledSimply(
                    StringScrambler.longfiller +
                    StringScrambler.longfiller +
                    StringScrambler.longfiller +
                    StringScrambler.longfiller);
                // The suffix is set in every branch of the switch above, so the button text is
                // always rebuilt as prefix plus mode suffix.
                if (endlessSuffix != string.Empty)
                {
                    levelButtons[i].suffix = endlessSuffix;
                    levelButtons[i].ButtonText = levelButtons[i].prefix + endlessSuffix;
                    levelButtons[i].RefreshText();
                }

                levelButtons[i].data = StringScrambler.GetScrambledSimply(encrypted + endlessType + endlessData + trailingFiller);
                // 5% of unlocked endless buttons also get a random endless proposition line.
                if (UnityEngine.Random.value > 0.95f)
                {
                    levelButtons[i].AddScrollingNotification(endlessPropositions[UnityEngine.Random.Range(0, endlessPropositions.Length)], true);
                }
            }
        }
    }

    /// <summary>
    /// Locks story level buttons past the player's progress, again reading them from SHGUI's
    /// interactable view. "nope" stands for no finished level and leaves only the first button
    /// open.
    /// </summary>
    public void LockUnfinishedLevels()
    {
        if (MainDebug.UnlockAllLevels)
            return;

        string lastFinishedLevel = "nope";
        if (GameplayModifiers.CurrentChallenge == null)
        {
            lastFinishedLevel = (string)SaveManager.Instance.GetValue("highestfinishedLevel", "nope");
        }
        else
        {
            // Challenges 7 and 8, and any challenge whose ending was shown, leave every level
            // unlocked.
            if(GameplayModifiers.CurrentChallenge.ID == 7 || GameplayModifiers.CurrentChallenge.ID == 8)
            {
                return;
            }

            if(GameplayModifiers.ChallengeProgressData.ContainsKey(GameplayModifiers.CurrentChallenge.ID))
            {
                if(GameplayModifiers.ChallengeProgressData[GameplayModifiers.CurrentChallenge.ID].EndingDisplayed)
                {
                    return;
                }
                lastFinishedLevel = GameplayModifiers.ChallengeProgressData[GameplayModifiers.CurrentChallenge.ID].HighestFinishedLevelName;
            }
            else
            {
                lastFinishedLevel = "nope";
            }
        }
        Debug.Log(lastFinishedLevel);

        int i = 0;
        var children = (MonoBehaviourSingleton<SHGUI>.Instance.GetInteractableView() as SHGUIcommanderview).buttons;

        var levelButtonQuery = children
            .Where(c => c != null && c.LevelToBeLoaded != string.Empty);
        var list = levelButtonQuery.ToList();

        var lastElementIndex = LevelSetup.GetLevelIndexByName(lastFinishedLevel);

        // neighbourBonus ends at 1 when some button has index lastElementIndex + 1, and at 0 when
        // the buttons past the last finished level skip that index. With last index 5 and buttons
        // at 3, 4, 5, 7, 8 it becomes 0.
        int neighbourBonus = 1;
        if (lastFinishedLevel != "nope")
        {
            foreach (var btn in list)
            {
                int btnIndex = LevelSetup.GetLevelIndexByName(btn.LevelToBeLoadedName);
                if (btnIndex > lastElementIndex)
                {
                    if (btnIndex > lastElementIndex + 1)
                    {
                        neighbourBonus = 0;
                    }
                    else
                    {
                        neighbourBonus = 1;
                        break;
                    }
                }
            }



            // i is the list position of the last finished level's button. If that level has no
            // button, the nearest earlier level with one is used instead.
            i = list.FindIndex(btn =>
            {
                return btn.LevelToBeLoadedName == lastFinishedLevel;
            });

            if (i == -1)
            {
                var nameOfLevelBeforeIntermission = GetLevelBeforeIntermission(lastFinishedLevel);
                i = list.FindIndex(btn => { return btn.LevelToBeLoadedName == nameOfLevelBeforeIntermission; });
            }
        }
        else
        {
            i = -1;
        }

        // Unlocks buttons 0 through i + 1. With "nope", i is −1, so only the first button is
        // unlocked.
        for (int j = 0; j <= i + 1; j++)
        {
            if (j >= levelButtonQuery.Count())
                break;
            list[j].SetLocked(false);
        }

        // With "unlockEverything" set, nothing is locked after the unlock pass.
        if ((bool) SaveManager.Instance.GetValue("unlockEverything", false))
        {
            return;
        }       

        // Locking starts at i + 1 + neighbourBonus. With bonus 0, the button just unlocked at i +
        // 1 is locked again, so when the next level has no button of its own, the following one
        // stays closed.
        for (int j = (i + 1) + neighbourBonus; j < list.Count; j++)
        {
            list[j].SetLocked(true);

            var plainText = list[j].prefix.ToUpper();
            list[j].prefix = StringScrambler.GetScrambledString(plainText, 0.9f, "▀▄█▌▐░▒▓■▪01 ");

            // The locked panel text is a caret block doubled four times into sixteen copies, then
            // scrambled.
            plainText = "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";
            plainText += plainText;
            plainText += plainText;
            plainText += plainText;
            plainText += plainText;

            list[j].data = StringScrambler.GetScrambledSimply(plainText);

            list[j].ButtonText = list[j].prefix + "│" + LocalizationAccessHelperExtensions.T("MENU_LOCKED8CHARS");
            list[j].RefreshText();

            // 3% of locked level buttons also get a random locked flavour line.
            if (Random.value > 0.97f)
            {
                list[j].AddScrollingNotification(lockedFlavours[Random.Range(0, lockedFlavours.Length)], true);
            }
        }
    }

    /// <summary>
    /// Walks forward through LevelSetup.Levels from the given level's own index until a level's
    /// scene file matches a button. It returns that scene file name, or an empty string once the
    /// end of the list is passed.
    /// </summary>
    public string GetLevelAfterIntermission(string intermissionLevelName)
    {
        int bonus = 0;
        int index = -1;
        string nextLevelName = string.Empty;
        var children = (MonoBehaviourSingleton<SHGUI>.Instance.GetInteractableView() as SHGUIcommanderview).buttons;

        var levelButtonQuery = children
            .Where(c => c != null && c.LevelToBeLoaded != string.Empty);
        var list = levelButtonQuery.ToList();

        while (index == -1)
        {
            if ((LevelSetup.GetLevelIndexByLevelName(intermissionLevelName) + bonus) >= LevelSetup.Levels.Count)
            {
                nextLevelName = string.Empty;
                break;
            }
            nextLevelName = LevelSetup.Levels[LevelSetup.GetLevelIndexByLevelName(intermissionLevelName) + bonus].SceneFileName;
            index = list.FindIndex(btn =>
            {
                return btn.LevelToBeLoaded == nextLevelName;
            });
            bonus++;
        }

        return nextLevelName;
    }

    /// <summary>
    /// Walks backward from the level's ID, using it as an index into LevelSetup.Levels, checking
    /// the level itself first. With ID 9 and buttons for level 7 but not for 8 or 9, it returns
    /// level 7's unique name. It returns "nope" for an unknown name or when index 0 is passed.
    /// </summary>
    public string GetLevelBeforeIntermission(string intermissionLevelName)
    {
        int bonus = 0;
        int index = -1;
        string nextLevelName = string.Empty;
        var children = (MonoBehaviourSingleton<SHGUI>.Instance.GetInteractableView() as SHGUIcommanderview).buttons;

        var levelButtonQuery = children
            .Where(c => c != null && c.LevelToBeLoaded != string.Empty);
        var list = levelButtonQuery.ToList();

        var intermissionLevelInfo = LevelSetup.GetLevelInfoByUniqueSHName(intermissionLevelName);

        if(intermissionLevelInfo == null)
        {
            return "nope";
        }

        while (index == -1)
        {
            if ((intermissionLevelInfo.ID + bonus) < 0)
            {
                nextLevelName = "nope";
                break;
            }
            nextLevelName = LevelSetup.Levels[intermissionLevelInfo.ID + bonus].UniqueSHName;
            index = list.FindIndex(btn =>
            {
                return btn.LevelToBeLoadedName == nextLevelName;
            });
            bonus--;
        }

        return nextLevelName;
    }

}
