/// <summary>
/// Shows a centred 32x4 popup that writes unlocked save data. Only after the view has faded in
/// fully does timer count down from 3.5 unscaled seconds. Below 1 second, the completed flag lets a
/// single pass swap the message, kill the indicator and set SaveManager values. It marks the game
/// as played, sets the last level, the localized highest finished level, 9999 total kills, story
/// finished and the unlock flag, and adds an unlocked folder tag. It also sets 9999 for each
/// endless level's scene name plus "endlessKillCount" and then calls Save. Below 0 the view kills
/// itself. Esc pops it before the write; once written, nothing here undoes the data.
/// </summary>
public class APPUnlockEverything : SHGUIview
{
	public APPUnlockEverything()
	{
		this.dontDrawViewsBelow = false;
		int frameWidth = 32;
		int textIndent = 1;
		SHGUIview panel = base.AddSubView(new SHGUIview());
		panel.x = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2 - frameWidth / 2;
		panel.y = MonoBehaviourSingleton<SHGUI>.Instance.resolutionY / 2 - 4;
		panel.AddSubView(new SHGUIrect(0, 0, frameWidth, 4, '0', ' ', 2));
		panel.AddSubView(new SHGUIframe(0, 0, frameWidth, 4, 'w', null));
		this.infoText = new SHGUItext("UNLOCKING IN PROGRESS", 1 + textIndent, 2, 'w', false);
		panel.AddSubView(this.infoText);
		this.indicator = new SHGUILoadingIndicator(29 + textIndent, 2, 0.05f, 'w');
		panel.AddSubView(this.indicator);
		panel.AddSubView(new SHGUItext(LocalizationManager.Instance.GetLocalized("CANCEL_INPUT"), frameWidth - 3, 4, 'w', false).GoFromRight());
	}

	public override void Update()
	{
		base.Update();
		if (this.fade < 0.99f)
		{
			return;
		}
		this.timer -= UnityEngine.Time.unscaledDeltaTime;
		if (this.timer < 1f && !this.completed)
		{
			this.completed = true;
			this.infoText.PunchIn(0f);
			this.infoText.text = "  UNLOCKING COMPLETED";
			this.indicator.Kill();
			SaveManager.Instance.SetValue("WasPlayedBefore", true);
			SaveManager.Instance.SetValue("lastPlayedLevel", new LevelInfo
			{
				SceneFileName = "BeltatixTraitorElevator_P"
			});
			SaveManager.Instance.SetValue("highestfinishedLevel", "GameData.Story.Level.name.HACKERG_LVL".T());
			SaveManager.Instance.SetValue("totalKills", 9999);
			SaveManager.Instance.SetValue("storyFinished", true);
			SaveManager.Instance.SetValue("unlockEverything", true);
			SaveManager.Instance.AddUnlockedFolderTag(1337);
			foreach (LevelInfo levelInfo in LevelSetup.EndlessLevels)
			{
				SaveManager.Instance.SetValue(levelInfo.SceneFileName + "endlessKillCount", 9999);
			}
			SaveManager.Instance.Save();
		}
		if (this.timer < 0f)
		{
			base.Kill();
		}
	}

	public override void ReactToInputKeyboard(SHGUIinput key)
	{
		if (base.fadingOut)
		{
			return;
		}
		if (key == SHGUIinput.esc)
		{
			MonoBehaviourSingleton<SHGUI>.Instance.PopView();
		}
	}

	private SHGUItext infoText;

	private SHGUILoadingIndicator indicator;

	private bool completed;

	private float timer = 3.5f;
}
