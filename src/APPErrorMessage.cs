/*
 * Shows a modal error box in the SHGUI text interface: Init centers a red framed message that
 * blinks, and reveals a "press any key" prompt at the fifth blink. Key presses or clicks call
 * Dismiss once the first blink has happened. Dismiss either kills the box, invokes OnDismiss and
 * discards queued views, or, when restricted instructions were added, keeps the box open and shows
 * one of them at random with a sound. The Set and Add methods return the instance so they can be
 * chained before the view is shown, and Update applies the delay fade and the timeout.
 */
using UnityEngine;
using System.Collections.Generic;

public class APPErrorMessage : SHGUIview {


	/// <summary>
	/// Number of views popped from the SHGUI queue and killed instantly on dismissal.
	/// </summary>
	private int queueSkips = 1;
	private string messageContent = string.Empty;
	private float blinkTime = 0.6f;

	private float timeOut;
	private bool doTimeOut;

	private SHGUIview instructions1;
	private SHGUIview instructions2;
	private SHGUIview frame;
	private SHGUIview text;
	private SHGUIview back;


	/// <summary>
	/// Seconds left during which Update holds the view faded out; counted down with unscaled time
	/// every frame.
	/// </summary>
	private float delay;
	public List<string> restrictedInstructions;
	public bool restrictDismissing;
	private SHGUIview restrictInstruction;
	/// <summary>
	/// Position for restricted instruction text: X is the message length and Y is copied from the
	/// prompt's row.
	/// </summary>
	private int instructionX;
	private int instructionY;

	private SHGUIblinkview blink;
	private SHGUIblinkview blink2;
	public System.Action OnDismiss;


	public APPErrorMessage():base(){
		Init( "ERROR");
	}

	public APPErrorMessage(string message):base(){
		Init( message);
	}


	private void Init(string message){
		messageContent = message;

		char frameColor = 'z';
		char textColor = 'w';

		string prompt = LocalizationManager.Instance.GetLocalized("press any key");
		// Box width is the longer of the message and the prompt. With a 5-char message and a
		// 13-char prompt, boxWidth is 13 and x is resolutionX/2 - 6.
		int boxWidth = ((prompt.Length > this.messageContent.Length) ? prompt.Length : this.messageContent.Length);

		x = SHGUI.Instance.resolutionX/2 - boxWidth / 2;
		y = 9;
		allowCursorDraw = false;
		// The message text is a child of this blink view, so the message blinks, and its
		// BlinkCounter gates both the prompt reveal and input.
		blink = new SHGUIblinkview(blinkTime).SetFlipped();
		back = AddSubView( new SHGUIrect(-3, -1, boxWidth+4, 3, '0', '▒', 2));
		frame = AddSubView(new SHGUIframe(-2, -1, boxWidth + 3, 3, frameColor, null));
		AddSubView(blink);
		this.text = blink.AddSubView(new SHGUItext(message, (boxWidth - message.Length) / 2, 1, textColor, false));
		instructions2 = AddSubView(new SHGUItext(prompt, 1, 3, 'z', false));
		instructions2.hidden = true;
		instructionX = message.Length;
		instructionY = instructions2.y;

		dontDrawViewsBelow = false;

		restrictedInstructions = new List<string>();

		AddSubView(new SHGUIplaysound(SHGUIsound.incomingmessage));

		SetRed();


	}



	public APPErrorMessage SetTimeOut(float time){
		this.timeOut = time;
		doTimeOut = true;
		// Timed messages blink at 0.3 seconds instead of the default 0.6.
		this.blink.blinkTime = 0.3f;

	
		return this;
	}
	public APPErrorMessage SetRed(){

		
		this.frame.SetColorRecursive('r');
		this.text.SetColorRecursive('r');
		if( instructions1 != null)
			this.instructions1.SetColorRecursive('r');
		if( instructions2 != null)
			this.instructions2.SetColorRecursive('r');
		this.color = 'r';
		return this;
	}
	public APPErrorMessage SetDelay(float delay){
		this.delay = delay;
		return this;
	}

	public APPErrorMessage SetQueueSkips( int skips){
		queueSkips = skips;
		return this;
	}

	public APPErrorMessage AddRestrictInstruction( string i){
		this.restrictedInstructions.Add(i);
		restrictDismissing = true;
		return this;
	}

	public override void Update(){
		base.Update();
		delay -= Time.unscaledDeltaTime;
		if( delay > 0){
			ForceFadeRecursive(-5);
		}

		if( restrictInstruction != null){
			instructions2.hidden = true;
		}

		// Timed messages hide the prompt and background on every frame.
		if( doTimeOut){
			if( instructions1 != null)
				instructions1.hidden = true;
			instructions2.hidden = true;
			back.hidden = true;
		}

		if( blink.BlinkCounter == 5 && instructions2.hidden){
			instructions2.hidden = false;
			instructions2.PunchIn(0);
		}

		// The timeout only counts down once the view is nearly fully faded in, so time spent in
		// the delay does not use it up.
		if( this.fade < 0.99f)
			return;

		if( doTimeOut){
			timeOut -= Time.unscaledDeltaTime;
			if( timeOut < 0){
				Kill();
				// Cleared so that Kill runs only once.
				doTimeOut = false;
			}
		}
	}

	public void Dismiss(){
		if( !restrictDismissing){
			Kill();
			if( OnDismiss != null){
				OnDismiss.Invoke();
			}
			// With queueSkips 1, one queued view is popped and killed; a null pop is skipped.
			for( int j = 0; j < queueSkips; j++){
				SHGUIview queuedView = SHGUI.Instance.PopViewFromQueue();
				if( queuedView != null)
					queuedView.KillInstant();

			}
		}else{

			char textColor = 'w';
			// Any earlier instruction is removed instantly, so only one is visible at a time.
			if( restrictInstruction != null){
				restrictInstruction.KillInstant();
				textColor = 'w';
			}
			if( color == 'r'){
				textColor = 'r';
			}
			restrictInstruction = null;
			// The integer Random.Range excludes its upper bound, so any index from 0 to Count-1
			// can be picked.
			string taunt = restrictedInstructions[ UnityEngine.Random.Range(0, restrictedInstructions.Count)];
			restrictInstruction = new SHGUItempview(1);

			restrictInstruction.AddSubView( new SHGUItext(taunt, instructionX, instructionY, textColor, false ).GoFromRight());

			AddSubView( restrictInstruction);
			PunchIn(0.8f);

			restrictInstruction.PunchIn(0);


			SHGUI.Instance.PlaySound(SHGUIsound.noescape);
		}
	}

	public void Read(){
		SHGUI.Instance.AddViewOnTop( new APPkill());
	}

	public override void ReactToInputKeyboard (SHGUIinput key)
	{
		base.ReactToInputKeyboard (key);
		// Input that arrives before the first blink is ignored, and Unity's input axes are reset
		// after every key event.
		if( key == SHGUIinput.any || key == SHGUIinput.enter ||key == SHGUIinput.esc)
		if( blink.BlinkCounter >= 1)
			Dismiss();
		Input.ResetInputAxes();
	}
	public override void ReactToInputMouse (int x, int y, bool clicked, SHGUIinput scroll)
	{
		base.ReactToInputMouse (x, y, clicked, scroll);
		// Clicks follow the same first-blink rule as keys.
		if(clicked)
		if( blink.BlinkCounter >= 1)
			Dismiss();
	}
}
