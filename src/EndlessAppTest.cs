/*
 * Plays the black menu-in effect and shows an endless-mode summary on a timeline placed on top,
 * with quitting and skipping turned off.
 */
using UnityEngine;

public class EndlessAppTest : ConsoleScriptBase
{
    private void Start()
    {
        MonoBehaviourSingleton<Utilities.CameraEffects.CameraEffectsManager>.Instance["BlackMenuIn"].Play();

        SHGUIanimationtimeline timeline = new SHGUIanimationtimeline();
        SHGUI.Instance.AddViewOnTop(timeline);
        timeline.allowQuitting = false;
        timeline.allowSkipping = false;

        // The first phase does nothing and ends at once.
        timeline.NewPhase().OnStart(() => {
        }).EndInstantly();

        var sum = new APPendlesssummary();

        // This phase lasts until the summary starts fading out.
        timeline
            .NewPhase()
            .OnStart(() => {
                timeline.AddSubView(sum);
            }).EndCondition(() => sum.fadingOut);

    }

}
