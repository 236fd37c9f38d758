/*
 * Drives a fade on highlighted renderers by writing focusEffectIntensity to each material's
 * _AlphaDecay every frame.
 */
using UnityEngine;

public class InteractiveObjectAscii : InteractiveObject
{
	private bool disappearing;

	private void Start()
	{
	}

	private void Update()
	{
		for (int i = 0; i < this.highlightedRenderers.Count; i++)
		{
			if (!(this.highlightedRenderers[i] == null))
			{
				for (int j = 0; j < this.highlightedRenderers[i].materials.Length; j++)
				{
					this.highlightedRenderers[i].materials[j].SetFloat("_AlphaDecay", this.focusEffectIntensity);
				}
			}
		}
		// Once focused, disappearing stays true, so intensity keeps rising by 0.05 per unscaled
		// second, reaching 1 after 20 seconds.
		this.SetFocus(this.disappearing);
		this.SetHighlight(!this.Used);
	}

	public override void SetFocus(bool focus)
	{
		if (focus)
		{
			this.disappearing = true;
		}
		// The unfocused branch adds zero, so intensity never falls.
		this.focusEffectIntensity += ((!focus) ? (-Time.unscaledDeltaTime * 0f) : (Time.unscaledDeltaTime * 0.05f));
		this.focusEffectIntensity = Mathf.Clamp01(this.focusEffectIntensity);
	}

	public override void Activate()
	{
		this.Used = true;
		// Activation jumps straight to full intensity.
		this.focusEffectIntensity = 1f;
	}
}
