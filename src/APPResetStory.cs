/// <summary>
/// Overlay that counts down and then forgets the story progress, leaving the player in the menu.
/// </summary>
public class APPResetStory : SHGUIview
{
    private SHGUItext infoText;

    private SHGUILoadingIndicator indicator;

    private bool completed;

    private float timer = 3.5f;

    public APPResetStory()
    {
        dontDrawViewsBelow = false;
        int width = 32;
        int margin = 1;
        SHGUIview box = AddSubView(new SHGUIview());
        box.x = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2 - width / 2;
        box.y = MonoBehaviourSingleton<SHGUI>.Instance.resolutionY / 2 - 4;
        box.AddSubView(new SHGUIrect(0, 0, width, 4, '0', ' ', 2));
        box.AddSubView(new SHGUIframe(0, 0, width, 4, 'w', null));
        infoText = new SHGUItext("RESETTING STORY IN PROGRESS", 1 + margin, 2, 'w', false);
        box.AddSubView(infoText);
        indicator = new SHGUILoadingIndicator(29 + margin, 2, 0.05f, 'w');
        box.AddSubView(indicator);
        box.AddSubView(new SHGUItext(LocalizationManager.Instance.GetLocalized("CANCEL_INPUT"), width - 3, 4, 'w', false).GoFromRight());
    }

    public override void Update()
    {
        base.Update();
        if (fade < 0.99f)
        {
            return;
        }
        timer -= UnityEngine.Time.unscaledDeltaTime;
        if (timer < 1f && !completed)
        {
            completed = true;
            infoText.PunchIn(0f);
            infoText.text = "  RESETTING STORY COMPLETED";
            indicator.Kill();
            SaveManager.Instance.ResetStory();
        }
        if (timer < 0f)
        {
            Kill();
        }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (fadingOut)
        {
            return;
        }
        if (key == SHGUIinput.esc)
        {
            MonoBehaviourSingleton<SHGUI>.Instance.PopView();
        }
    }
}
