/*
 * Plays back a list of recorded text frames as a full-screen grayscale animation, either forwards
 * or backwards. Frames come from one of two TunnelsManager lists, or from a Resources text asset
 * that holds a length-prefixed JSON string. They are kept in a static list, so creating any
 * instance replaces the frames that every instance plays. Redraw advances a progress value from
 * unscaled time and remaps it through an optional curve. It then lets CheckEndingAndLooping handle
 * the end of playback and paint a frame, and finally picks the next frame index. To play
 * backwards, call SetDirection(false) after the frames are loaded.
 */
using UnityEngine;
using System.IO;
using System;
using Newtonsoft.Json;

using System.Collections.Generic;




public class APPplayrecordedtext : SHGUIview
{
    private static List<TextFrame> recordedTexts;

	public APPplayrecordedtext(string savedText)
	{
		Setup(savedText);
		
		allowCursorDraw = false;
	}

    /// <summary>
    /// Takes the given list as it is, without Setup, so overrideFadeOutSpeed keeps its inherited
    /// value.
    /// </summary>
    public APPplayrecordedtext(List<TextFrame> recordedFrames)
    {
        recordedTexts = recordedFrames;

        allowCursorDraw = false;
    }

    public APPplayrecordedtext()
	{
		Setup("savedTunnel");
		
		Init();
	}

    public List<TextFrame> GetRecordedFrames()
    {
        return recordedTexts;
    }
    
    /// <summary>
    /// Returns this for chaining. Going backwards swaps the progress range to run from 1 to 0 and
    /// starts at the last frame; this reads recordedTexts.Count, so the frames must already be set.
    /// </summary>
    public APPplayrecordedtext SetDirection(bool directionIn)
    {
        if (directionIn)
        {
            direction = 1;
            InitialProgress = 0;
            FinalProgress = 1;
        }

        else
        {
            direction = -1;
            InitialProgress = 1;
            FinalProgress = 0;
        }

        if (! directionIn)
        {
            currentFrame = recordedTexts.Count -1;
        }

        return this;
    }

    /// <summary>
    /// Index into recordedTexts of the frame being shown; Redraw keeps it within 0..Count-1.
    /// </summary>
    public int currentFrame;

	private int updateFrameCounter;
	private int direction = 1;
	
	public float FinalProgress = 1, Duration = 3;
	public bool finished = false;
	public bool loop = false;
    public bool StayOnLastFrame = false;
    
    public float CurrentProgress, InitialProgress;

	/// <summary>
	/// darknessFade is a target that the drawn brightness eases toward; whitenessFade adds white
	/// and drains over time in Update.
	/// </summary>
	public float darknessFade = 1, whitenessFade;
	private float currentDarknessFade = 1;
    
    public bool IgnoreWhite = false;

    public AnimationCurve PositionCurve;
    
    private void Setup(string savedText)
    {
       	overrideFadeOutSpeed = 0.1f;

		// Two names map to frame lists already held by TunnelsManager; any other name is loaded
		// from Resources.
		if (savedText == "TunnelsSlow")
		{
            recordedTexts = TunnelsManager.RecordedTunnelsSlow;
        }

		else if (savedText == "TunnelsServerV5") {
            recordedTexts = TunnelsManager.RecordedTunnelsPyramid;
		}

		else
		{
			try 
			{
				// Any failure here, including a missing asset, is logged with the name and
				// rethrown to whoever called the constructor.
				TextAsset bindata  	= 	Resources.Load( savedText) as TextAsset;
				Stream stream 		= 	new MemoryStream( bindata.bytes);

				string json 		= 	ReadSerializedString(stream);
				recordedTexts 		= 	JsonConvert.DeserializeObject<List<TextFrame>>(json);
			}
			catch (Exception)
			{
				Debug.LogError("Failed to load RecordedText : " + savedText);
				throw;
			}
		}
    }

