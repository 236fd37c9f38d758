/*
 * Picks a named screen definition from MonitorScreenDistributorCollector, copies its texture and
 * animation specs into its own fields, and every frame pushes them to all MonitorScreenController
 * children. Play, Pause and Stop forward to the current definition, and changing to a different
 * definition stops the old one first. Update also gives each child a fragment of the source
 * texture, either the whole image or one tile of a grid when matrixDisplay is on.
 */
using System;
using UnityEngine;

public class MonitorScreenDistributorSwitcher : MonoBehaviour
{
	public string tempStartDistributorName;

	bool wasStarted = false;

	MonitorScreenController[] monitorControllers;

	protected Texture internalTextureOnScreen;
	protected int internalFramesHorizontally = 1;
	protected int internalFramesVertically = 1;
	protected float internalFramesPerSecond = 24f;
	protected bool internalUnscaledTime;
	protected bool internalWithSound;
	protected float internalMaxDelay = -1f;

	protected bool matrixDisplay;
	protected float matrixHorizontally = 1f;
	protected float matrixVertically = 1f;

	protected float internalPositionOffsetScale;

	/// <summary>
	/// When set, SwitchDistributor returns null and keeps the current screen.
	/// </summary>
	public bool DontOverride;

	public int textcanvasID = -1;

	MonitorScreenDistributorDefinition currentDefinition;

	private void Start()
	{
		// Switches at start only when the collector exists and knows the name, so an empty or
		// unknown start name leaves no definition.
		if (MonitorScreenDistributorCollector.Instance != null && MonitorScreenDistributorCollector.Instance.GetDistributorDefinition(tempStartDistributorName) != null)
		{
			SwitchDistributor(tempStartDistributorName);
		}

		// Update loops over this array, so it must be filled before the first Update, which Start
		// precedes.
		monitorControllers = this.gameObject.GetComponentsInChildren<MonitorScreenController>();
	}

	public void Play()
	{
		if (currentDefinition != null)
		{
			currentDefinition.overridableOnPlay();
		}
	}

	public void Pause()
	{
		// Unlike Play, this needs a current definition to be set.
		currentDefinition.overridableOnPause();
	}

	public void Stop()
	{
		currentDefinition.overridableOnStop();
	}

	public MonitorScreenDistributorDefinition SwitchDistributor(string desiredDistributorName, float maxDelay = 0f, bool withSound = false)
	{
		if (DontOverride)
		{
			return null;
		}
		
		// An unknown name yields null; ChangeDefinition then logs and keeps the old definition,
		// which Play then plays again.
		MonitorScreenDistributorDefinition screenDistributorDefinition = MonitorScreenDistributorCollector.Instance.GetDistributorDefinition(desiredDistributorName);

		ChangeDefinition(screenDistributorDefinition);
		
		wasStarted = true;

		Play();
		
		return screenDistributorDefinition;
	}

	public void ChangeDefinition(MonitorScreenDistributorDefinition msdd)
	{
		if (msdd == null)
		{
			Debug.Log("Invalid screenDistributorDefinition in this MonitorScreenDistributorSwitcher object: "+this.name);
			return;
		}

		// Re-selecting the same definition does not stop it first.
		if (currentDefinition != null && currentDefinition != msdd)
		{
			currentDefinition.overridableOnStop();
		}

		currentDefinition = msdd;

		// Sound is always passed as off here, so a switch made through this path requests no
		// switch-off sound.
		SetOutputValues(
			currentDefinition.overridableGetTexture(),
			currentDefinition.overridableGetFramesHorizontally(),
			currentDefinition.overridableGetFramesVertically(),
			currentDefinition.overridableGetFPS(),
			currentDefinition.overridableGetIsUnscaledTime(),
			false,
			-1f,
			currentDefinition.overridableGetPositionOffsetScale()
			);

		currentDefinition.TargetPosition = this.transform.position;
	}

	protected void SetOutputValues(Texture t, int framesH = 1, int framesV = 1, float fps = 24f, bool unscaledTime = false, bool withSound = false, float maxDelay = -1f, float positionOffset = 0f)
	{
		internalTextureOnScreen = t;
		internalFramesHorizontally = framesH;
		internalFramesVertically = framesV;
		internalFramesPerSecond = fps;
		internalUnscaledTime = unscaledTime;
		internalWithSound = withSound;
		internalMaxDelay = maxDelay;
		internalPositionOffsetScale = positionOffset;
	}

	protected void DistributeScreen()
	{
		for (int i = 0; i < monitorControllers.Length; i++)
		{
			// Each controller gets its own random delay up to internalMaxDelay; SetNewScreen
			// applies the screen at once only while that delay is negative.
			monitorControllers[i].Delay = UnityEngine.Random.Range(0f, internalMaxDelay);
			
			monitorControllers[i].SetNewScreen(
				internalTextureOnScreen,
				internalFramesHorizontally,
				internalFramesVertically,
				internalFramesPerSecond,
				internalUnscaledTime,
				internalPositionOffsetScale
			);
			
			if (internalWithSound)
			{
				monitorControllers[i].HasPlayedSoundAlready = false;
			}
		}
	}
    
	private void Update()
	{
		int counter = 0;
        
		for (int i = 0; i < monitorControllers.Length; i++)
		{
			SpriteFrame customSpriteFrame;
			if (matrixDisplay)
			{
				// Tiles fill left to right, top row first: with a 2x2 matrix, counter 0 gives
				// pivot (0, 0.5) and counter 3 gives (0.5, 0), each tile 0.5 by 0.5.
				customSpriteFrame.pivotX = counter % matrixHorizontally * 1f / matrixHorizontally;
				customSpriteFrame.pivotY = 1f - ((int)(counter / (int)matrixHorizontally) + 1) / matrixVertically;
				customSpriteFrame.boundingBoxWidth = 1f / matrixHorizontally;
				customSpriteFrame.boundingBoxHeight = 1f / matrixVertically;	
			}
			else
			{
				customSpriteFrame.pivotX = 0f;
				customSpriteFrame.pivotY = 0f;
				customSpriteFrame.boundingBoxWidth = 1f;
				customSpriteFrame.boundingBoxHeight = 1f;
			}

			monitorControllers[i].setScreenFragment(customSpriteFrame);

			counter++;
		}

		// Specs are pushed again every frame, after the fragments are set.
		DistributeScreen();
	}
}
