/*
 * Owns the player's rendering camera and the black fade over it, and is reached through the static
 * Instance. Awake moves the scene's "_Camera" object under Container and takes its standard and
 * blackness cameras. Update sets the overlay alpha to BlacknessFade and turns the standard camera
 * off when that value is exactly 1. ReplaceStandardCamera snapshots the standard camera's parent
 * and lens settings, then mounts it on another camera; ReturnToStandardCamera puts the snapshot
 * back. Photo mode, toggled with Keypad0 in debug builds, is built on this replace/return pair.
 * Fades are DOTween tweens on BlacknessFade.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[AddComponentMenu("SUPERHOT/Player/Camera Manager")]
public class CameraManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other components can use it only after this Awake has run.
	/// </summary>
	public static CameraManager Instance { get; private set; }

	private Camera _uiCamera;
	public Image FadeOutTexture;
	public bool StartWithBlackness;
	private Tweener blacknessFadeTween;
	public Transform Container;
	public CameraLookTimeControl CameraLookTimeControl;
	public GameObject CameraPrefab;
	public GameObject PhotoModeCameraPrefab;
	private PhotoModeCamera PhotoModeCamera;
	private Camera _standardCamera;
	private Camera replaceCamera;
	private bool updatedReplacedCamera;
	public Animation CameraAnimation;
	public Camera BlacknessCamera;
	private GameObject fakePlayerCamera;
	private ScreenCaptureToMonitorTexture originalReplayRecorder;
	private ScreenCaptureToMonitorTexture fakeReplayRecorder;
	private bool isReplacingCamera;
	public float BlacknessFade = 1f;
	/// <summary>
	/// Filled by ReplaceStandardCamera and read back by ReturnToStandardCamera and
	/// PrepareFakePlayersCamera.
	/// </summary>
	private CameraParams standardCameraParamsCache = new CameraParams();

	public Camera StandardCamera
	{
		// Returns null while another camera is mounted; use CurrentCamera to get the underlying
		// camera in every state.
		get { return !isReplacingCamera ? _standardCamera : null; }
		private set { _standardCamera = value; }
	}

	public Camera CurrentCamera
	{
		get { return _standardCamera; }
	}

	public Transform StandardCameraTransform
	{
		get { return Container; }
	}

	public Transform CurrentCameraTransform
	{
		get { return _standardCamera.transform; }
	}

	public Camera UICamera
	{
		get { return _uiCamera; }
		set { _uiCamera = value; }
	}

	private void Awake()
	{
		Instance = this;

		_uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		// Kept off until Start, so the UI camera does not render before every Awake has run.
		UICamera.enabled = false;

		var cameraObject = GameObject.Find("_Camera");
		cameraObject.transform.SetParent(Container);
		cameraObject.transform.localPosition = Vector3.zero;
		cameraObject.transform.localRotation = Quaternion.identity;

		var prefab = cameraObject.GetComponent<StandardCameraPrefab>();
		StandardCamera = prefab.StandardCamera;
		BlacknessCamera = prefab.BlacknessCamera;
		Destroy(prefab);

		if (CameraLookTimeControl != null)
		{
			CameraLookTimeControl.CameraAngle = cameraObject.transform;
		}

		BlacknessFade = StartWithBlackness ? 1f : 0f;
		// Starting with blackness (BlacknessFade 1) keeps the standard camera off until a fade
		// brings the value below 1.
		StandardCamera.enabled = !BlacknessFade.Equals(1f);
	}

	private void Start()
	{
		UICamera.enabled = true;
	}

	private void Update()
	{
		if (FadeOutTexture != null)
		{
			FadeOutTexture.color = new Color(Color.black.r, Color.black.g, Color.black.b, BlacknessFade);
		}

		// With updateReplacedCam set, the mounted camera's lens settings and culling mask are
		// copied every frame, so later changes to it are followed.
		if (isReplacingCamera && updatedReplacedCamera)
		{
			_standardCamera.fieldOfView = replaceCamera.fieldOfView;
			_standardCamera.farClipPlane = replaceCamera.farClipPlane;
			_standardCamera.nearClipPlane = replaceCamera.nearClipPlane;
			_standardCamera.depth = replaceCamera.depth;
			_standardCamera.rect = replaceCamera.rect;
			_standardCamera.cullingMask = replaceCamera.cullingMask;
		}

		// The comparison is exact, so a fade resting at 0.999 still renders the camera.
		_standardCamera.enabled = !BlacknessFade.Equals(1f);

		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Keypad0)
			&& MonoBehaviourSingleton<PlayerActionsBase>.Instance != null
			&& MonoBehaviourSingleton<PlayerActionsBase>.Instance.CanPerformActions())
		{
			if (IsPhotoModeActive())
			{
				ExitPhotoMode();
			}
			else
			{
				EnterPhotoMode();
			}
		}
	}

	public void SetStandardCamera()
	{
		ReturnToStandardCamera();
	}

	public void SetCamera(Camera camera, bool updateReplacedCam = false)
	{
		// While replacing, StandardCamera is null, so passing null or the standard camera returns
		// to it. When not replacing, passing the standard camera does nothing, and any other
		// camera is mounted. Example: while replacing, passing a third camera reaches
		// ReplaceStandardCamera, which returns first and then mounts the new one.
		if ((camera == StandardCamera || camera == _standardCamera) && isReplacingCamera)
		{
			ReturnToStandardCamera();
		}
		else if (camera != StandardCamera)
		{
			updatedReplacedCamera = updateReplacedCam;
			ReplaceStandardCamera(camera);
		}
	}

	public Ray GetCrosshairRay()
	{
		// The viewport centre of the underlying camera, which follows the mounted camera while
		// replacing.
		return _standardCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f));
	}

	public void FadeIn(float time = 0.2f)
	{
		FadeToValue(0f, time, 0f, null, true);
	}

	public void FadeOut(float time = 1f)
	{
		FadeToValue(1f, time, 0f, null, true);
	}

	/// <summary>
	/// With force, a running fade is killed and replaced; without it, a running fade wins and the
	/// call is ignored. A time of 0 sets the value at once and does not call onComplete.
	/// SetUpdate(true) runs the tween independently of Time.timeScale.
	/// </summary>
	public void FadeToValue(float v, float time = 0f, float delay = 0f, TweenCallback onComplete = null, bool force = true)
	{
		if (blacknessFadeTween != null && force)
		{
			blacknessFadeTween.Kill(false);
			blacknessFadeTween = null;
		}

		if (blacknessFadeTween != null && !force)
		{
			return;
		}

		if (!time.Equals(0f))
		{
			blacknessFadeTween = DOTween.To(() => BlacknessFade, x => BlacknessFade = x, v, time)
				.SetDelay(delay)
				.SetUpdate(true)
				.OnComplete(onComplete);
		}
		else
		{
			BlacknessFade = v;
		}
	}

	public void ReplaceStandardCamera(Camera targetCamera)
	{
		// Returning first makes the cache hold the real standard settings and not those of a
		// previously mounted camera.
		if (isReplacingCamera)
		{
			ReturnToStandardCamera();
		}

		replaceCamera = targetCamera;

		standardCameraParamsCache.Parent = _standardCamera.transform.parent;
		standardCameraParamsCache.fieldOfView = _standardCamera.fieldOfView;
		standardCameraParamsCache.farClipPlane = _standardCamera.farClipPlane;
		standardCameraParamsCache.nearClipPlane = _standardCamera.nearClipPlane;
		standardCameraParamsCache.depth = _standardCamera.depth;
		standardCameraParamsCache.rect = _standardCamera.rect;
		standardCameraParamsCache.cullingMask = _standardCamera.cullingMask;

		// The standard camera sits at the target's origin with its rotation, so it renders from
		// the target's pose.
		_standardCamera.transform.SetParent(targetCamera.transform);
		_standardCamera.transform.localPosition = Vector3.zero;
		_standardCamera.transform.localRotation = Quaternion.identity;
		_standardCamera.fieldOfView = targetCamera.fieldOfView;
		_standardCamera.farClipPlane = targetCamera.farClipPlane;
		_standardCamera.nearClipPlane = targetCamera.nearClipPlane;
		_standardCamera.depth = targetCamera.depth;
		// The culling mask is not copied here; it stays the standard one unless Update copies it.
		_standardCamera.rect = targetCamera.rect;

		isReplacingCamera = true;
	}

	public void ReturnToStandardCamera()
	{
		if (!isReplacingCamera)
		{
			return;
		}

		RemoveFakePlayersCamera();

		_standardCamera.transform.SetParent(standardCameraParamsCache.Parent);
		_standardCamera.transform.localPosition = Vector3.zero;
		_standardCamera.transform.localRotation = Quaternion.identity;
		_standardCamera.fieldOfView = standardCameraParamsCache.fieldOfView;
		// CameraProxy's fov is set to the restored value together with the camera's own.
		CameraProxy.Instance.fov = standardCameraParamsCache.fieldOfView;
		_standardCamera.farClipPlane = standardCameraParamsCache.farClipPlane;
		_standardCamera.nearClipPlane = standardCameraParamsCache.nearClipPlane;
		_standardCamera.depth = standardCameraParamsCache.depth;
		_standardCamera.rect = standardCameraParamsCache.rect;
		_standardCamera.cullingMask = standardCameraParamsCache.cullingMask;

		isReplacingCamera = false;
	}

	public void PrepareFakePlayersCamera()
	{
		// Uses the cache filled by ReplaceStandardCamera, so it is meaningful only after a
		// replacement has been made. Builds a plain camera at the standard pose and settings.
		fakePlayerCamera = new GameObject();
		fakePlayerCamera.transform.SetParent(standardCameraParamsCache.Parent);
		fakePlayerCamera.transform.localPosition = Vector3.zero;
		fakePlayerCamera.transform.localRotation = Quaternion.identity;

		var fakeCamera = fakePlayerCamera.AddComponent<Camera>();
		fakeCamera.fieldOfView = standardCameraParamsCache.fieldOfView;
		fakeCamera.farClipPlane = standardCameraParamsCache.farClipPlane;
		fakeCamera.nearClipPlane = standardCameraParamsCache.nearClipPlane;
		fakeCamera.depth = standardCameraParamsCache.depth;
		fakeCamera.rect = standardCameraParamsCache.rect;
		fakeCamera.cullingMask = standardCameraParamsCache.cullingMask;

		originalReplayRecorder = ScreenCaptureToMonitorTexture.GetInstance("MonitorCapture");
		originalReplayRecorder.enabled = false;
		fakeReplayRecorder = fakePlayerCamera.AddComponent<ScreenCaptureToMonitorTexture>();
	}

	public void RemoveFakePlayersCamera()
	{
		if (fakePlayerCamera != null)
		{
			Destroy(fakePlayerCamera);
		}

		if (fakeReplayRecorder != null)
		{
			fakeReplayRecorder.enabled = false;
			originalReplayRecorder.enabled = true;
		}
	}

	public void EnterPhotoMode()
	{
		if (IsPhotoModeActive())
		{
			return;
		}

		var photoCameraObject = Instantiate<GameObject>(PhotoModeCameraPrefab);
		this.PhotoModeCamera = photoCameraObject.GetComponent<PhotoModeCamera>();
		// The photo camera starts at the player's current view.
		this.PhotoModeCamera.transform.position = CurrentCameraTransform.position;
		this.PhotoModeCamera.transform.rotation = CurrentCameraTransform.rotation;

		ReplaceStandardCamera(this.PhotoModeCamera.Camera);

		MonoBehaviourSingleton<PlayerControllerBase>.Instance.Stop();
		HandManager.THIS.handContainer.gameObject.SetActive(false);
		Crosshair2D.Instance.SetEnabled(false);
		// Stops the player, hides the hands and crosshair, and sets forcedTimeScale to 0;
		// ExitPhotoMode undoes each step, setting it to -1.
		TimeControl.forcedTimeScale = 0f;
	}

	public void ExitPhotoMode()
	{
		if (!IsPhotoModeActive())
		{
			return;
		}

		// Moves the standard camera off the photo camera's transform before that object is
		// destroyed.
		ReturnToStandardCamera();

		Destroy(this.PhotoModeCamera.gameObject);
		this.PhotoModeCamera = null;

		MonoBehaviourSingleton<PlayerControllerBase>.Instance.Unstop();
		HandManager.THIS.handContainer.gameObject.SetActive(true);
		Crosshair2D.Instance.SetEnabled(true);
		TimeControl.forcedTimeScale = -1f;
	}

	public bool IsPhotoModeActive()
	{
		return this.PhotoModeCamera != null;
	}

	/// <summary>
	/// Holds the standard camera's parent and lens settings so they can be put back.
	/// </summary>
	private class CameraParams
	{
		public float fieldOfView { get; set; }
		public float farClipPlane { get; set; }
		public float nearClipPlane { get; set; }
		public Rect rect { get; set; }
		public float depth { get; set; }
		public Transform Parent { get; set; }
		public int cullingMask { get; set; }
	}
}
