/*
 * Shows an occasional quick text line in response to game actions. Start publishes the static
 * Instance and registers a localized phrase list for headshots with a chance of 0.1. Other code
 * calls RegisterAction, which rolls against that chance and shows one random phrase, but only when
 * the TextManager queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommentaryManager : MonoBehaviour
{
    #region to find in every prefab. part of patch 
    public static CommentaryManager Instance;
    #endregion

    //dictionary of all action with list of variant for response
    private Dictionary<CommentedAction, ChancePhrase> oneLiners;

    void Start()
    {

        Instance = this;

        oneLiners = new Dictionary<CommentedAction, ChancePhrase>();
        AddPhrases(CommentedAction.headshot, 
            0.1f , LocalizationAccessHelperExtensions.ListT("CommentaryManager.01.HEAD_SHOT__BOOM__MIND_BLOWN__HEADS").ToArray());
    }

    public void AddPhrases(CommentedAction action, float chance, string[] phrases)
    {
        // A second registration for the same action is logged and ignored, so the first chance and
        // phrases stay.
        if (!oneLiners.ContainsKey(action))
        {
            oneLiners.Add(action, new ChancePhrase(chance, phrases));
        }
        else
        {
            Debug.Log("adding same key for Commented Actions");
        }
    }

    /// <summary>
    /// Calls that come before Start has run, or while the component is disabled, are dropped
    /// silently.
    /// </summary>
    public static void RegisterAction(CommentedAction action)
    {
        if (Instance == null || !Instance.enabled)
            return;
        Instance.DisplayTextForAction(action);
    }

    private void DisplayTextForAction(CommentedAction action)
    {

        if (!oneLiners.ContainsKey(action))
            return;

        ChancePhrase actionReaction = oneLiners[action];

        // Random.value lies in [0,1]. With a chance of 0.1 the code returns unless the value is at
        // least 0.9, so a phrase shows about one time in ten.
        if (Random.value < 1.0f - actionReaction.chance)
            return;

        if (TextManager.THIS.IsQueueEmpty() && actionReaction.phrases.Length > 0)
            TextManager.DisplayQuick(actionReaction.phrases[Random.Range(0, actionReaction.phrases.Length)], 0.2f);

    }
    
}


internal class ChancePhrase
{
    public string[] phrases;
    public float chance;

    public ChancePhrase(float chance ,string[] phrases)
    {
        this.phrases = phrases;
        this.chance = chance;
    }
}
