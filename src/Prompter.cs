using System;
using UnityEngine;

/// <summary>
/// The scene's console on the terminal. It types a ConsoleString out character by character (or,
/// with waitForActualInput, a few characters per key the player presses), then takes a typed
/// command line that Enter hands to thisExecuteCallback. With decay on, finished text fades away
/// after a while.
/// </summary>
public class Prompter : MonoBehaviour
{
    public static Prompter CURRENT;

    /// <summary>
    /// Characters typed per second.
    /// </summary>
    public int baseSpeed = 30;

    public bool decay = true;

    public bool waitForActualInput = true;

    public Action<string> thisExecuteCallback;

    private const int CharsPerKeyPress = 3;
    private const float DecayDelay = 3f;

    private SHGUIprompter view;
    private SHGUItext commandLine;
    private string command = string.Empty;
    private float finishedFor;

    private void Awake()
    {
        CURRENT = this;
    }

    private void OnDestroy()
    {
        if (CURRENT == this)
        {
            CURRENT = null;
        }
    }

    /// <summary>
    /// Adds the text after what is already on the console, or replaces it when clearPrevious is
    /// set.
    /// </summary>
    public void DisplayText(ConsoleString text, bool clearPrevious = false)
    {
        if (clearPrevious)
        {
            ClearInstant();
        }
        if (view == null || view.remove || view.fadingOut)
        {
            if (SHGUI.Instance == null)
            {
                Debug.LogWarning("Prompter: no terminal to write on.");
                return;
            }
            view = new SHGUIprompter(1, 1, 'w');
            view.wrapWidth = SHGUI.Instance.resolutionX - 2;
            commandLine = new SHGUItext(string.Empty, 0, 0, 'w', true);
            view.AddSubView(commandLine);
            SHGUI.Instance.AddViewOnTop(view);
            view.SetInput(text.ToString());
        }
        else
        {
            view.text += text.ToString();
        }
        command = string.Empty;
        finishedFor = 0f;
    }

    /// <summary>
    /// True while the console's text is on the terminal (until it has decayed or been cleared).
    /// </summary>
    public bool IsShowingText
    {
        get { return view != null; }
    }

    /// <summary>
    /// Takes the console off the terminal at once, with its text and the half-typed command.
    /// </summary>
    public void ClearInstant()
    {
        if (view != null)
        {
            view.KillInstant();
        }
        view = null;
        commandLine = null;
        command = string.Empty;
        finishedFor = 0f;
    }

    private void Update()
    {
        if (view == null)
        {
            return;
        }
        if (view.remove)
        {
            ClearInstant();
            return;
        }

        view.charInterval = waitForActualInput ? float.MaxValue : 1f / Mathf.Max(1, baseSpeed);

        if (!view.IsFinished)
        {
            if (waitForActualInput && Input.inputString.Length > 0)
            {
                view.TypeCharacters(Input.inputString.Length * CharsPerKeyPress);
            }
            return;
        }

        ReadCommandLine();
        if (view == null)
        {
            return;
        }
        commandLine.y = view.CountLines() + 1;
        commandLine.text = "> " + command;

        if (decay && command.Length == 0)
        {
            finishedFor += Time.unscaledDeltaTime;
            if (finishedFor >= DecayDelay)
            {
                view.Kill();
            }
        }
        else
        {
            finishedFor = 0f;
        }
    }

    private void ReadCommandLine()
    {
        foreach (char c in Input.inputString)
        {
            if (!char.IsControl(c))
            {
                command += c;
            }
        }
        if (Input.GetKeyDown(KeyCode.Backspace) && command.Length > 0)
        {
            command = command.Substring(0, command.Length - 1);
        }
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            string executed = command;
            command = string.Empty;
            Action<string> callback = thisExecuteCallback;
            if (callback != null)
            {
                callback(executed);
            }
        }
    }
}
