/*
 * Builds a short timeline: after a one-second delay, one localized prompter line is spoken, then
 * next-level phases follow.
 */
using UnityEngine;

public class Approaching1 : ApproachingBase
{
	void Start()
	{
		InitTimeline();
		InitTimeline();
		InitSpeakLab(1f); //Delay before "coming online"
		AddPrompterToSpeakLab(LocalizationAccessHelperExtensions.T("Approaching1.01.ETUSEDTOSWITCHINGBODIESW4"));
		EndSpeakLab();
		AddNextLevelPhase();
		AddNextLevelPhase();
	}
}
