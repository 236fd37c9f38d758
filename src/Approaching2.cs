/*
 * Builds a timeline that speaks one localized prompter line after a one-second delay, then adds a
 * next-level phase.
 */
using UnityEngine;

public class Approaching2 : ApproachingBase
{
	void Start()
	{
		InitTimeline();
		InitSpeakLab(1f); //Delay before "coming online"
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching2.01.HISISNEESARYFORYOURTRANSORATION"));
		EndSpeakLab();
		AddNextLevelPhase();
	}
}
