// The start: creates the engine's frame loop, loads the first scene and ticks frames until the program quits,
// feeding typed keys to Input, one a frame.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    private static readonly ConcurrentQueue<(KeyCode key, char ch)> _keys = new ConcurrentQueue<(KeyCode, char)>();
    private static volatile bool _interrupted;

    public static void Main(string[] args)
    {
        bool analytics = Array.IndexOf(args, "--analytics") >= 0;
        args = Array.FindAll(args, a => a != "--analytics");
        EngineLoop.SceneBuilder = analytics ? (Action<string>)BuildWithAnalytics : Scenes.Build;
        EngineLoop.LoadFirstScene(args.Length > 0 ? args[0] : "PCFirst");
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            _interrupted = true;
        };
        new Thread(ReadKeys) { IsBackground = true }.Start();
        var clock = Stopwatch.StartNew();
        double last = 0;
        while (!EngineLoop.QuitRequested)
        {
            if (_interrupted)
            {
                _interrupted = false;
                Application.Quit();
            }
            if (_keys.TryDequeue(out var typed))
            {
                if (typed.key == KeyCode.Escape && (SHGUI.Instance == null || SHGUI.Instance.GetInteractableView() == null))
                    Application.Quit();
                Input.Press(typed.key, typed.ch);
            }
            double now = clock.Elapsed.TotalSeconds;
            EngineLoop.Frame((float)(now - last));
            last = now;
            Terminal.Draw();
            Thread.Sleep(16);
        }
    }

    // With analytics on, the first scene holds the session (Eltalin_Basic), and a level scene also holds the SDK's moment
    // recorder at the player's head: the level's start is recorded as a moment (with an action of the same name) when
    // the player is there.
    private static void BuildWithAnalytics(string sceneName)
    {
        Scenes.Build(sceneName);
        if (!ObdaDex.Eltalin.IsActive())
            new GameObject("Eltalin").AddComponent<ObdaDex.Misc.Eltalin_Basic>().QuitOnEscape = false;
        if (Camera.main == null || GameObject.FindWithTag("Player") == null)
            return;
        var recorder = new GameObject("MomentRecorder").AddComponent<ObdaDex.Examples.Eltalin_MomentRecorder>();
        recorder._MomentName = sceneName;
        recorder.transform.position = Camera.main.transform.position;
        recorder._DynamicObjects = new System.Collections.Generic.List<Transform>();
        recorder._StaticObjects = new System.Collections.Generic.List<Transform>();
        recorder._CustomObjects = new System.Collections.Generic.List<Transform>();
    }

    private static void ReadKeys()
    {
        if (!Console.IsInputRedirected)
        {
            while (true)
            {
                ConsoleKeyInfo info = Console.ReadKey(true);
                _keys.Enqueue((ToKeyCode(info.Key, info.KeyChar), info.KeyChar));
            }
        }
        int c;
        while ((c = Console.In.Read()) >= 0)
        {
            if (c == 27 && Console.In.Peek() == '[')
            {
                Console.In.Read();
                int code = Console.In.Read();
                KeyCode arrow = code == 'A' ? KeyCode.UpArrow : code == 'B' ? KeyCode.DownArrow : code == 'C' ? KeyCode.RightArrow : KeyCode.LeftArrow;
                _keys.Enqueue((arrow, '\0'));
                continue;
            }
            char ch = c == '\n' ? '\r' : (char)c;
            _keys.Enqueue((ToKeyCode(0, ch), ch));
        }
    }

    private static KeyCode ToKeyCode(ConsoleKey key, char ch)
    {
        switch (key)
        {
            case ConsoleKey.UpArrow: return KeyCode.UpArrow;
            case ConsoleKey.DownArrow: return KeyCode.DownArrow;
            case ConsoleKey.LeftArrow: return KeyCode.LeftArrow;
            case ConsoleKey.RightArrow: return KeyCode.RightArrow;
        }
        switch (ch)
        {
            case '\r': return KeyCode.Return;
            case (char)27: return KeyCode.Escape;
            case '\b': case (char)127: return KeyCode.Backspace;
            case '`': return KeyCode.BackQuote;
            case ' ': return KeyCode.Space;
        }
        char lower = char.ToLowerInvariant(ch);
        return lower >= 'a' && lower <= 'z' ? KeyCode.A + (lower - 'a') : KeyCode.None;
    }
}
