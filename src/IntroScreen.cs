/*
 * Intro menu screen: a confirm input while this screen is active and navigation is on clears the
 * text and launches the last interactable level button. If the saved highest finished level is the
 * last entry in LevelSetup.Levels, the launch goes to "MenuNC" instead, with the button's own
 * level recorded in a CrossLevelData object that outlives the scene load. Escape always takes that
 * redirect, also setting ExitedFromIntro, and it is not gated by the active-screen check.
 * Activation fades in the main text and requests the "ziom" tutorial message.
 */
using System;
using InControl;
using UnityEngine;
using UnityEngine.UI;

public class IntroScreen : MenuScreen
{
	private void Start()
	{
		Screen.lockCursor = true;
		Cursor.visible = false;
	}

	private void Update()
	{
		base.Update();
		if ((InputManager.ActiveDevice.Action1.WasPressed || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) && MainMenu.Instance.ActiveScreen == this && MainMenu.Instance.NavigationActive)
		{
			Debug.Log("clicked to enter!");
			TextManager.SetSubtitle(string.Empty, true, true);
			TextManager.THIS.FadeOutMainText(0.1f, false);
			// Picks the last interactable button in the right screen's list as the level to start.
			Button button = this.RightScreen.ButtonsList.FindLast(delegate(Button btn)
			{
				return btn.interactable;
			});
			// "nope" is returned when nothing is saved yet, which never matches a scene file name.
			string highestFinishedLevel = (string)SaveManager.Instance.GetValue("highestfinishedLevel", "nope");
			if (highestFinishedLevel == LevelSetup.Levels[LevelSetup.Levels.Count - 1].SceneFileName)
			{
				GameObject persistentData = new GameObject("PersistentData", new Type[]
				{
					typeof(CrossLevelData)
				});
				persistentData.GetComponent<CrossLevelData>().PrevoiusLevel = button.GetComponent<LevelButtonHandler>().levelFilename;
				UnityEngine.Object.DontDestroyOnLoad(persistentData);
				// Overwrites the button's target only after its original level is copied into
				// PrevoiusLevel.
				button.GetComponent<LevelButtonHandler>().levelFilename = "MenuNC";
			}
			button.GetComponent<LevelButtonHandler>().OnLevelButtonClicked(true);
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Button button = this.RightScreen.ButtonsList.FindLast(delegate(Button btn)
			{
				return btn.interactable;
			});
			GameObject persistentData = new GameObject("PersistentData", new Type[]
			{
				typeof(CrossLevelData)
			});
			persistentData.GetComponent<CrossLevelData>().PrevoiusLevel = button.GetComponent<LevelButtonHandler>().levelFilename;
			persistentData.GetComponent<CrossLevelData>().ExitedFromIntro = true;
			UnityEngine.Object.DontDestroyOnLoad(persistentData);
			button.GetComponent<LevelButtonHandler>().levelFilename = "MenuNC";
			button.GetComponent<LevelButtonHandler>().LoadAssignedLevel();
		}
	}

	public override void ActivateScreen()
	{
		TextManager.THIS.FadeInMainText(0.5f);
		// The "ziom" knowledge flag is cleared on activation and set on deactivation.
		TutorialManager.CURRENT.SetPlayerKnowledge("ziom", false);
		if (MainMenu.Instance.NavigationActive)
		{
			TutorialManager.CURRENT.RequestTutorialMessage(MainMenu.Instance.GetIntroTutorialText(), "ziom", 0f, 0.5f);
		}
	}

	public override void DeactivateScreen()
	{
		TextManager.THIS.FadeOutMainText(0.1f, false);
		TutorialManager.CURRENT.SetPlayerKnowledge("ziom", true);
	}
}
