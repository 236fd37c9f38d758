using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The 64x24 character terminal: a stack of views on screen and a queue of views waiting for it, the front and back
/// character grids with a colour character per cell, and the keys handed to the top interactable view.
/// </summary>
public class SHGUI : MonoBehaviourSingleton<SHGUI>
{
    public const char NonBreakingSpace = '\u00A0';

    public int resolutionX = 64;
    public int resolutionY = 24;
    public List<SHGUIview> views = new List<SHGUIview>();
    public List<SHGUIview> viewQueue = new List<SHGUIview>();
    public bool OnScreen = true;

    private char[,] front;
    private char[,] frontColor;
    private char[,] back;
    private char[,] backColor;
    private readonly Dictionary<int, Color> frontHiFiColors = new Dictionary<int, Color>();
    private Renderer _backgroundText;
    private Renderer _forgroundText;
    private UnityEngine.UI.Image _background;
    private float backgroundTarget;

    // Bumped every time the grids are redrawn; the host draws the front grid when it changes.
    public int FrameVersion { get; private set; }

    public override void Init()
    {
        front = new char[resolutionX, resolutionY];
        frontColor = new char[resolutionX, resolutionY];
        back = new char[resolutionX, resolutionY];
        backColor = new char[resolutionX, resolutionY];
        ClearGrids();
    }

    public int VisibleViewCount
    {
        get { return views.Count(v => !v.hidden); }
    }

    private void Update()
    {
        if (views.Count == 0 && viewQueue.Count > 0)
            PopViewFromQueue();

        SHGUIview target = GetInteractableView();
        if (target != null)
        {
            SHGUIinput key = ReadKey();
            if (key != SHGUIinput.none)
                target.ReactToInputKeyboard(key);
        }

        foreach (SHGUIview view in views.ToArray())
            view.Update();
        views.RemoveAll(v => v.remove);
        if (views.Count == 0 && viewQueue.Count > 0)
            PopViewFromQueue();

        FadeBackground();
        Redraw();
    }

