/*
 * Coordinates a list of MaterialSwitchEffect nodes. Awake caches the two shader property IDs that
 * the nodes write. StartSwitchEffect and StopSwitchEffect reset every node and pick the black or
 * red pass. Update runs that pass from the first node each frame, then recomputes
 * IsSwitchingEffect.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialSwitchEffectManager : MonoBehaviour 
{
	public float Speed = 5;

	public AnimationCurve HDR = new AnimationCurve();
	public float HDRAnimDelay = 3;

	public Material DstMaterial;
	public Material SrcMaterial;

	protected bool switchToBlack = false;
	protected bool switchToRed = false;

	public bool IsSwitchingEffect = false;

    public int HDRValueHandle { get; protected set; }
    public int BlackFocusValueHandle { get; protected set; }

    /// <summary>
    /// Depth limit for the red pass only. The black pass instead spreads until it reaches nodes
    /// that are not yet past halfway.
    /// </summary>
    private int GraphDepth = 5;

    public List<MaterialSwitchEffect> MaterialSwitchEffects = new List<MaterialSwitchEffect>();

    public void Awake()
	{
        HDRValueHandle = Shader.PropertyToID("_HDRPhase");
		BlackFocusValueHandle = Shader.PropertyToID("_BlackFocus");
	}

	public void StartSwitchEffect()
	{
		for (int i = 0; i < MaterialSwitchEffects.Count; i++) 
		{
			MaterialSwitchEffects[i].SetMaterialToSrcMaterial();
			MaterialSwitchEffects[i].Reset();
		}

		switchToBlack = true;
		switchToRed = false;
	}

	public void SetMaterialToDstMaterial()
	{
		for (int i = 0; i < MaterialSwitchEffects.Count; i++) 
		{
			MaterialSwitchEffects[i].SetMaterialToDstMaterial();
		}
	}

	public void StopSwitchEffect()
	{
		for (int i = 0; i < MaterialSwitchEffects.Count; i++) 
		{
			MaterialSwitchEffects[i].SetMaterialToDstMaterial();
			MaterialSwitchEffects[i].Reset();
		}

		switchToRed = true;
		switchToBlack = false;
	}

	public void Update()
	{
		// MaterialSwitchEffects must hold at least one entry while a pass is active. Red is
		// checked first, although the start and stop methods never leave both flags set.
		if (switchToRed) 
		{
	        MaterialSwitchEffects[0].SwitchToRedUpdate(0, GraphDepth);
		} 
		else if (switchToBlack) 
		{
	        MaterialSwitchEffects[0].SwitchToBlackUpdate();
		}

		bool isSwitchingEffect = false;
        for (int i = 0; i < MaterialSwitchEffects.Count; i++)
        {
			var effect = MaterialSwitchEffects[i];
			// An effect switches from its Reset until its clamped progress reaches 1.
			if ((effect.Progress > 0  || effect.HDRProgress > 0) && effect.Progress < 1) 
			{
				isSwitchingEffect = true;
				break;
			}
        }

		if (isSwitchingEffect) 
		{
			IsSwitchingEffect = true;
		} 
		else 
		{
			IsSwitchingEffect = false;
		}
	}
}
