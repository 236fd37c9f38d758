/*
 * Provides an in-game command console that pauses game time while it is open. The constructor
 * publishes itself in the static Instance, lays out an input line, a suggestion field and an
 * output area, and forces the time scale to zero. Kill clears Instance and sets the forced time
 * scale back. Each Update edits the typed line from raw keyboard input, shows completions from
 * SHGame's command registry, and on Enter runs the command. The result goes into a bounded,
 * wrapped output buffer. The SHConsoleCommand attributes mark the public methods as console
 * commands under their aliases.
 */
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;
using System.Text;
using Utilities.CameraEffects;

[SHConsoleCommand(Object = "Instance")]
public class AppSHConsole : SHGUIappbase
{
	public AppSHConsole() : base("SHConsole", true)
	{
		Instance = this;
		
		// The suggestion and input fields share the row between the two divider lines below.
		autocompleteTextField = AddSubView(new SHGUItext(string.Empty, 1, MonoBehaviourSingleton<SHGUI>.Instance.resolutionY - 6, '5', false)) as SHGUItext;
		textField = AddSubView(new SHGUItext(string.Empty, 1, MonoBehaviourSingleton<SHGUI>.Instance.resolutionY - 6, 'F', false)) as SHGUItext;
		outputTextField = AddSubView(new SHGUItext(string.Empty, 1, 1, 'A', false)) as SHGUItext;

		AddSubView(new SHGUIline(0, MonoBehaviourSingleton<SHGUI>.Instance.resolutionX - 1, MonoBehaviourSingleton<SHGUI>.Instance.resolutionY - 5, true, 'z').SetStyle("├─┤"));
		AddSubView(new SHGUIline(0, MonoBehaviourSingleton<SHGUI>.Instance.resolutionX - 1, MonoBehaviourSingleton<SHGUI>.Instance.resolutionY - 7, true, 'z').SetStyle("├─┤"));

		TimeControl.forcedTimeScale = 0f;
	}

