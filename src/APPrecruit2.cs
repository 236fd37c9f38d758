/// <summary>
/// The recruited mind taken into the system: the hotswitch scramble grows over the whole screen, holds, and drains
/// away again; then the view closes itself.
/// </summary>
public class APPrecruit2 : SHGUIanimationtimeline
{
    private const float FillTime = 1.5f;

    public APPrecruit2()
    {
        KillOnFinish = true;
        SHGUIScrambHotswitch scramble = new SHGUIScrambHotswitch(0, 0, SHGUI.Instance.resolutionX - 1, SHGUI.Instance.resolutionY - 1);
        scramble.FillGapsWithTransparency = false;
        AddSubView(scramble);

        SHGUIanimationphase fillIn = NewPhase().EndAfter(FillTime);
        fillIn.OnUpdate(delegate
        {
            scramble.Fill = fillIn.GetProgress();
        });
        NewPhase().OnStart(delegate
        {
            scramble.Fill = 1f;
        }).EndAfter(1f);
        SHGUIanimationphase drain = NewPhase().EndAfter(FillTime);
        drain.OnUpdate(delegate
        {
            scramble.Fill = 1f - drain.GetProgress();
        });
    }
}
