/*
 * Builds a settings folder screen in the commander list. The first row goes up a level, and the
 * later rows are value buttons added through AddFloatValue, AddBoolValue and AddEnumValue.
 * PrepereButtons takes a snapshot of Settings.Instance into prevSettings. Both exits, the up row
 * and esc, compare the live settings against that snapshot: if nothing changed the view pops,
 * otherwise a yes/no overlay saves or reverts. Keyboard and mouse input move one selected index,
 * activate the selected button and send left/right to its Decrement/Increment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class APPSettings : SHGUIcommanderview {
	protected List<SHGUISettingsButton> settings;
	protected List<SHGUItext> settingsButtons;
	/// <summary>
	/// Selected row in buttons. Row 0 is the up-folder row, and keyboard left/right skip it.
	/// </summary>
	protected int index = 0;
	/// <summary>
	/// When true, a confirmed save reloads the PCFirst scene with Settings.GoToSettings set instead
	/// of just closing the view.
	/// </summary>
	protected bool shouldRestart = false;
	private int left;
	private int width;
	private SHGUIview clock;
	private SHGUItext pathView;
	/// <summary>
	/// Snapshot taken by PrepereButtons; both exits compare against it and revert to it.
	/// </summary>
	Settings prevSettings;

	public APPSettings(string name, string folderName) {
		path += "SETTINGS\\"+folderName.ToUpper()+"\\";
		this.shouldRestart = false;
		// The up-folder row is added before any value button, so it sits at index 0.
		AddButtonView(new SHGUIcommanderbutton("/..         │" + "MENU_UPFOL8CHARS".T(), 'w', delegate(SHGUIcommanderbutton x) {
			// Unchanged settings need no prompt, so the view simply pops.
			if(Settings.Instance.Compare(prevSettings)) {
				MonoBehaviourSingleton<SHGUI>.Instance.PopView();
			} else {
				SHGUIview back = new SHGUIview();
				// The overlay keeps the settings view drawn beneath the choice.
				back.dontDrawViewsBelow = false;
				SHGUIchoice choice = new SHGUIchoice("APPSettings.01.WOULD_YOU_LIKE_TO_APPLY_UNSAVED".T(), 32, 10);
				choice.SetOnYes(delegate() {
					Settings.Instance.SaveSettigs();
					if(shouldRestart) {
						Settings.GoToSettings = true;
						UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("PCFirst");
						return;
					} else {
						Kill();
						back.Kill();
					}
				});
				choice.SetOnNo(delegate() {
					// No restores the snapshot before both views close.
					Settings.Instance.RevertChanges(prevSettings);
					back.Kill();
					Kill();
				});
				back.AddSubView(choice);
				MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(back);
			}
		}).SetListLink(this).SetData(
			"piOsMenu.directory.01.DIRECTORY".T() + " " + "piOsMenu.goUp.02.GO_UP".T()
		));
		settings = new List<SHGUISettingsButton>();
		settingsButtons = new List<SHGUItext>();
	}

	/// <summary>
	/// Pads the name to 12 columns and appends the column divider, so "FOV" becomes "FOV", nine
	/// spaces and "│". Longer names are not cut. The name must be non-null even though the Add
	/// methods default displayName to null, because the loop reads its Length.
	/// </summary>
	public string ChangeNameToMenuName(string name) {
		while(name.Length < 12)
			name += " ";
		name += "│";
		return name;
	}

	protected void PrepereButtons() {
		// Must run before the user can leave, since both exit paths compare against this copy.
		Settings.Instance.Clone(ref prevSettings);
		index = 0;
	}

	/// <summary>
	/// Returns the button so the caller can keep configuring it; the description becomes the row's
	/// data text. The bool and enum variants below follow the same steps.
	/// </summary>
	public SHGUIFloatButton AddFloatValue(string fieldName, float savedValue, float step, float min, float max, string description, string displayName = null, Action activate = null, Action deactivate = null, Action increment = null, Action decrement = null) {
		displayName = ChangeNameToMenuName(displayName);
		SHGUIFloatButton floatButton = new SHGUIFloatButton(fieldName, savedValue, step, min, max, displayName, activate, deactivate, increment, decrement);
		AddButtonView(
			floatButton.SetListLink(this).SetData(description)
		);
		return floatButton;
	}
	public SHGUIBoolButton AddBoolValue(string fieldName, bool savedValue, string description, string displayName = null, Action activate = null, Action deactivate = null, Action increment = null, Action decrement = null, Action change = null) {
		displayName = ChangeNameToMenuName(displayName);
		SHGUIBoolButton boolButton = new SHGUIBoolButton(fieldName, savedValue, displayName, activate, deactivate, increment, decrement, change);
		AddButtonView(
			boolButton.SetListLink(this).SetData(description)
		);
		return boolButton;
	}
	public SHGUIEnumButton<T> AddEnumValue<T>(string fieldName, T savedValue, string description, string displayName = null, Action activate = null, Action deactivate = null, Action increment = null, Action decrement = null, string[] hidden = null) where T : struct, System.IComparable, System.IFormattable, System.IConvertible {
		displayName = ChangeNameToMenuName(displayName);
		SHGUIEnumButton<T> enumButton = new SHGUIEnumButton<T>(fieldName, savedValue, displayName, activate, deactivate, increment, decrement, hidden);
		AddButtonView(
			enumButton.SetListLink(this).SetData(description)
		);
		return enumButton;
	}

	//keyboard
	public override void ReactToInputKeyboard(SHGUIinput key) {
		if(key == SHGUIinput.esc) {
			if(Settings.Instance.Compare(prevSettings)) {
				MonoBehaviourSingleton<SHGUI>.Instance.PopView();
			} else {
				// Deactivate the selected button before the prompt takes over.
				buttons[index].Deactiavate();
				SHGUIview back = new SHGUIview();
				back.dontDrawViewsBelow = false;
				SHGUIchoice choice = new SHGUIchoice("APPSettings.01.WOULD_YOU_LIKE_TO_APPLY_UNSAVED".T(), 32, 10);
				choice.SetOnYes(delegate() {
					Settings.Instance.SaveSettigs();
					if(shouldRestart) {
						Settings.GoToSettings = true;
						UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("PCFirst");
						return;
					} else {
						Kill();
						back.Kill();
					}
				});
				choice.SetOnNo(delegate() {
					Settings.Instance.RevertChanges(prevSettings);
					back.Kill();
					Kill();
				});
				back.AddSubView(choice);
				MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(back);
			}
		}
		else if(key == SHGUIinput.enter) {
			buttons[index].OnChange();
		}
		else if(key == SHGUIinput.up) {
			buttons[index].Deactiavate();
			buttons[index].highlighted = false;
			index--;
			// The clamp keeps the selection on the first or last row instead of wrapping.
			index = Mathf.Clamp(index, 0, buttons.Count -1);
			// Row 0 and rows whose prefix contains "Apply" get highlighted but are not activated.
			if (index != 0 && !buttons[index].prefix.Contains("Apply"))
      {
        buttons[index].Activate();
      }
			buttons[index].highlighted = true;
		}
		else if(key == SHGUIinput.down) {
			buttons[index].Deactiavate();
			buttons[index].highlighted = false;
			index++;
			index = Mathf.Clamp(index, 0, buttons.Count -1);
      if (!buttons[index].prefix.Contains("Apply"))
      {
        buttons[index].Activate();
      }
      buttons[index].highlighted = true;
		}
		if(key == SHGUIinput.left && index != 0) {
			buttons[index].Decrement();
			// Refresh GlobalShaderValueControl after each value step.
			MonoBehaviourSingleton<GlobalShaderValueControl>.Instance.publicUpdate();
		}
		else if(key == SHGUIinput.right && index != 0) {
			buttons[index].Increment();
			MonoBehaviourSingleton<GlobalShaderValueControl>.Instance.publicUpdate();
		}
		// Esc is handled only above; the base list sees every other key.
		if(key != SHGUIinput.esc)
			base.ReactToInputKeyboard(key);
	}

	public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll) {
		if(fadingOut)
			return;
		if(!interactable) return;
		// Only row 1 forwards clicks to the base list; on other rows the base sees the cursor but
		// never a click.
		if(y != 1)
			base.ReactToInputMouse(x, y, false, scroll);
		else
			base.ReactToInputMouse(x, y, clicked, scroll);
		for(int i = 0; i < buttons.Count; i++) {
			// A hit needs the same row and a column within 21 of the button's x, so a button at x
			// 5 covers columns 5 to 25. Hidden buttons are ignored.
			if(buttons[i].y == y && x >= buttons[i].x && x < buttons[i].x + 21 && !buttons[i].hidden) {
				if(i != index) {
					buttons[index].Deactiavate();
					index = i;
					if (i != 0)
          {
            buttons[index].Activate();
          }
        }
				if(clicked) {
					// Column 17 decrements and column 24 increments. A bool button takes Decrement
					// on any click inside its hit area.
					if(x == 17 || buttons[index].GetType() == typeof(SHGUIBoolButton)) {
						buttons[index].Decrement();
					}
					else if(x == 24 || buttons[index].GetType() == typeof(SHGUIBoolButton)) {
						buttons[index].Increment();
					}
				}
			}
		}
	}

	public override void Kill() {
		// Release the selected button's active state before the base teardown.
		buttons[index].Deactiavate();
    base.Kill();
	}
}
