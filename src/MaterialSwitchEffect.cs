/*
 * One node in a graph of effects linked by ConnectedEffects. The manager calls into one node each
 * frame, and the calls spread along the links. The black pass passes on to neighbours only once a
 * node is past halfway. The red pass walks a depth-limited tree and staggers the nodes by depth.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialSwitchEffect : MonoBehaviour
{
    public List<MaterialSwitchEffect> ConnectedEffects = new List<MaterialSwitchEffect>();

    public MaterialSwitchEffectManager Manager;
	public RendererWrapper Renderer;

    public float Progress { get; protected set; }
	public float HDRProgress { get; protected set; }
	public float BlackFocusProgress { get; protected set; }

	protected float prevProgress	= 0;

	protected float delay = 0;

	private bool spreadingBlack = false;

	
	public void SwitchToBlackUpdate(MaterialSwitchEffect invoker = null)
    {
		if (spreadingBlack) return;
		if (Renderer != null) 
		{
			// With Speed 5 and 0.02 s frames, Progress gains 0.1 per call. From Reset's 0.01 it
			// passes 0.5 on the fifth call and clamps at 1 on the tenth. A node reached along
			// several paths in one frame gains once per arrival.
			Progress += Manager.Speed * Time.unscaledDeltaTime;
			Progress = Mathf.Clamp01(Progress);

			if (Progress > 0.5f && prevProgress <= 0.5f) 
			{
				SetMaterialToDstMaterial();
			}
				
			// The HDR phase rises from 0 to 1 over the first half and falls back over the second
			// half. Black focus follows the rise and then holds at 1.
			if (Progress >= 0 && Progress < 0.5f) 
			{
				float hdrProgress = Progress * 2;
				HDRProgress = hdrProgress;
				BlackFocusProgress = hdrProgress;
			} 
			else 
			{
				HDRProgress = 1 - ((Progress - 0.5f) * 2);
				BlackFocusProgress = 1;
			}
			Renderer.material.SetFloat(Manager.HDRValueHandle, Manager.HDR.Evaluate(HDRProgress));

			Renderer.material.SetFloat(Manager.BlackFocusValueHandle, BlackFocusProgress);

			prevProgress = Progress;
			
			if (Progress > 0.5f)
			{
				spreadingBlack = true;
	            for (int i = 0; i < ConnectedEffects.Count; i++)
	            {
	                var connected = ConnectedEffects[i];
	                // Skipping the caller prevents bouncing straight back; a node that is still
	                // spreading returns at once, so longer cycles end too.
	                if (connected != invoker)
	                {
	                    connected.SwitchToBlackUpdate(this);
	                }
	            }
				spreadingBlack = false;
			}
        }
    }

    public void SwitchToRedUpdate(int depth, int depthMax, MaterialSwitchEffect invoker = null)
    {
		if (Renderer != null) 
		{
			BlackFocusProgress = 1;

			// A node waits until delay exceeds depthMax minus its depth, so the outermost nodes
			// start first and the root starts last. With Speed 5, delay grows by 0.5 per second,
			// so the root at depth 0 waits more than 10 seconds. Until then, black focus stays at
			// 1.
			if (delay > depthMax - depth)
			{
				Progress += Manager.Speed / 10 * Time.unscaledDeltaTime;
				Progress = Mathf.Clamp01(Progress);

				if (Progress > 0.5f && prevProgress <= 0.5f) 
				{
					SetMaterialToSrcMaterial();
				}
					
				if (Progress >= 0 && Progress < 0.5f) 
				{
					HDRProgress = Progress * 2;
				} 
				else 
				{
					HDRProgress = 1 - ((Progress - 0.5f) * 2);
				}
				
				BlackFocusProgress = 1 - Progress;
				
				prevProgress = Progress;
				Renderer.material.SetFloat(Manager.HDRValueHandle, Manager.HDR.Evaluate(HDRProgress));
			}
			else
			{
				delay += Manager.Speed / 10 * Time.unscaledDeltaTime;
			}

			Renderer.material.SetFloat(Manager.BlackFocusValueHandle, BlackFocusProgress);
		}
		
        // The recursion runs even when Renderer is null, so nodes without a renderer still pass
        // the call on. It skips only the direct caller and stops at depthMax.
        if (depth < depthMax)
        {
            for (int i = 0; i < ConnectedEffects.Count; i++)
            {
                var connected = ConnectedEffects[i];
                if (connected != invoker)
                {
                    connected.SwitchToRedUpdate(depth + 1, depthMax, this);
                }
            }
        }
    }

    public void SetMaterialToDstMaterial()
    {
		Renderer.material.SetFloat(Manager.BlackFocusValueHandle, 1);
    }

    public void SetMaterialToSrcMaterial()
    {
		Renderer.material.SetFloat(Manager.BlackFocusValueHandle, 0);
    }

    /// <summary>
    /// Progress and HDRProgress start at 0.01 rather than 0, so the manager counts this node as
    /// switching right away. The isPlaying check makes editor calls to Reset do nothing.
    /// </summary>
    public void Reset()
    {
        if (Application.isPlaying)
        {
			Progress = 0.01f;
			prevProgress = 0;
			delay = 0;
			HDRProgress = 0.01f;
			Renderer.material.SetFloat(Manager.HDRValueHandle, Manager.HDR.Evaluate(HDRProgress));
			BlackFocusProgress = 0.01f;
			Renderer.material.SetFloat(Manager.BlackFocusValueHandle, BlackFocusProgress);
        }
    }
}
