/*
 * Plays a scripted credits sequence on a scroll console, over a hidden video view and a hidden
 * ASCII morph background. Waits, actions and prompter lines are queued onto the console in the
 * order the constructor calls them, so the queue order is also the display order. A full-screen
 * black rectangle covers the screen until the first queued wait passes. A queued action then kills
 * the rectangle and reveals the morph background. Escape kills the whole view.
 */
using System;
using UnityEngine;

public class APPcredits2 : SHGUIview {
    APPscrollconsole console;
    APPvideo video;
    AppAsciiMorph asciiMorphBackground;

    /// <summary>
    /// Subviews are added in this order: video, morph background, then the console. The console
    /// setup adds the black rectangle last, after the console.
    /// </summary>
    public APPcredits2() {
        Init();
        allowCursorDraw = false;
        AddVideoPlayback();

        asciiMorphBackground = AddSubView(new AppAsciiMorph()) as AppAsciiMorph;
        asciiMorphBackground.hidden = true;

        AddScrollConsole();
    }

    void AddVideoPlayback(){
        string videoFileName = "psypawlowa";

        // The video is built with drawVideo off, and its instruction, label, frame and
        // progress-bar subviews are hidden. None of those parts put visible characters on screen.
        video = new APPvideo(videoFileName,true) {
            drawVideo = false
        };

        video.APPINSTRUCTION.hidden = true;
        video.APPLABEL.hidden = true;
        video.APPFRAME.hidden = true;
        video.progressBar.hidden = true;

        AddSubView(video);
    }

    void AddScrollConsole(){
        console = new APPscrollconsole();
        console.HideChatFrames();
        console.skippable = true;
        console.leaveChatLocalizedString = "SKIP_ASCII_INPUT";
        AddSubView(console);

        // The rectangle spans the full SHGUI resolution. It stays until the queued action below
        // kills it.
        SHGUIview blackRect = AddSubView(new SHGUIrect(0,0,SHGUI.Instance.resolutionX,SHGUI.Instance.resolutionY,'0','█',2));

        // Nothing else is queued before this 13.15 wait. The rectangle and hidden background
        // therefore hold for that long before the first credit line.
        console.AddWait(13.15f);

        console.AddAction(()=>{
            blackRect.Kill();
            asciiMorphBackground.hidden = false;
        });

        AddCreditedLine("SUPERHOT",string.Empty);

        console.AddEmptyLine(0);

        AddCreditedLine("game director","Adam Brenner");
        AddCreditedLine("art director","Erik Dahl");
        AddCreditedLine("programming","Tom Quill");
        AddCreditedLine("programming","Leon Marsh");
        AddCreditedLine("story","Victor Hale");
        AddCreditedLine("business","Oscar Reyes");

        // The action sits after the sixth credited line in the queue. The console switches to
        // quit-only instructions when playback reaches this point, not when the constructor runs.
        console.AddAction(()=>{
            console.ShowOnlyQuitInstructions();
        });

        AddCreditedLine("PR","Milo Grant");
        AddCreditedLine("level design","Nico Varga");
        AddCreditedLine("3d art","Felix Stone");
        AddCreditedLine("3d art","Hugo Lind");
        AddCreditedLine("sound","Simon Reed");
        AddCreditedLine("additional animations","Northwind Animations");
        // Names are split on '|', so this value yields ten entries: five names and five empty
        // strings. Each entry becomes its own prompter line using 0.5 instead of 0.1. Ten is even,
        // so AddCreditedLine also adds the extra 0.1 empty line.
        AddCreditedLine("additinal credits","Karl Moss|Ivan Cole|Jonas Frey|Emil Ross|Tobias Wren|||||");



        console.AddPrompterToQueue("^Cw Huge thanks to all you guys, our beta backers :)!",0.1f,false);

        console.AddEmptyLine(0.1f);
        console.AddEmptyLine(0.1f);
        console.AddEmptyLine(0.1f);
        console.AddWait(3f);

        // Loads the "backerlist" text resource; one backer entry per line, none when it is missing.
        TextAsset backers = Resources.Load("backerlist") as TextAsset;
        AddBackers(backers != null ? backers.text : string.Empty);

        console.AddEmptyLine(0.5f);
        console.AddEmptyLine(0.5f);
        console.AddEmptyLine(0.5f);
        console.AddEmptyLine(0.5f);
        console.AddEmptyLine(0.5f);
        console.AddPrompterToQueue(" THANKS FOR YOUR SUPPORT. YOU ARE AWESOME.",0.1f,false);
        console.AddPrompterToQueue(" THIS GAME WOULDN'T BE POSSIBLE WITHOUT YOU.",0.1f,false);
        console.AddPrompterToQueue(" SUPERHOT TEAM SALUTES YOU.",0.1f,false);

    }

    /// <summary>
    /// Queues one prompter per '\n'-separated line, word-wrapping long lines. An empty string still
    /// splits into one empty element, so it queues a single blank backer line.
    /// </summary>
    void AddBackers(string backers){
        string[] lines = backers.Split('\n');
        // Lines of 53 characters or fewer are queued unchanged; longer lines are broken at spaces.
        int lineLen = 54;

        for (int i = 0; i < lines.Length; i++)
        {
            if(lines[i].Length < lineLen){
                console.AddPrompterToQueueFaster("^Cw " + lines[i],0.5f,false);
            }else{
                // tempLine starts as " " and grows by " " + word. When the next word would push
                // the length past 54, the current text is queued and the word starts a new
                // tempLine without a leading space. Example: tempLine of 50 characters and a
                // 6-letter word gives 56 > 54, so the 50 characters go out first.
                string[] words = lines[i].Split(' ');
                string tempLine = " ";
                for (int j = 0; j < words.Length; j++)
                {
                    if(tempLine.Length + words[j].Length > lineLen){
                        console.AddPrompterToQueueFaster("^Cw " + tempLine,0.5f,false);
                        tempLine = words[j];
                    }else{
                        tempLine += " " + words[j];
                    }
                }
                // The last partial line is left after the loop and is queued here.
                console.AddPrompterToQueueFaster("^Cw" + tempLine,0.5f,false);
            }
        }
    }


    /// <summary>
    /// Queues the role line, then one line per '|'-separated name, then spacing. Names get 0.5 when
    /// there are several and 0.1 for a single one. An empty person string still splits into one
    /// empty element, so the title credit produces one blank name line.
    /// </summary>
    void AddCreditedLine(string thing,string person){
        SHGUIprompter prompter = console.AddPrompterToQueue("^Cw " + thing,0.1f,false);
        prompter.backColor = 'x';
        string[] persons = person.Split('|');
        int i = 0;
        for(;i < persons.Length;i++){
            SHGUIprompter prompterPerson = console.AddPrompterToQueue("^Cw " + persons[i],persons.Length > 1 ? 0.5f : 0.1f,false);
            prompterPerson.backColor = 'x';
        }
        // After the loop, i equals the name count. Even counts get an extra 0.1 empty line before
        // the usual 2f gap; odd counts, such as a single name, get only the 2f gap.
        if(i%2 == 0){
            console.AddEmptyLine(0.1f);
        }
        console.AddEmptyLine(2f);
    }


	/// <summary>
	/// The base handler sees the key first; Escape then kills this view.
	/// </summary>
	public override void ReactToInputKeyboard (SHGUIinput key)
	{
        base.ReactToInputKeyboard(key);
        if(key == SHGUIinput.esc){
            Kill();
        }
	}

	public override void ReactToInputMouse (int x, int y, bool clicked, SHGUIinput scroll)
	{
        base.ReactToInputMouse(x, y, clicked, scroll);
	}
}
