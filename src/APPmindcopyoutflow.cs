/// <summary>
/// The mind copied out of the system: the filled brain art drains from the top down, over the empty brain art,
/// while a bar under it counts the copy; then it holds a second and closes itself.
/// </summary>
public class APPmindcopyoutflow : SHGUIanimationtimeline
{
    private const float CopyTime = 5f;

    public APPmindcopyoutflow()
    {
        KillOnFinish = true;
        string[] filled = SHGUI.Instance.GetASCIIartByName("BrainFilled").Split('\n');
        SHGUItext empty = new SHGUItext(SHGUI.Instance.GetASCIIartByName("Brain"));
        SHGUItext fill = new SHGUItext(string.Empty);
        int height = System.Math.Max(filled.Length, empty.CountLines());
        int width = System.Math.Max(empty.Width, new SHGUItext(string.Join("\n", filled)).Width);
        empty.x = fill.x = (SHGUI.Instance.resolutionX - width) / 2;
        empty.y = fill.y = (SHGUI.Instance.resolutionY - height) / 2 - 1;
        SHGUIprogressbar bar = new SHGUIprogressbar((SHGUI.Instance.resolutionX - 32) / 2, empty.y + height, 32, string.Empty, null);
        AddSubView(empty);
        AddSubView(fill);
        AddSubView(bar);

        SHGUIanimationphase copy = NewPhase().EndAfter(CopyTime);
        copy.OnUpdate(delegate
        {
            float progress = copy.GetProgress();
            int drained = (int)(progress * filled.Length);
            string[] rows = new string[filled.Length];
            for (int i = 0; i < filled.Length; i++)
                rows[i] = i < drained ? string.Empty : filled[i];
            fill.text = string.Join("\n", rows);
            bar.currentProgress = progress;
        });
        NewPhase().OnStart(delegate
        {
            fill.text = string.Empty;
            bar.currentProgress = 1f;
        }).EndAfter(1f);
    }
}
