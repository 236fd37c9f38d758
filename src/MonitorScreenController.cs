/*
 * Animates a spritesheet across a set of SingleSlotSpritesheetMaterialController slots.
 * SetNewScreen stores the texture and grid specs and applies them at once only when Delay is
 * negative; otherwise Update counts Delay down in unscaled time and applies them once it drops
 * below zero. From then on, each Update re-applies the specs, derives the current frame from the
 * clock, and pushes that frame and the fragment to every slot. On a frame change it also raises
 * OnFrameSwitch and plays any matching OnFrameClip entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonitorScreenController : MonoBehaviour
{
	public SingleSlotSpritesheetMaterialController[] singleSpritesheetControllerArray;

	public Texture2D[] screenDecorationMapArray;

	protected GameObject target;

	protected Texture textureOnScreen;

	protected int internalFramesHorizontally = 1;

	protected int internalFramesVertically = 1;

	private int numFrames;

	protected float framesPerSecond = 24f;

	protected bool useUnscaledTime = true;

	private bool trySettingBaseNextFrame = true;

	private FrameMaterialID frameMaterialID;

	private SpriteFrame screenFragment;

	protected float internalPositionOffsetScale;

	private float calculatedPositionOffset;

	public List<ClipDictionary> OnFrameClip = new List<ClipDictionary>();

	public Action<int> OnFrameSwitch;

	/// <summary>
	/// Starts at -1 so the first computed frame always counts as a switch.
	/// </summary>
	private int oldFrameID = -1;

	private bool brudMapSent;

	/// <summary>
	/// Seconds of unscaled time before the screen updates; while it is zero or above, Update
	/// returns early and the screen stays frozen.
	/// </summary>
	public float Delay = -1f;

	/// <summary>
	/// Set false by a switcher to play the switch-off clip once when the delay ends.
	/// </summary>
	public bool HasPlayedSoundAlready = true;

	public void SetNewScreen(Texture tos, int fh = 1, int fv = 1, float fps = 1f, bool ut = false, float positionOffsetScale = 0f)
	{
		this.textureOnScreen = tos;

		internalFramesHorizontally = fh;
		internalFramesVertically = fv;
		framesPerSecond = fps;
		useUnscaledTime = ut;
		internalPositionOffsetScale = positionOffsetScale;

		if (Delay < 0f)
		{
			calculateBaseAndUpdateMaterial();
		}
	}

	public void setScreenFragment(SpriteFrame sf)
	{
		this.screenFragment = sf;
	}

	private void pushBrudMapToScreens()
	{
		GlobalShaderValueControl gsvc = MonoBehaviourSingleton<GlobalShaderValueControl>.Instance;
	}
	
	private void calculateBaseAndUpdateMaterial()
	{
		// Offsets the animation by screen position so monitors run out of phase; e.g. position
		// (1,2,0) with scale 0.01 gives 100*3*0.01 = 3 frames.
		this.calculatedPositionOffset = 100f * Mathf.Abs(this.transform.position.x + this.transform.position.y + this.transform.position.z) * internalPositionOffsetScale;
		// This count is the modulo divisor later, so both grid sizes must be at least 1.
		this.numFrames = this.internalFramesVertically * this.internalFramesHorizontally;

		for (int i = 0; i < singleSpritesheetControllerArray.Length; ++i)
		{
			singleSpritesheetControllerArray[i].setFrameSpecs(internalFramesHorizontally, internalFramesVertically);
			singleSpritesheetControllerArray[i].setTexture(textureOnScreen);
		}
	}

	private void Start()
	{
		// -------- Material modification
		this.frameMaterialID = ShaderSpritesheetAnimationController.getSpritesheetShaderIDs();
		// --------
		pushBrudMapToScreens();
	}

	private void enterCurrentFrameAndUpdateMaterial()
	{
		float currFrameFloat;

		if (this.useUnscaledTime)
		{
			currFrameFloat = this.framesPerSecond * Time.unscaledTime + this.calculatedPositionOffset;
		}
		else
		{
			currFrameFloat = this.framesPerSecond * Time.time + this.calculatedPositionOffset;
		}

		// E.g. 10 fps at time 1.25 with offset 0.4 gives 12.9, which floors to 12, and a 4x2 grid
		// of 8 frames yields frame 4.
		int currentFrame = Mathf.FloorToInt(currFrameFloat) % this.numFrames;

		for (int i = 0; i < singleSpritesheetControllerArray.Length; ++i)
		{
			singleSpritesheetControllerArray[i].setFrame(currentFrame);
			singleSpritesheetControllerArray[i].setFragment(this.screenFragment);
		}

		if (this.OnFrameSwitch != null && currentFrame != oldFrameID)
		{
			this.OnFrameSwitch(currentFrame);
		}

		if (currentFrame != oldFrameID)
		{
			for (int i = 0; i < OnFrameClip.Count; i++)
			{
				if (OnFrameClip[i].Frame == currentFrame)
				{
					MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(OnFrameClip[i].Clip, this.transform.position);
				}
			}
		}

		oldFrameID = currentFrame;
	}

	private void Update()
	{
		if (!brudMapSent && MonoBehaviourSingleton<GlobalShaderValueControl>.Instance != null)
		{
			this.pushBrudMapToScreens();
			brudMapSent = true;
		}

		Delay -= Time.unscaledDeltaTime;
		if (Delay < 0)
		{
			// Stays true on every frame once the delay has passed, so the base is recalculated on
			// each Update.
			trySettingBaseNextFrame = true;
		} else
		{
			return;
		}

		if (trySettingBaseNextFrame)
		{
			trySettingBaseNextFrame = false;

			calculateBaseAndUpdateMaterial();

			if (!HasPlayedSoundAlready)
			{
				HasPlayedSoundAlready = true;

				MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(AudioManager.AudioClips["HackerMonitorSwitchOff"], transform.position, 0.02f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceSFX).gameObject.AddComponent<RandomizePitchOnStart>();
			}
		}

		enterCurrentFrameAndUpdateMaterial();
	}
}