    // Reads a single string stored in the binary serialization format without deserializing arbitrary types.
    internal static string ReadSerializedString(Stream stream)
    {
        // Layout read: a zero byte, 16 skipped bytes, a type byte that must be 6, a skipped 32-bit
        // value, then a UTF-8 string with BinaryReader's 7-bit length prefix. Any other first or
        // type byte throws InvalidDataException.
        using (BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.UTF8))
        {
            if (reader.ReadByte() != 0)
            {
                throw new InvalidDataException("Unexpected serialization header");
            }

            reader.ReadBytes(16);

            if (reader.ReadByte() != 6)
            {
                throw new InvalidDataException("Serialized data is not a string");
            }

            reader.ReadInt32();
            return reader.ReadString();
        }
    }
    
    private void Init()
    {
    }

    public override void Redraw(int offx, int offy)
    {
        // Closes a share of the gap to darknessFade in proportion to frame time; at 60 fps each
        // frame closes about 4/60 of the remaining gap.
        currentDarknessFade += (darknessFade - currentDarknessFade) * Time.unscaledDeltaTime * 4;
        
        if (!fadingOut && !remove)
        {
            // With Duration 3, progress goes from 0 to 1 in three seconds of real time, whatever
            // Time.timeScale is.
            CurrentProgress += Time.unscaledDeltaTime / Duration;

			if (TunnelsManager.Instance.OverrideProgress)
			{
				CurrentProgress = TunnelsManager.Instance.OverrideProgressVelue;
			}

			float progress = CurrentProgress;
            
            // The curve only applies to time-driven progress; an override value is used as it
            // stands.
            if (PositionCurve != null && !TunnelsManager.Instance.OverrideProgress)
            {
                progress = PositionCurve.Evaluate(CurrentProgress);
            }

			// Runs before the new index is computed, so it paints the frame chosen on the previous
			// pass.
			CheckEndingAndLooping();

            if (direction > 0)
            {
                // Forward example: with 100 frames and range 0..1, progress 0.5 gives frame 50.
                // Progress 1 gives 100, which the clamp below turns into 99.
                currentFrame = (int)(recordedTexts.Count * InitialProgress + (recordedTexts.Count * (FinalProgress - InitialProgress)) * progress);
            }

            else
            {
                // Backward example: with 100 frames and range 1..0, progress 0.5 gives 99 - 50 =
                // 49. Progress 1 gives -1, which is clamped to 0.
                currentFrame = (int)((recordedTexts.Count - 1) * InitialProgress - (recordedTexts.Count * Mathf.Abs(FinalProgress - InitialProgress)) * progress);
            }
            
            currentFrame = Mathf.Clamp(currentFrame, 0, recordedTexts.Count - 1);
        }
        
        base.Redraw(offx, offy);
    }

	public override void Update()
	{
		base.Update();

        // Drops by 0.5 per real second, so a value of 1 stops adding white after two seconds; it
        // keeps falling below zero but is clamped where it is used.
        whitenessFade -= Time.unscaledDeltaTime * 0.5f;
		
	}

	private void CheckEndingAndLooping()
	{
		// Reaching the end is ignored while TunnelsManager overrides progress.
		if (CurrentProgress >= 1 && !TunnelsManager.Instance.OverrideProgress)
		{
			if (! loop)
			{
				finished = true;
			}

			else
			{
				if (direction > 0)
				{
					CurrentProgress = 0;
					currentFrame = 0;
				}

				else
				{
					currentFrame = recordedTexts.Count -1;
					CurrentProgress = 0;
				}
			}

			// Without StayOnLastFrame, the pass that reaches the end returns before painting. Once
			// finished, every later pass returns here too, so nothing more is painted.
			if (! StayOnLastFrame)
			{
				return;
			}

			// Pins progress at the end and holds the final frame for the direction (the last frame
			// going forward, the first going backward), then falls through to paint it.
			if (direction > 0)
			{
				CurrentProgress = 1;
				currentFrame = recordedTexts.Count - 1;
			}

			else
			{
				CurrentProgress = 1;
				currentFrame = 0;
			}
		}
		
		if (! finished || StayOnLastFrame)
		{
	        for( int xx = 0; xx < MonoBehaviourSingleton<SHGUI>.Instance.resolutionX; xx++)
		    {
			    for( int yy = 0; yy < MonoBehaviourSingleton<SHGUI>.Instance.resolutionY; yy++)
			    {
                    // Each frame's color string holds one character per cell in row-major order,
                    // indexed y * resolutionX + x. With IgnoreWhite, cells coded 'F' leave the
                    // front layer untouched.
                    if (!IgnoreWhite || recordedTexts[currentFrame].color[yy * MonoBehaviourSingleton<SHGUI>.Instance.resolutionX + xx] != 'F')
                    {
                        Color col = MonoBehaviourSingleton<SHGUI>.Instance.ColorStringToColor(recordedTexts[currentFrame].color[yy * MonoBehaviourSingleton<SHGUI>.Instance.resolutionX + xx]);

                        if (col.r > 0.05f)
                        {
                            MonoBehaviourSingleton<SHGUI>.Instance.SetPixelFront('▓', xx, yy, recordedTexts[currentFrame].color[yy * MonoBehaviourSingleton<SHGUI>.Instance.resolutionX + xx]);
                        }

                        else
                        {
                            MonoBehaviourSingleton<SHGUI>.Instance.SetPixelFront('▓', xx, yy, recordedTexts[currentFrame].color[yy * MonoBehaviourSingleton<SHGUI>.Instance.resolutionX + xx]);
                        }

                        // Dividing by the eased darkness value leaves brightness as it is at 1 and
                        // raises it below 1; for example, 0.3 at 0.5 becomes 0.6.
                        col.r = col.r / currentDarknessFade;

                        float whiteness = Mathf.Clamp01(whitenessFade);
                        // Whiteness is squared before it is added, so a whitenessFade of 0.5 adds
                        // 0.25.
                        col.r = col.r + Mathf.Pow(whiteness, 2f);

                        col.r = Mathf.Clamp01(col.r);
                        MonoBehaviourSingleton<SHGUI>.Instance.SetHiFiColorFront(new Color(col.r, col.r, col.r, 1), xx, yy);
                    }
                    
                    // The back layer of every cell is blanked, ignored white cells included.
                    MonoBehaviourSingleton<SHGUI>.Instance.SetPixelBack(' ', xx, yy, '0');
			    }
		    }
		}
    }
};
