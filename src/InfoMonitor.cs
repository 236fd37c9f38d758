/*
 * Shows the current challenge's hand text on a child monitor screen, refreshing once per unscaled
 * second while that challenge's stopwatch runs and blanking the screen once after it stops. Each
 * refresh splits the text on '|' into words and builds a new sequence from the MindController
 * singleton. It cancels the words of the sequence held in the slot for the monitor's text canvas,
 * stores the new one there, and switches the monitor to the matching full-screen text distributor.
 * The monitor is only enabled in a challenge with one of the timed run modifiers on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InfoMonitor : MonoBehaviour
{
	public float Duration;

	public float Delay;

	public GameObject PivotalObject;

	/// <summary>
	/// Four null slots indexed by text canvas ID; Start sets the ID to 3, so only the last slot is
	/// used.
	/// </summary>
	private List<MindControlSequence> monitorSequences = new List<MindControlSequence>(new MindControlSequence[4]);

	private MonitorScreenDistributorSwitcher actualMonitor;

	private bool textSetUp;

	private float time;

	private bool clearText;

	private void Start()
	{
		actualMonitor = base.GetComponentInChildren<MonitorScreenDistributorSwitcher>();
		actualMonitor.textcanvasID = 3;
		// Starting at one second means the first text appears one second after the stopwatch
		// starts.
		time = 1f;
		actualMonitor.gameObject.SetActive(ChallengeManager.InChallenge && (VRModifiers.Instance.TenMinRun || VRModifiers.Instance.SpeedrunGT || VRModifiers.Instance.SpeedrunRT));
	}

	private void Update()
	{
		if (ChallengeManager.InChallenge && ChallengeManager.Instance.GetCurrent().StartWatch)
		{
			time -= Time.unscaledDeltaTime;
			if (time < 0f)
			{
				time = 1f;
				GetInfoText();
				// Marks that text was shown so the else branch blanks the screen exactly once
				// after the challenge or stopwatch ends.
				clearText = true;
			}
		}
		else if (clearText)
		{
			clearText = false;
			// Splitting an empty string yields one empty word, so the replacement sequence clears
			// the old text rather than adding to it.
			TextOnMonitorInternal(string.Empty.Split('|'));
		}
	}

	private void GetInfoText()
	{
		string[] words = new string[]
		{
			string.Empty
		};
		if (ChallengeManager.InChallenge)
		{
			words = ChallengeManager.Instance.GetCurrent().GetTextToShowOnHand().Split(new char[]
			{
				'|'
			});
		}
		this.TextOnMonitorInternal(words, this.Duration, this.Delay, string.Empty);
	}

	private void TextOnMonitorInternal(string[] words, float duration = 1f, float wordDelay = 1f, string distibutorOnComplete = "")
	{
		MindControlSequence mindControlSequence = MonoBehaviourSingleton<MindController>.Instance.Sequence();
		foreach (string text in words)
		{
			mindControlSequence.AddWord(text, wordDelay).SetDurationMultiplier(duration).SetScale(1f).SetAppearAudio("Sounds/Source/R_Terminal_redpong", true).SetRenderCameraID(actualMonitor.textcanvasID).SetAudioPositionOverrride(actualMonitor.transform.position);
		}
		// Ends the previous sequence and cancels each of its words before replacing it, so two
		// sequences never write to the same canvas.
		if (this.monitorSequences.Count > actualMonitor.textcanvasID - 1 && this.monitorSequences[actualMonitor.textcanvasID] != null)
		{
			this.monitorSequences[actualMonitor.textcanvasID].finished = true;
			for (int j = 0; j < this.monitorSequences[actualMonitor.textcanvasID].words.Count; j++)
			{
				this.monitorSequences[actualMonitor.textcanvasID].words[j].CancelDisplayingWord();
			}
		}
		this.monitorSequences[actualMonitor.textcanvasID] = mindControlSequence;
		// "loop" makes the sequence repeat; any other non-empty name switches the monitor to that
		// distributor when the sequence completes. GetInfoText passes an empty string, so neither
		// happens there.
		if (distibutorOnComplete != string.Empty)
		{
			if (distibutorOnComplete == "loop")
			{
				mindControlSequence.loop = true;
			}
			else
			{
				mindControlSequence.OnComplete += delegate ()
				{
					actualMonitor.SwitchDistributor(distibutorOnComplete, 0f, false);
				};
			}
		}
		actualMonitor.SwitchDistributor("FullScreenText_" + actualMonitor.textcanvasID, 0f, false);
	}
}
