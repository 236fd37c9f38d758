/*
 * Single-line text entry centered on screen. Each frame it appends Unity's Input.inputString,
 * applies backspaces and shows the text with a blinking block cursor. On Enter it passes the text,
 * wrapped in S>| markers, to TextManager.DisplayQuick. While TextManager is not clean the field is
 * hidden and no input is read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class APPdisplaytext : SHGUIview {
    SHGUItext textField;
    string inputCommand = string.Empty;
    bool exit;

    /// <summary>
    /// Counts down in unscaled time once TextManager is clean. The field stays hidden until the
    /// value drops below zero.
    /// </summary>
    float reapearDelay;

    public APPdisplaytext() {
        inputCommand = string.Empty;
        textField = AddSubView(new SHGUItext(string.Empty,SHGUI.Instance.GetCenterX(string.Empty),SHGUI.Instance.GetCenterY(),'F',false)) as SHGUItext;
    }

	public override void Update ()
	{
        base.Update();
        // Every busy frame resets the delay to 0.4. The field therefore reappears about 0.4 s
        // after the last frame in which TextManager was not clean.
        if(!TextManager.THIS.IsClean()){
            reapearDelay = 0.4f;
            textField.hidden = true;
            return;
        }else{
            reapearDelay -= Time.unscaledDeltaTime;
            if(reapearDelay < 0f){
                textField.hidden = false;
            }else{
                return;
            }
        }

        bool enter = false;

        if(Input.inputString.Length > 0){
            inputCommand += Input.inputString;
        }

        // Each '\b' removes itself and the character before it, and i steps back so the loop
        // re-reads the shifted index. Example: "ab\b" loses the '\b', then 'b', leaving "a". A
        // leading '\b' with nothing before it removes only itself.
        for (int i = 0; i < inputCommand.Length; i++)
        {
            char letter = inputCommand[i];
            if(letter.Equals('\b')){
                inputCommand = inputCommand.Remove(i--,1);
                if(i >= 0){
                    inputCommand = inputCommand.Remove(i--,1);
                }
            }
        }

        // A '\r' cuts off it and everything after it, and marks Enter. A backtick seen before any
        // '\r' requests exit. The backtick itself stays in the text, but the view is killed this
        // frame.
        for (int i = 0; i < inputCommand.Length; i++)
        {
            char letter = inputCommand[i];
            if(letter.Equals('\r')){
                inputCommand = inputCommand.Remove(i,inputCommand.Length - i);
                enter = true;
                break;
            }else if(inputCommand[i].Equals('`')){
                exit = true;
            }
        }

        if(Input.GetKeyDown(KeyCode.Escape))exit = true;

        if(exit){
        	Kill();
            // Clears Unity's input state after Kill, so the same keys are not read again by other
            // input code this frame.
            Input.ResetInputAxes();
        	return;
        }


        // The cursor shows while sin(t·10) is positive. That gives a blink period of 2π/10 ≈ 0.63
        // s in real time.
        string postFix = Mathf.Sin(Time.realtimeSinceStartup * 10) > 0 ? "█" : string.Empty;

        textField.text = inputCommand + postFix;
        textField.x = SHGUI.Instance.GetCenterX(inputCommand);

        // After Enter the text stays in inputCommand, truncated at the '\r'. It is not cleared
        // here.
        if(enter){
        	TextManager.DisplayQuick("S>|" + inputCommand + "|S>",0.4f);
        }

        Input.ResetInputAxes();
	}


	public override void Redraw (int offx, int offy)
	{
        base.Redraw(offx,offy);
		
	}

}
