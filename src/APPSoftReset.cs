/// <summary>
/// Shows a centred 32x4 framed popup with a loading indicator while a story reset runs, then
/// restarts the story. The panel's x is half the screen width minus 16, which centres it. Only
/// after the view has faded in fully does timer count down from 3.5 unscaled seconds. Below 1
/// second, the completed flag lets the message switch to done and removes the indicator a single
/// time. Below 0, the view stacks APPkill, kills itself, sets piOsMenuLauncher.ForceFirstLaunch and
/// pushes an APPlaunchlevel for the PCFirst scene. Esc before then pops the view and cancels.
/// </summary>
public class APPSoftReset : SHGUIview
{
	public APPSoftReset()
	{
		this.dontDrawViewsBelow = false;
		int frameWidth = 32;
		int textIndent = 1;
		SHGUIview panel = base.AddSubView(new SHGUIview());
		panel.x = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2 - frameWidth / 2;
		panel.y = MonoBehaviourSingleton<SHGUI>.Instance.resolutionY / 2 - 4;
		panel.AddSubView(new SHGUIrect(0, 0, frameWidth, 4, '0', ' ', 2));
		panel.AddSubView(new SHGUIframe(0, 0, frameWidth, 4, 'w', null));
		this.infoText = new SHGUItext("RESETTING STORY IN PROGRESS", 1 + textIndent, 2, 'w', false);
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
			this.infoText.text = "  RESETTING STORY COMPLETED";
			this.indicator.Kill();
		}
		if (this.timer < 0f)
		{
			MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(new APPkill());
			base.Kill();
			piOsMenuLauncher.ForceFirstLaunch = true;
			string sceneFileName = "PCFirst";
			APPlaunchlevel view = new APPlaunchlevel(LevelSetup.GetLevelInfoBySceneFileName(sceneFileName, 0), "INTERnone");
			MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(view);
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
