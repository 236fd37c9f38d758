/*
 * Manages the screen-space crosshair as a singleton. Child Crosshair components are keyed by their
 * Type, and at most one is active at a time. Each frame it copies CameraManager's centre ray into
 * Ray and turns off its own camera at full blackness. It also drives the Gun crosshair's reload
 * spin, and a hard-disable flag that keeps renderers off even when SetEnabled(true) is called.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("SUPERHOT/Player/2D Crosshair")]
public class Crosshair2D : MonoBehaviour 
{
	public static Crosshair2D Instance;
	public Camera CrosshairCamera;
	public GameObject CrosshairGameObject;
	
	private CrosshairType currentType = CrosshairType.None;
	private Dictionary<CrosshairType, Crosshair> crosshairs = new Dictionary<CrosshairType, Crosshair>(new CrosshairTypeComparer());
	private List<Crosshair> crosshairsList = new List<Crosshair>();

    public Ray Ray { get; private set; }

	public float PunchScale = 1.5f;
	public float PunchTime = 0.3f;
	
	private bool reloadAnim;
	private float reloadAnimTime;
	private float reloadAnimelapsedTime;
	
	private bool isDisabledHard;
	
	public byte ActiveAlfa = 255;
	public byte InactiveAlfa = 30;
	
	private Color ActiveAlfaColor;
	private Color InactiveAlfaColor;
	
	private void Awake()
	{
		Instance = this;
		
		foreach(var crosshair in GetComponentsInChildren<Crosshair>())
		{
			// Dictionary.Add throws if two children share a Type.
			crosshairs.Add(crosshair.Type, crosshair);
			crosshair.Setup(PunchTime, PunchScale);
			crosshairsList.Add(crosshair);
		}
		
		SetCrosshairType(CrosshairType.None);
		
		// With the defaults, ready is white at alpha 255 and not ready is white at alpha 30.
		ActiveAlfaColor = new Color32(255, 255, 255, ActiveAlfa);
		InactiveAlfaColor = new Color32(255, 255, 255, InactiveAlfa);
	}
	
	public Crosshair GetCrosshair(CrosshairType type)
	{
		if (!crosshairs.ContainsKey(type))
		{
			return null;
		}
		return crosshairs[type];
	}

	public Crosshair GetCurrentCrosshair()
	{
		return GetCrosshair(currentType);
	}
	
	public void PlayReloadAnim(float time)
	{
		reloadAnim = true;
		reloadAnimTime = time;
		reloadAnimelapsedTime = 0;
		
		var crosshair = GetCrosshair (CrosshairType.Gun);
		crosshair.transform.localRotation = Quaternion.Euler (0, 0, -90);
		// Shrinks the Gun crosshair to 0.75 of its original scale and tilts it while the reload
		// runs.
		crosshair.transform.localScale = crosshair.OriginalScale * 0.75f;
	}
	
	private void Update()
	{
		RecalculateRay ();
		
		CrosshairCamera.enabled = !CameraManager.Instance.BlacknessFade.Equals (1);
		
		if (reloadAnim)
		{
			var crosshair = GetCrosshair (CrosshairType.Gun);
			
			reloadAnimelapsedTime += Time.deltaTime;
			
			// With a time of 0 the first Update ends the spin at once and punches. Otherwise the
			// angle is 90·(1 − elapsed/time); for example, 0.25 s into a 0.5 s reload it is 45
			// degrees, falling to 0.
			if (reloadAnimelapsedTime >= reloadAnimTime)
			{
				StopReloadAnim ();
				crosshair.Punch ();
			}
			else
			{
				crosshair.transform.localRotation = Quaternion.Euler (0, 0, 90 * (1f - (reloadAnimelapsedTime / reloadAnimTime)));
			}
		}
	}
	
	public void StopReloadAnim()
	{
		var crosshair = GetCrosshair (CrosshairType.Gun);
		
		reloadAnim = false;
		crosshair.transform.localRotation = Quaternion.Euler (0, 0, 0);
	}
	
	public void TurnOffRenderers()
	{
		for(int i = 0; i < crosshairsList.Count; i++)
		{
			crosshairsList[i].Renderer.enabled = false;
		}
	}
	
	public void TurnOnRenderers()
	{
		for(int i = 0; i < crosshairsList.Count; i++)
		{
			crosshairsList[i].Renderer.enabled = true;
		}
	}

	public void DisableHard()
	{
		isDisabledHard = true;
	}

	public void CancelDisableHard()
	{
		isDisabledHard = false;
	}

	public void SetEnabled(bool v)
	{
		// A hard disable overrides a request to show the renderers.
		if (v && !isDisabledHard)
		{
            TurnOnRenderers();
		}
		else
		{
            TurnOffRenderers();
		}

		// HotswitchCrosshair follows v even when hard-disabled.
		HotswitchCrosshair.Instance.gameObject.SetActive (v);
	}

    private void RecalculateRay()
	{
		Ray = CameraManager.Instance.GetCrosshairRay ();
	}

	public CrosshairType GetCurrentType()
	{
		return currentType;
	}
	
	public void SetCrosshairType(CrosshairType ctype, bool forcePunch = false)
	{
		// Punches only on a real change (or when forced), and never for None or Gun.
		bool playPunch = (currentType != ctype || forcePunch)
			&& ctype != CrosshairType.None && ctype != CrosshairType.Gun;
		
		currentType = ctype;
		
		for (int i = 0; i < crosshairsList.Count; ++i)
        {
            crosshairsList[i].gameObject.SetActive(false);
        }
		
		var crosshair = GetCurrentCrosshair();

		// When no child has that type, every crosshair stays hidden.
		if (crosshair == null)
		{
			return;
		}
		
		crosshair.gameObject.SetActive (true);
		
		if (playPunch)
		{
			crosshair.Punch ();
		}
	}
	
	public void SetColor(Color32 crosshairColor)
	{
		for(int i = 0; i < crosshairsList.Count; i++)
		{
			crosshairsList[i].SetColor(crosshairColor);
		}
	}
	
	public void SetReady(bool ready)
	{
		SetColor(ready ? ActiveAlfaColor : InactiveAlfaColor);
	}
}
