using UnityEngine;

/// <summary>
/// A talking scene: the scene's Prompter types a dialogue out by itself. Once the dialogue has been shown and
/// has faded away, or when a skippable scene is skipped (Enter, Space or Esc), the next level loads.
/// </summary>
public class TalkingSceneBase : MonoBehaviour
{
    public bool isSkippable = true;

    private bool shown;
    private bool nexted;

    protected void Init()
    {
        Prompter prompter = Prompter.CURRENT != null ? Prompter.CURRENT : gameObject.AddComponent<Prompter>();
        prompter.waitForActualInput = false;
        prompter.decay = true;
        prompter.thisExecuteCallback = null;
    }

    private void Update()
    {
        if (nexted || Prompter.CURRENT == null)
            return;
        if (Prompter.CURRENT.IsShowingText)
        {
            shown = true;
        }
        else if (shown)
        {
            Next();
            return;
        }
        if (isSkippable && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape)))
            Next();
    }

    private void Next()
    {
        nexted = true;
        Prompter.CURRENT.ClearInstant();
        SHGUI.Instance.AddViewOnTop(new APPnextlevel());
    }
}
