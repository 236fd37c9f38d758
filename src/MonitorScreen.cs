/*
 * Once delay runs out in unscaled time, swaps the renderer's second material for tvMat, and only
 * does so once.
 */
using UnityEngine;

public class MonitorScreen : MonoBehaviour
{
	public bool activated;

	public Material tvMat;

	/// <summary>
	/// At float.MaxValue the swap never comes unless something lowers the delay.
	/// </summary>
	public float delay = float.MaxValue;

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
		this.delay -= Time.unscaledDeltaTime;
		if (this.delay <= 0.0f && !this.activated)
		{
			this.activated = true;
			Material[] mtlList = this.gameObject.GetComponent<MeshRenderer>().materials;
			mtlList[1] = this.tvMat;
			this.gameObject.GetComponent<MeshRenderer>().materials = mtlList;
		}
	}
}
