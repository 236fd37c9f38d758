using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Remembers what the player has shown they know ("walking", "JUMP", "takedown" ...) and shows a
/// requested tutorial hint as a subtitle only while its knowledge is still missing. A hint waits
/// its delay in real time, stays up at least its minimum time, and goes away once the player
/// learns the thing it teaches.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public static TutorialManager CURRENT;

    private readonly Dictionary<string, bool> playerKnowledge = new Dictionary<string, bool>();

    private string requestedMessage;
    private string requestedKnowledge;
    private float showTime;
    private float minimumHideTime;
    private bool messageShown;

    private void Awake()
    {
        CURRENT = this;
    }

    private void OnDestroy()
    {
        if (CURRENT == this)
        {
            CURRENT = null;
        }
    }

    public void SetPlayerKnowledge(string knowledge, bool known)
    {
        playerKnowledge[knowledge] = known;
    }

    public void RequestTutorialMessage(string message, string knowledge, float delay, float minimumDisplayTime)
    {
        if (KnowsAlready(knowledge))
        {
            return;
        }
        ResetTutorialMessage();
        requestedMessage = message;
        requestedKnowledge = knowledge;
        showTime = Time.unscaledTime + delay;
        minimumHideTime = showTime + minimumDisplayTime;
    }

    public void ResetTutorialMessage()
    {
        if (messageShown)
        {
            TextManager.SetSubtitle(string.Empty);
        }
        messageShown = false;
        requestedMessage = null;
        requestedKnowledge = null;
    }

    public void ResetKnowledge()
    {
        playerKnowledge.Clear();
        ResetTutorialMessage();
    }

    private bool KnowsAlready(string knowledge)
    {
        bool known;
        return playerKnowledge.TryGetValue(knowledge, out known) && known;
    }

    private void Update()
    {
        if (requestedMessage == null)
        {
            return;
        }
        bool known = KnowsAlready(requestedKnowledge);
        if (!messageShown)
        {
            if (known)
            {
                ResetTutorialMessage();
            }
            else if (Time.unscaledTime >= showTime)
            {
                TextManager.SetSubtitle(requestedMessage.T());
                messageShown = true;
            }
        }
        else if (known && Time.unscaledTime >= minimumHideTime)
        {
            ResetTutorialMessage();
        }
    }
}
