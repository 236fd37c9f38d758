/*
 * Fades in, starts endless mode with InitEndless, shows one localized line and then calls
 * KillemAllEnding(false).
 */
using UnityEngine;

public class Beltatix_oldboy_break_in_EndlessFlowControl : LevelTimeline
{
	void Start ()
	{
		Init ();	
		WaitForLevelLoad();
		
		StandardFadeIn(1);
		InitEndless();

		DisplayText(LocalizationAccessHelperExtensions.T("Beltatix_oldboy_break_in_EndlessFlowControl.01.KEEP_ON_BREAKING"), 0.4f);
		KillemAllEnding(false);
	}
    
}
