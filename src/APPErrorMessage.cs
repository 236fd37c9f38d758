using UnityEngine;
using System.Collections.Generic;

public class APPErrorMessage : SHGUIview {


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


	private float delay;
	public List<string> restrictedInstructions;
	public bool restrictDismissing;
	private SHGUIview restrictInstruction;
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


	private void Init(string aMessage){
		string message = aMessage;
		messageContent = message;

		char c = 'z';
		char c2 = 'w';

		string text = LocalizationManager.Instance.GetLocalized("press any key");
		// Box width is the longer of the message and the prompt. With a 5-char message and a
		// 13-char prompt, num is 13 and x is resolutionX/2 - 6.
		int num = ((text.Length > this.messageContent.Length) ? text.Length : this.messageContent.Length);

		x = SHGUI.Instance.resolutionX/2 - num / 2;
		y = 9;
		allowCursorDraw = false;
		blink = new SHGUIblinkview(blinkTime).SetFlipped();
		back = AddSubView( new SHGUIrect(-3, -1, num+4, 3, '0', '▒', 2));
		frame = AddSubView(new SHGUIframe(-2, -1, num + 3, 3, c, null));
		AddSubView(blink);
		this.text = blink.AddSubView(new SHGUItext(message, (num - message.Length) / 2, 1, c2, false));
		instructions2 = AddSubView(new SHGUItext(text, 1, 3, 'z', false));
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
		// Unscaled time, so the delay and timeout still run when Time.timeScale is 0. While delay
		// is positive, fade is forced down every frame, which keeps the box hidden.
		delay -= Time.unscaledDeltaTime;
		if( delay > 0){
			ForceFadeRecursive(-5);
		}

		if( restrictInstruction != null){
			instructions2.hidden = true;
		}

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

		// The timeout counts down only once fully faded in, so the delay and fade-in don't use up
		// its time.
		if( this.fade < 0.99f)
			return;

		if( doTimeOut){
			timeOut -= Time.unscaledDeltaTime;
			if( timeOut < 0){
				Kill();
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
			// Pops up to queueSkips queued views; a null once the queue runs out is skipped.
			for( int j = 0; j < queueSkips; j++){
				SHGUIview s = SHGUI.Instance.PopViewFromQueue();
				if( s != null)
					s.KillInstant();

			}
		}else{

			char c = 'w';
			// Removes the previous taunt so only one is shown at a time.
			if( restrictInstruction != null){
				restrictInstruction.KillInstant();
				c = 'w';
			}
			if( color == 'r'){
				c = 'r';
			}
			restrictInstruction = null;
			// Random.Range with ints excludes the max, giving an index from 0 to Count-1. The list
			// must not be empty when restrictDismissing is true.
			string i = restrictedInstructions[ UnityEngine.Random.Range(0, restrictedInstructions.Count)];
			restrictInstruction = new SHGUItempview(1);

			restrictInstruction.AddSubView( new SHGUItext(i, instructionX, instructionY, c, false ).GoFromRight());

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
		if( key == SHGUIinput.any || key == SHGUIinput.enter ||key == SHGUIinput.esc)
		if( blink.BlinkCounter >= 1)
			Dismiss();
		// Clears Unity's input state after every key, not only the dismissing ones.
		Input.ResetInputAxes();
	}
	public override void ReactToInputMouse (int x, int y, bool clicked, SHGUIinput scroll)
	{
		base.ReactToInputMouse (x, y, clicked, scroll);
		if(clicked)
		if( blink.BlinkCounter >= 1)
			Dismiss();
	}
}