    private static SHGUIinput ReadKey()
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
            return SHGUIinput.up;
        if (Input.GetKeyDown(KeyCode.DownArrow))
            return SHGUIinput.down;
        if (Input.GetKeyDown(KeyCode.LeftArrow))
            return SHGUIinput.left;
        if (Input.GetKeyDown(KeyCode.RightArrow))
            return SHGUIinput.right;
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            return SHGUIinput.enter;
        if (Input.GetKeyDown(KeyCode.Escape))
            return SHGUIinput.esc;
        if (Input.inputString.Length > 0)
            return SHGUIinput.any;
        return SHGUIinput.none;
    }

    private void ClearGrids()
    {
        frontHiFiColors.Clear();
        for (int x = 0; x < resolutionX; x++)
            for (int y = 0; y < resolutionY; y++)
            {
                front[x, y] = ' ';
                frontColor[x, y] = 'w';
                back[x, y] = ' ';
                backColor[x, y] = '0';
            }
    }

    // Draws from the highest view that hides the views below it, up to the top.
    private void Redraw()
    {
        ClearGrids();
        if (OnScreen)
        {
            int first = views.FindLastIndex(v => v.dontDrawViewsBelow && !v.hidden);
            for (int i = Math.Max(first, 0); i < views.Count; i++)
                views[i].Redraw(0, 0);
        }
        FrameVersion++;
    }

    public void AddViewToQueue(SHGUIview view)
    {
        viewQueue.Add(view);
    }

    public void AddViewOnTop(SHGUIview view)
    {
        views.Add(view);
        view.OnEnter();
    }

    public void AddViewAtBottom(SHGUIview view)
    {
        views.Insert(0, view);
        view.OnEnter();
    }

    // Empties the queue and takes every view off the screen at once.
    public void ClearAndRemoveAll()
    {
        viewQueue.Clear();
        foreach (SHGUIview view in views)
            view.KillInstant();
        views.Clear();
    }

    // Puts the next queued view on top of the stack and returns it.
    public SHGUIview PopViewFromQueue()
    {
        if (viewQueue.Count == 0)
            return null;
        SHGUIview view = viewQueue[0];
        viewQueue.RemoveAt(0);
        AddViewOnTop(view);
        return view;
    }

    public void PopView()
    {
        if (views.Count > 0)
            views[views.Count - 1].Kill();
    }

    public void KillAll()
    {
        foreach (SHGUIview view in views)
            view.Kill();
    }

    public SHGUIview GetInteractableView()
    {
        for (int i = views.Count - 1; i >= 0; i--)
            if (views[i].interactable && !views[i].fadingOut)
                return views[i];
        return null;
    }

    public SHGUIview LaunchAppByName(string appName)
    {
        Type type = typeof(SHGUI).Assembly.GetType(appName);
        if (type == null || !typeof(SHGUIview).IsAssignableFrom(type))
        {
            Debug.LogError("No app named " + appName);
            return null;
        }
        var app = (SHGUIview)Activator.CreateInstance(type);
        AddViewOnTop(app);
        return app;
    }

    public void LaunchLevelViaApp(string sceneName, float delay = 0f)
    {
        LaunchLevelViaApp(LevelSetup.GetLevelInfoBySceneFileName(sceneName), delay);
    }

    // Puts a launch view on top that loads the level, through the level's own intermission if it names one.
    public void LaunchLevelViaApp(LevelInfo level, float delay = 0f)
    {
        APPlaunchlevel app = new APPlaunchlevel(level);
        app.launchDelay = delay;
        AddViewOnTop(app);
    }

    // A name is looked up as a level's unique name first, then as a scene file name.
    public void LaunchLevelAppTunnels(string levelName, bool startPlaying = true, bool withTunnels = true)
    {
        LevelInfo level = LevelSetup.GetLevelInfoByUniqueSHName(levelName);
        if (string.IsNullOrEmpty(level.SceneFileName))
            level = LevelSetup.GetLevelInfoBySceneFileName(levelName);
        LaunchLevelAppTunnels(level, startPlaying, withTunnels);
    }

    // Makes the level the current one; with startPlaying it is launched through the tunnels intermission (or the
    // level's own one), without tunnels straight into its scene.
    public void LaunchLevelAppTunnels(LevelInfo level, bool startPlaying = true, bool withTunnels = true)
    {
        LevelSetup.CurrentLevelInfo = level;
        if (!startPlaying)
            return;
        string inter = "INTERnone";
        if (withTunnels)
            inter = string.IsNullOrEmpty(level.interapp) ? "INTERtunnelsIn" : level.interapp;
        AddViewOnTop(new APPlaunchlevel(level, inter));
    }

    /// <summary>
    /// The black backdrop behind the terminal that hides the game's world; it fades in and out in real time.
    /// </summary>
    public UnityEngine.UI.Image Background
    {
        get
        {
            if (_background == null)
            {
                GameObject layer = new GameObject("Background");
                layer.transform.SetParent(transform, false);
                _background = layer.AddComponent<UnityEngine.UI.Image>();
                _background.color = new Color(0f, 0f, 0f, 0f);
                _background.enabled = false;
            }
            return _background;
        }
    }

    public void TurnBackgroundOn(bool instant = false)
    {
        backgroundTarget = 1f;
        Background.enabled = true;
        if (instant)
            SetBackgroundAlpha(1f);
    }

    public void TurnBackgroundOff(bool instant = false)
    {
        backgroundTarget = 0f;
        if (instant)
        {
            SetBackgroundAlpha(0f);
            Background.enabled = false;
        }
    }

    private void FadeBackground()
    {
        if (_background == null || !_background.enabled)
            return;
        float step = Time.unscaledDeltaTime * 4f;
        float alpha = _background.color.a + Mathf.Clamp(backgroundTarget - _background.color.a, -step, step);
        SetBackgroundAlpha(alpha);
        if (alpha <= 0f && backgroundTarget <= 0f)
            _background.enabled = false;
    }

    private void SetBackgroundAlpha(float alpha)
    {
        Color c = Background.color;
        c.a = alpha;
        Background.color = c;
    }

    /// <summary>
    /// Opens an app window with the title that shows the ASCII art, from its top-left corner or centred.
    /// </summary>
    public void ShowArtFile(string title, string artName, bool centered = false)
    {
        SHGUIappbase app = new SHGUIappbase(title, true);
        SHGUItext art = new SHGUItext(GetASCIIartByName(artName), 1, 1, 'w');
        if (centered)
        {
            art.x = (resolutionX - art.Width) / 2;
            art.y = (resolutionY - art.CountLines()) / 2;
        }
        app.AddSubView(art);
        app.MoveFrameToTop();
        AddViewOnTop(app);
    }

    // No videos ship with the game's files: the player's window opens blank.
    public void ShowVideo(string videoName)
    {
        AddViewOnTop(new SHGUIappbase(videoName, true));
    }

    // No wiring schematics ship with the game's files: the viewer's window opens blank.
    public void ShowWiresSchem(string schematicName)
    {
        AddViewOnTop(new SHGUIappbase(schematicName, true));
    }

    // Asset bundles are not used here: the user level's scene is launched by its name like any level.
    public void LaunchUserLevel(string bundleName, string sceneName)
    {
        LaunchLevelViaApp(sceneName);
    }

    public void LaunchLuaAppByScriptName(string scriptFile)
    {
        new GameObject("LuaManager").AddComponent<LuaManager>().LuaFileToLoad = scriptFile;
    }

    /// <summary>
    /// Writes the text straight into the front grid from (x, y), or ending at x when fromRight; '\n' starts a
    /// new line under x. Each cell gets the back character behind it, in black. With fade below 1 only a
    /// scattered part of the characters is drawn; with onlyOnBlack, cells where something is drawn are skipped.
    /// </summary>
    public void DrawText(string text, int x, int y, char color, float fade, char back, bool onlyOnBlack, bool fromRight)
    {
        if (string.IsNullOrEmpty(text) || fade <= 0f)
            return;
        string[] lines = text.Replace("\r", "").Split('\n');
        for (int row = 0; row < lines.Length; row++)
        {
            string line = lines[row];
            int start = fromRight ? x - line.Length + 1 : x;
            for (int col = 0; col < line.Length; col++)
            {
                int px = start + col;
                int py = y + row;
                if (px < 0 || py < 0 || px >= resolutionX || py >= resolutionY)
                    continue;
                if (fade < 1f && SHGUItext.Scatter(col, row) >= fade)
                    continue;
                if (onlyOnBlack && GetVisiblePixel(px, py) != ' ')
                    continue;
                SetPixelBack(back, px, py, '0');
                SetPixelFront(line[col], px, py, color);
            }
        }
    }

    public int GetCenterX(string text)
    {
        return resolutionX / 2 - text.Length / 2;
    }

    public int GetCenterY()
    {
        return resolutionY / 2;
    }

    public void SetPixelFront(char c, int x, int y, char color)
    {
        if (x < 0 || y < 0 || x >= resolutionX || y >= resolutionY)
            return;
        front[x, y] = c;
        frontColor[x, y] = color;
    }

    public void SetPixelBack(char c, int x, int y, char color)
    {
        if (x < 0 || y < 0 || x >= resolutionX || y >= resolutionY)
            return;
        back[x, y] = c;
        backColor[x, y] = color;
    }

    // The exact colour of a front cell for this frame, finer than its colour character.
    public void SetHiFiColorFront(Color color, int x, int y)
    {
        if (x < 0 || y < 0 || x >= resolutionX || y >= resolutionY)
            return;
        frontHiFiColors[y * resolutionX + x] = color;
    }

    // w white, z grey, r red, 0 black, a hex digit a grey level (F is white); any other colour character is text white.
    public Color ColorStringToColor(char color)
    {
        switch (color)
        {
            case 'w':
                return Color.white;
            case 'z':
                return new Color(0.5f, 0.5f, 0.5f, 1f);
            case 'r':
                return Color.red;
        }
        int level = "0123456789ABCDEF".IndexOf(color);
        if (level < 0)
            return Color.white;
        return new Color(level / 15f, level / 15f, level / 15f, 1f);
    }

    // The text layers the terminal is drawn with: the back grid and the front grid.
    public Renderer backgroundText
    {
        get
        {
            if (_backgroundText == null)
                _backgroundText = CreateTextLayer("BackgroundText");
            return _backgroundText;
        }
    }

    public Renderer forgroundText
    {
        get
        {
            if (_forgroundText == null)
                _forgroundText = CreateTextLayer("ForegroundText");
            return _forgroundText;
        }
    }

    private Renderer CreateTextLayer(string layerName)
    {
        GameObject layer = new GameObject(layerName);
        layer.transform.SetParent(transform, false);
        return layer.AddComponent<MeshRenderer>();
    }

    public char GetPixelFront(int x, int y)
    {
        return front[x, y];
    }

    public char GetColorFront(int x, int y)
    {
        return frontColor[x, y];
    }

    // The screen as the player sees it: a front character wins over the back one.
    public char GetVisiblePixel(int x, int y)
    {
        return front[x, y] != ' ' ? front[x, y] : back[x, y];
    }

    public char GetVisibleColor(int x, int y)
    {
        return front[x, y] != ' ' ? frontColor[x, y] : backColor[x, y];
    }

    public string GetASCIIartByName(string artName)
    {
        TextAsset art = Resources.Load("ASCII/" + artName) as TextAsset;
        return art != null ? art.text.Replace("\r", "") : string.Empty;
    }

    /// <summary>
    /// The art centred on the screen as one string of resolutionX * resolutionY characters, row by row, padded with
    /// spaces (what does not fit is cut off).
    /// </summary>
    public string GetPaddedAndCenteredAsciiArtByName(string artName)
    {
        string[] lines = GetASCIIartByName(artName).Split('\n');
        int width = lines.Max(l => l.Length);
        int left = (resolutionX - width) / 2;
        int top = (resolutionY - lines.Length) / 2;
        char[] screen = Enumerable.Repeat(' ', resolutionX * resolutionY).ToArray();
        for (int row = 0; row < lines.Length; row++)
            for (int col = 0; col < lines[row].Length; col++)
            {
                int px = left + col;
                int py = top + row;
                if (px >= 0 && py >= 0 && px < resolutionX && py < resolutionY)
                    screen[py * resolutionX + px] = lines[row][col];
            }
        return new string(screen);
    }

    // A text view of the art with its middle at (cx, cy).
    public SHGUItext GetCenteredAsciiArt(string artName, int cx = 32, int cy = 12)
    {
        SHGUItext art = new SHGUItext(GetASCIIartByName(artName), 0, 0, 'w', false);
        art.x = cx - art.Width / 2;
        art.y = cy - art.CountLines() / 2;
        return art;
    }

    /// <summary>
    /// Draws the text from (x, y) as far as progress (0..1) goes in reading order, with a ragged edge: the last
    /// `spread` characters before the cut are drawn scattered. Spaces are not drawn, so what is behind them shows.
    /// </summary>
    public void DrawTextProgress(string text, int x, int y, char color, float progress, int spread)
    {
        string[] lines = text.Replace("\r", "").Split('\n');
        int total = lines.Sum(l => l.Length);
        float cut = progress * (total + spread);
        int index = 0;
        for (int row = 0; row < lines.Length; row++)
        {
            for (int col = 0; col < lines[row].Length; col++)
            {
                float left = cut - index++;
                if (lines[row][col] == ' ' || left <= 0f)
                    continue;
                if (left < spread && SHGUItext.Scatter(col, row) >= left / spread)
                    continue;
                SetPixelFront(lines[row][col], x + col, y + row, color);
            }
        }
    }

    // No FIGlet font data ships with the game's files, so the text stays as it is.
    public string GetASCIIartFromFont(string text, FigletFontType font)
    {
        return text ?? string.Empty;
    }

    // Shows the text in the font, centred on the screen, for the given time, inside the parent or else on top.
    public void DisplayFiglet(string text, float time, FigletFontType font, bool outline, SHGUIview parent)
    {
        SHGUItext art = new SHGUItext(GetASCIIartFromFont(text, font), 0, 0, 'w', false);
        int width = art.Width;
        int height = art.CountLines();
        art.x = (resolutionX - width) / 2;
        art.y = (resolutionY - height) / 2;
        SHGUItempview holder = new SHGUItempview(time);
        holder.dontDrawViewsBelow = false;
        holder.interactable = false;
        holder.allowCursorDraw = false;
        if (outline)
            holder.AddSubView(new SHGUIrect(art.x - 1, art.y - 1, art.x + width, art.y + height, '0', ' ', 2));
        holder.AddSubView(art);
        if (parent != null)
            parent.AddSubView(holder);
        else
            AddViewOnTop(holder);
    }

    public void PlaySound(SHGUIsound sound)
    {
        AudioManager.Instance.PlayClip(AudioManager.AudioClips[sound.ToString()]);
    }
}
