using Assets.Scripts.Utilities;

/// <summary>
/// The goal screen: the goal's caption in the middle of the screen, then the screen scrambles out and the next
/// level is launched behind the scramble, to open with the terminal coming in.
/// </summary>
public class APPthisisyourgoal : SHGUIanimationtimeline
{
    private const float CaptionTime = 4f;

    public APPthisisyourgoal()
    {
        Init();
        allowQuitting = false;
        allowSkipping = false;

        string content = "APPthisisyourgoal.01.THIS_IS_YOUR_GOAL".T();
        SHGUIview caption = new SHGUIview();
        caption.x = SHGUI.Instance.GetCenterX(content);
        caption.y = SHGUI.Instance.GetCenterY() - 1;
        caption.AddSubView(new SHGUItext(content));

        NewPhase().EndAfter(0.5f);
        NewPhase().OnStart(() =>
        {
            AddSubView(caption);
        }).OnEnd(() =>
        {
            caption.Kill();
        }).EndAfter(CaptionTime);
        NewPhase().OnStart(() =>
        {
            TextManager.THIS.Clear();
            AppHotswitch scrambleOut = SHGUI.Instance.LaunchAppByName("AppHotswitch") as AppHotswitch;
            scrambleOut.IsFilling = true;
            scrambleOut.SetFillWithTransparency(true);
            scrambleOut.dontDrawViewsBelow = false;
            scrambleOut.PlayScrambleOutSound();
            DelayedInvokeMarshal.Instance.Enqueue(() =>
            {
                SHGUI.Instance.TurnBackgroundOn(true);
                SaveManager.Instance.SetValue("menuStartInterpolator", "TerminalIn");
                SHGUI.Instance.LaunchLevelViaApp(LevelSetup.GetNextLevelInfo());
            }, 0.5f);
        }).EndAfter(1.5f);
    }
}