	public override void Update()
	{
		base.Update();
		
		bool execute = false;

		if (Input.inputString.Length > 0)
		{
			inputCommand += Input.inputString;
			// Typing anything leaves history browsing, so the next Up starts again from the newest
			// entry.
			commandBufferIndex = -1;
		}
		
		for (int i = 0; i < inputCommand.Length; i++)
		{
			char c = inputCommand[i];
			// Each backspace removes itself and the character before it, if there is one, so
			// "ab\b" becomes "a". The double decrement makes the loop resume on the character that
			// moved into place.
			if (c.Equals('\b'))
			{
				inputCommand = inputCommand.Remove(i--, 1);
				if (i >= 0)
				{
					inputCommand = inputCommand.Remove(i--, 1);
				}
			}
		}

		for (int i = 0; i < inputCommand.Length; i++)
		{
			char c = inputCommand[i];
			// Everything from the first carriage return onward is dropped, and the line is marked
			// for execution.
			if (c.Equals('\r'))
			{
				inputCommand = inputCommand.Remove(i, inputCommand.Length - i);
				execute = true;
				break;
			}

			c = inputCommand[i];
			// A backquote anywhere before the return closes the console.
			if (c.Equals('`'))
			{
				exit = true;
			}
		}


		if (Input.GetKeyDown(KeyCode.Escape))
		{
			exit = true;
		}

		// Exiting returns before any further input handling; ResetInputAxes clears Unity's input
		// state so the closing key is not read again this frame.
		if (exit)
		{
			Kill();
			Input.ResetInputAxes();
			return;
		}
		
		// The cursor blinks about 1.6 times per second, following a sine of real time.
		string cursor = Mathf.Sin(Time.realtimeSinceStartup * 10f) > 0 ? "_" : string.Empty;
		List<string>  autoCompt = SHGame.Instance.ConsoleCommands.AutoComplete(inputCommand, 0);
		if (autoCompt.Count > 0)
		{
			// The index is clamped into the current list because Left and Right change it freely.
			if (autocompleteIndex < 0)
			{
				autocompleteIndex = 0;
			}
			if (autocompleteIndex >= autoCompt.Count)
			{
				autocompleteIndex = autoCompt.Count - 1;
			}

			autocompleteCommand = autoCompt[autocompleteIndex].Split(' ')[0];

			// If the selected suggestion no longer matches the typed prefix, selection falls back
			// to the first suggestion.
			if (!autocompleteCommand.StartsWith(inputCommand))
			{
				autocompleteIndex = 0;
				autocompleteCommand = autoCompt[autocompleteIndex].Split(' ')[0];
			}

			StringBuilder stringBuilder = new StringBuilder();
			// Shows at most four suggestions starting from the selected one, with a blank line
			// separating the selected one from the rest.
			for (int i = autocompleteIndex; i < autoCompt.Count && i - autocompleteIndex < 4; i++)
			{
				if (i == autocompleteIndex + 1)
				{
					stringBuilder.AppendLine();
				}
				stringBuilder.AppendLine(autoCompt[i]);
			}
			autocompleteTextField.text = stringBuilder.ToString();
		} 
		else
		{
			autocompleteTextField.text = string.Empty;
			autocompleteCommand = string.Empty;
		}

		// Runs when the first word exactly matches the completed command, or when nothing completes
		// it (an unknown command gets its error line); otherwise Enter fills in the completion instead.
		if (execute && !string.IsNullOrEmpty(inputCommand) && (inputCommand.Split(' ')[0].Equals(autocompleteCommand) || autocompleteCommand.Length == 0))
		{
			AppendLine(inputCommand);
			SHConsoleCommands.ExecutionResult result = SHGame.Instance.ConsoleCommands.Execute(inputCommand);

			if (!string.IsNullOrEmpty(result.Message))
			{
				AppendLine(result.Message);
			}
			inputCommand = string.Empty;
			commandBufferIndex = -1;
		}
		else if (execute && !string.IsNullOrEmpty(autocompleteCommand))
		{
			// Enter on a partial or differing first word fills in the completed command name
			// instead of running it.
			inputCommand = autocompleteCommand;
		}
		
		textField.text = inputCommand + cursor;


		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			autocompleteIndex++;
			commandBufferIndex = -1;
		}
		
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			autocompleteIndex--;
			commandBufferIndex = -1;
		}

		// commandBufferIndex 0 is the newest stored command; each Up goes one older and stops at
		// the oldest.
		if (Input.GetKeyDown(KeyCode.UpArrow) && SHGame.Instance.ConsoleCommands.CommandBuffer.Count > 0)
		{
			commandBufferIndex++;
			commandBufferIndex = Mathf.Clamp(commandBufferIndex, 0, SHGame.Instance.ConsoleCommands.CommandBuffer.Count - 1);
			inputCommand = SHGame.Instance.ConsoleCommands.CommandBuffer[SHGame.Instance.ConsoleCommands.CommandBuffer.Count - (commandBufferIndex + 1)];
		}
		
		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			// Down goes one newer and stops at the newest; it does not return to an empty line.
			if (commandBufferIndex > 0)
			{
				commandBufferIndex--;
				inputCommand = SHGame.Instance.ConsoleCommands.CommandBuffer[SHGame.Instance.ConsoleCommands.CommandBuffer.Count - (commandBufferIndex + 1)];
			}
		}
		
		RefreshOutputTextField();
		
		// Clears Unity input every frame so keys typed into the console do not also drive the
		// game.
		Input.ResetInputAxes();
	}

	private void RefreshOutputTextField()
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < outputBuffer.Count; i++)
		{
			builder.AppendLine(outputBuffer[i]);
		}
		outputTextField.text = builder.ToString();
	}

	private void AppendLine(string line)
	{
		bool first = true;
		// Wraps at 59 characters: a 130-character line becomes pieces of 59, 59 and 12, and only
		// the first gets the "> " prefix. A line of exactly 59 also splits, leaving an empty
		// second piece.
		while (line.Length + 1 > OutputTextFieldWidth)
		{
			string shortLine = line.Substring(0, OutputTextFieldWidth);
			line = line.Substring(OutputTextFieldWidth, line.Length - OutputTextFieldWidth);
			
			outputBuffer.Add(first ? "> " + shortLine : shortLine);
			first = false;
		}
		
		outputBuffer.Add(first ? "> " + line : line);

		// Keeps the newest 16 lines by dropping the oldest.
		while (outputBuffer.Count > OutputTextFieldSize)
		{
			outputBuffer.RemoveAt(0);
		}
	}

	public override void Kill()
	{
		base.Kill();

		// The Instance check makes this cleanup run only once even if Kill is called again; the
		// forced time scale goes to -1 from the 0 set on opening.
		if (Instance != null)
		{
			Instance = null;
			TimeControl.forcedTimeScale = -1f;

			if (PlayGameMenuOutOnExit)
			{
				MonoBehaviourSingleton<CameraEffectsManager>.Instance["GameMenuIn"].Play(Utilities.CameraEffects.PlayMode.Reversed);
			}
		}
	}

	[SHConsoleCommand(Alias = "cls")]
	public void ClearCommandBuffer()
	{
		outputBuffer.Clear();
	}
	
	[SHConsoleCommand(Alias = "print")]
	public void PrintString(string text)
	{
		AppendLine(text);
	}

	[SHConsoleCommand(Alias = "nextLevel")]
	public void NextLevel()
	{
		// Closes the console, then unlocks and launches the next level with the background turned
		// on.
		Kill();
		MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOn(true);

		LevelSetup.UnlockNextLevel();
		MonoBehaviourSingleton<SHGUI>.Instance.LaunchLevelViaApp(LevelSetup.GetNextLevelInfo(), 1f);
	}

	[SHConsoleCommand(Alias = "exit")]
	public void ExitLevel()
	{
		Kill();
		// Stores the current level as lastPlayedLevel and saves before returning to the menu.
		SaveManager.Instance.SaveData["lastPlayedLevel"] = LevelSetup.CurrentLevelInfo;
		SaveManager.Instance.Save();
		MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOn(true);
		MonoBehaviourSingleton<SHGUI>.Instance.LaunchLevelViaApp("SHMenu");
	}
	
	[SHConsoleCommand(Alias = "restart")]
	public void RestartLevel()
	{
		Kill();
		LevelSetup.RestartLevel();
	}

	[SHConsoleCommand(Alias = "hotswitch")]
	public void Hotswitch()
	{
		// Creates a TeleportPower object when none exists; otherwise calls SetReady on the
		// existing one.
		if (TeleportPower.Instance == null)
		{
			GameObject go = new GameObject("TeleportPower");
			go.AddComponent<TeleportPower>();
		}
		else
		{
			TeleportPower.Instance.SetReady();
		}
	}

	public static AppSHConsole Instance;
	
	private string inputCommand = string.Empty;

	private string autocompleteCommand = string.Empty;
	private int autocompleteIndex = 0;
	
	private int commandBufferIndex = -1;
	
	private SHGUItext textField;
	private SHGUItext autocompleteTextField;
	
	private bool exit;

	private List<string> outputBuffer = new List<string>();
	
	private SHGUItext outputTextField;
	
	private const int OutputTextFieldSize = 16;
	private const int OutputTextFieldWidth = 59;

	

	public bool PlayGameMenuOutOnExit;
}
