/*
 * Builds a scripted sequence on an SHGUIanimationtimeline whose phases run one after another: text
 * screens, a looping replay of recorded text frames, a yes/no choice, an ASCII-art console, and a
 * last phase that launches the next level. Start plays a camera effect and calls CreateTimeline,
 * which appends its phases through the AddTextPhase, AddYouDontCarePhase and NextLevelPhase
 * helpers and then pushes the timeline and a scramble overlay onto SHGUI. The fields tease,
 * recordedFrames, console and timeline are shared between these helpers and the phase lambdas. A
 * phase lambda reads whatever object an earlier step last stored in one of those fields.
 * GoalTimeline and SpoilersTimeline build other sequences, and SpoilersTimeline uses the SHGUI
 * view queue rather than the timeline.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities.CameraEffects;

public class Spoilers:ConsoleScriptBase
{
	APPscrollconsole console;
	SHGUIview doYouReally;
	SHGUIview piPyraView;
	APPplayrecordedtext tease;
	/// <summary>
	/// Frames captured once from the localized tease text; later phases rebuild a fresh
	/// APPplayrecordedtext from them so each replay can be configured on its own.
	/// </summary>
	List<TextFrame> recordedFrames;
	SHGUIanimationtimeline timeline;
	void Start () 
	{

		MonoBehaviourSingleton<Utilities.CameraEffects.CameraEffectsManager>.Instance ["BlackMenuIn"].Play ();
		CreateTimeline ();
	}

	void CreateTimeline(){
		timeline = new SHGUIanimationtimeline ();

		// This first instance is only a source of frames; the instance shown on screen is rebuilt
		// from recordedFrames in a later phase and replaces it in the tease field.
		tease = new APPplayrecordedtext (LocalizationAccessHelperExtensions.T("Spoilers.01.TUNNELSPIPIRAMIDATEASE"));
		recordedFrames = tease.GetRecordedFrames ();

		AddTextPhase (3f, LocalizationAccessHelperExtensions.T("Spoilers.02.YOU_ARE_READY_TO_PERFORM_A_REAL"));

		// Starts a looping 12-second replay, and the phase ends after 3 seconds without killing
		// it, so the replay keeps running under the next three text phases until the kill phase
		// below.
		timeline.NewPhase ().OnStart (() => {
			tease = new APPplayrecordedtext (recordedFrames);
			tease.Duration = 12f;
			tease.overrideFadeInSpeed = 0.1f;
			tease.overrideFadeOutSpeed = 0.5f;
			tease.loop = true;
			timeline.AddSubView(tease);
		}).EndAfter (3f);

		// One local shared by the next three phases: each OnStart stores a new view here and the
		// matching OnEnd kills it, which pairs up correctly only because phases run strictly in
		// sequence.
		SHGUIview view = null;

		timeline.NewPhase ().OnStart (() => {
			view = new SHGUIview ();
			string content = LocalizationAccessHelperExtensions.T("Spoilers.03.THIS_IS_YOUR_GOAL");
			// Centres with integer division and shifts one column right; e.g. with resolutionX 64
			// and a 21-character string, x = 32 - 10 + 1 = 23.
			view.x = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2 - content.Length / 2 +1;
			view.y = MonoBehaviourSingleton<SHGUI>.Instance.resolutionY / 2 +1;
			view.AddSubView (new SHGUIglowtext (content).SetEffectSizeUp(16).SetDrawOnlyOnBlack(true).SetHighIntensity());
			timeline.AddSubView (view);
		}).OnEnd(()=>{
			view.Kill();
		}).EndAfter (3f);

		timeline.NewPhase ().OnStart (() => {
			view = new SHGUIview ();
			string content1 = LocalizationAccessHelperExtensions.T("Spoilers.04.WE_NEED_TO_REACH");
			string content2 = LocalizationAccessHelperExtensions.T("Spoilers.05.THE_PYRAMID_CORE");
			// Only the first line's length is used for centring, so the second line starts at the
			// same column.
			view.x = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2 - content1.Length / 2 +1;
			view.y = MonoBehaviourSingleton<SHGUI>.Instance.resolutionY / 2 +1;
			view.AddSubView (new SHGUIglowtext (content1).SetEffectSizeUp(16).SetEffectStartDown(2).SetDrawOnlyOnBlack(true).SetHighIntensity());
			view.AddSubView (new SHGUItext (content2,0,1));
			timeline.AddSubView (view);
		}).OnEnd(()=>{
			view.Kill();
		}).EndAfter (3f);

		timeline.NewPhase ().OnStart (() => {
			view = new SHGUIview ();
			string content1 = LocalizationAccessHelperExtensions.T("Spoilers.06.YOU_NEED_TO_GET_INTO");
			string content2 = LocalizationAccessHelperExtensions.T("Spoilers.07.THE_PYRAMID_CORE");
			view.x = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2 - content1.Length / 2 +1;
			view.y = MonoBehaviourSingleton<SHGUI>.Instance.resolutionY / 2 +1;
			view.AddSubView (new SHGUItext (content1));
			// Here the glow is on the second line, with SetEffectStartUp instead of
			// SetEffectStartDown.
			view.AddSubView (new SHGUIglowtext (content2,0,1).SetEffectSizeUp(16).SetEffectStartUp(2).SetDrawOnlyOnBlack(true).SetHighIntensity());
			timeline.AddSubView (view);
		}).OnEnd(()=>{
			view.Kill();
		}).EndAfter (3f);

		// Kills the looping replay that the second phase stored in tease, then holds half a second
		// before the choice.
		timeline.NewPhase ().OnStart (() => {
			tease.Kill();
		}).EndAfter (0.5f);

		SHGUIchoice choice = null;

		// This phase has no fixed duration: it ends once choice.remove is true, and both answer
		// handlers call choice.Kill().
		timeline.NewPhase ().OnStart (delegate() {
			choice = new SHGUIchoice (LocalizationAccessHelperExtensions.T("Spoilers.08.DO_YOU_WANT_MORE_MOTIVATION"));

			choice.SetOnYes(()=>{
				choice.Kill();
			});

			// On No, the later phases are looked up by the names given with SetName below:
			// spoilersPhase gets an empty start action and an always-true end condition, and
			// dontWantPhase gets a zero duration.
			choice.SetOnNo(()=>{
				timeline.GetPhaseByName("spoilersPhase").OnStart(()=>{
				}).EndCondition(()=>{ return true; });

				timeline.GetPhaseByName("dontWantPhase").SetDuration(0);

				choice.Kill();
			});

			timeline.AddSubView(choice);
		}).EndCondition(()=>{
			// Same as returning choice.remove directly.
			bool win = true;
			return choice.remove == win;
		}).OnEnd(()=>{
			timeline.RemoveView(choice);
		});

		timeline.NewPhase ().OnStart(()=>{
			console=new APPscrollconsole();
			console.AddWait(0.5f);
			// Passes 0.00001f as the last argument after a half-second wait; the phase ends only
			// when the console reports isEmptyAndFinished.
			AsciiArtLineByLine(console,LocalizationAccessHelperExtensions.T("Spoilers.09.SPOILERS"),0.00001f);
			timeline.AddSubView(console);
		}).EndCondition(()=>{
			bool win = true;
			return console.isEmptyAndFinished == win;
		}).SetName("spoilersPhase");

		// After the spoilers come a 5-second text phase, a one-second empty pause, the glowing
		// final-test text named finalTest, and then the level change.
		AddYouDontCarePhase ();
		timeline.NewPhase ().EndAfter (1f);
		AddTextPhase (3f, LocalizationAccessHelperExtensions.T("Spoilers.10.YOUR_FINAL_TEST_BEGINS_NOW"), false, "finalTest");

		NextLevelPhase ();

		// The timeline goes on top first and the non-interactive scramble overlay after it, so the
		// overlay is placed above the timeline.
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(timeline);

		AppHotswitch dsa = new AppHotswitch();
		dsa.IsFilling = false;
		dsa.SetFillWithTransparency(false);
		dsa.dontDrawViewsBelow = false;
		dsa.PlayScrambleOutSound();
		dsa.interactable = false;


		MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop(dsa);
	}

	/// <summary>
	/// Builds a shorter sequence on a fresh timeline and queues it instead of adding it on top; its
	/// phases are appended after it is queued.
	/// </summary>
	void GoalTimeline(){
		tease = new APPplayrecordedtext (LocalizationAccessHelperExtensions.T("Spoilers.01.TUNNELSPIPIRAMIDATEASE"));
		recordedFrames = tease.GetRecordedFrames ();

		timeline = new SHGUIanimationtimeline ();

		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (timeline);

		timeline.NewPhase ().OnStart (() => {
			tease = new APPplayrecordedtext (recordedFrames);
			tease.Duration = 10f;
			tease.overrideFadeInSpeed = 0.5f;
			tease.overrideFadeOutSpeed = 0.5f;
			tease.loop = true;
			timeline.AddSubView(tease);
		}).EndAfter (3f);

		AddTextPhase (4f, LocalizationAccessHelperExtensions.T("Spoilers.12.THIS_IS_YOUR_GOAL"));

		timeline.NewPhase ().OnStart (() => {
			tease.Kill();
		}).EndAfter (1.5f);

		AddTextPhase (3f, LocalizationAccessHelperExtensions.T("Spoilers.14.YOUR_FINAL_TEST_BEGINS_NOW"));

		NextLevelPhase ();
	}

	/// <summary>
	/// The scramble overlay goes on top and is killed instantly after one second through
	/// DelayedInvokeMarshal; after that the choice view, the ASCII-art console and a 3-second temp
	/// view are queued in that order.
	/// </summary>
	void SpoilersTimeline(){
		AppHotswitch scrambleViewIn = new AppHotswitch ();
		scrambleViewIn.IsFilling = false;
		scrambleViewIn.SetFillWithTransparency (false);
		scrambleViewIn.dontDrawViewsBelow = false;
		scrambleViewIn.PlayScrambleOutSound ();

		MonoBehaviourSingleton<SHGUI>.Instance.AddViewOnTop (scrambleViewIn);

		MonoBehaviourSingleton<Assets.Scripts.Utilities.DelayedInvokeMarshal>.Instance.Enqueue (() => {
			scrambleViewIn.KillInstant ();
		},1f);

		// Created here because AddScrambleConsole fills it at once and the No handler in AddChoice
		// kills it.
		console = new APPscrollconsole ();

		doYouReally = new SHGUItempview (3f);
		AddChoice ();
		AddScrambleConsole ();

		string s = LocalizationAccessHelperExtensions.T("Spoilers.15.IF_YOU_REALLY_WANT_TO_KNOW_YOU");
		// Centres on column 32 at row 11; e.g. a 30-character string starts at column 17.
		doYouReally.AddSubView (new SHGUItext (s, 32 - s.Length / 2, 11));
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (
			doYouReally
		);
	}

	void AddChoice(){

		SHGUIview view = new SHGUIview ();

		SHGUIchoice choice = new SHGUIchoice (LocalizationAccessHelperExtensions.T("Spoilers.16.DO_YOU_WANT_TO_KNOW_WHAT_YOU_ARE"));
		
		choice.SetOnYes(()=>{
			view.Kill();
		});
		
		// No tears down the choice, the spoilers console and doYouReally together, reading those
		// fields at the moment the answer is given.
		choice.SetOnNo(()=>{
			view.Kill();
			console.Kill();
			doYouReally.Kill();
		});
		
		view.AddSubView(choice);
		
		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue(view);

	}

	void AddScrambleConsole(){

		console.AddWait (0.5f);

		AsciiArtLineByLine(console,LocalizationAccessHelperExtensions.T("Spoilers.09.SPOILERS"),0.00001f);

		MonoBehaviourSingleton<SHGUI>.Instance.AddViewToQueue (console);

	}

	/// <summary>
	/// Same layout as AddTextPhase, but with plain text and a fixed 5 seconds, and named
	/// dontWantPhase so the No handler in CreateTimeline can set its duration to zero.
	/// </summary>
	void AddYouDontCarePhase(){
		float time = 5f;
		string content = LocalizationAccessHelperExtensions.T("Spoilers.18.I_DON_T_THINK_YOU_CARE_TO_KNOW");
		SHGUIview view = new SHGUIview ();
		view.x = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2 - content.Length / 2;
		view.y = MonoBehaviourSingleton<SHGUI>.Instance.resolutionY / 2 -1;
		view.AddSubView(new SHGUItext(content));

		SHGUIanimationphase phase = timeline.NewPhase ().OnStart (() => {
			timeline.AddSubView(view);
		}).OnEnd (() => {
			view.Kill();
		}).EndAfter (time).SetName("dontWantPhase");
	}

	/// <summary>
	/// Appends one phase that adds a pre-built view on start and kills it on end after time
	/// seconds. The position is computed at build time. With specialFX the glow text also receives
	/// time. When no phaseName is given, the empty string is passed to SetName.
	/// </summary>
	void AddTextPhase(float time, string content, bool clickthrough = false, string phaseName = "", bool specialFX = true){

		SHGUIview view = new SHGUIview ();
		// One row above the vertical centre, without the +1 column shift used by the inline phases
		// in CreateTimeline.
		view.x = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2 - content.Length / 2;
		view.y = MonoBehaviourSingleton<SHGUI>.Instance.resolutionY / 2 -1;

		if (specialFX) {
			view.AddSubView(new SHGUIglowtext(content,0,0,'w',time));
		}
		else{
			view.AddSubView(new SHGUItext(content));
		}

		SHGUIanimationphase phase = timeline.NewPhase ().OnStart (() => {
			timeline.AddSubView(view);
		}).OnEnd (() => {
			view.Kill();
		}).EndAfter (time).SetName(phaseName);
	}

	/// <summary>
	/// Plain-text variant fixed at row 17 instead of near the vertical centre.
	/// </summary>
	void AddTextPhaseLow(float time, string content, bool clickthrough = false){
		SHGUIview view = new SHGUIview ();
		view.x = MonoBehaviourSingleton<SHGUI>.Instance.resolutionX / 2 - content.Length / 2;
		view.y = 17;

		view.AddSubView(new SHGUItext(content));

		SHGUIanimationphase phase = timeline.NewPhase ().OnStart (() => {
			timeline.AddSubView(view);
		}).OnEnd (() => {
			view.Kill();
		}).EndAfter (time);
	}
	
	void Update () 
	{
	
	}

	/// <summary>
	/// Clears TextManager and launches AppHotswitch by name as a filling, transparent scramble.
	/// After 0.5 s it turns the background on, clears again, stores TerminalIn under
	/// menuStartInterpolator and launches the next level. The 1.5 s phase span covers that delay.
	/// </summary>
	void NextLevelPhase(){
		timeline.NewPhase ().OnStart (() => {
			TextManager.THIS.Clear();
			AppHotswitch scrambleViewOut = (SHGUI.Instance.LaunchAppByName("AppHotswitch")) as AppHotswitch;
			scrambleViewOut.IsFilling = true;
			scrambleViewOut.SetFillWithTransparency (true);
			scrambleViewOut.dontDrawViewsBelow = false;
			scrambleViewOut.PlayScrambleOutSound();

			MonoBehaviourSingleton<Assets.Scripts.Utilities.DelayedInvokeMarshal>.Instance.Enqueue (() => {
				MonoBehaviourSingleton<SHGUI>.Instance.TurnBackgroundOn(true);
				TextManager.THIS.Clear();
				SaveManager.Instance.SetValue("menuStartInterpolator", "TerminalIn");
				SHGUI.Instance.LaunchLevelViaApp(LevelSetup.GetNextLevelInfo());
			},0.5f);
		}).EndAfter (1.5f);
	}
}
