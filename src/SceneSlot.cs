/*
 * Pulls the _Root object of another scene into this slot. LoadScene starts an additive load, and
 * Update waits for it to finish. Update then moves that root into the main scene under this
 * transform and unloads the sub-scene, while UnloadScene destroys the root again. The two flags
 * block a second load or unload while one is pending.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class SceneSlot : MonoBehaviour
{
	public string Scene = string.Empty;
	public GameObject Root;
	public bool IsSceneLoaded { get; private set; }
	public bool WaitingForSceneLoad { get; private set; }
	private const string _root = "_Root";
	private Scene MainScene;
	private Scene SubScene;

	public void Awake()
	{
		WaitingForSceneLoad = false;
	}

	public void Update()
	{
		if (WaitingForSceneLoad && SubScene.isLoaded)
		{
			WaitingForSceneLoad = false;

			SceneManager.SetActiveScene(SubScene);

			Root = GameObject.Find(_root);
			// The renamed root, for example _Root(Alley), no longer matches the name Find looks
			// for, so a later load does not pick it up.
			Root.name = _root + "(" + this.Scene + ")";
			SceneManager.MoveGameObjectToScene(Root, MainScene);

			Root.transform.SetParent(transform);
			Root.transform.ResetLocalTransform();

			SceneManager.SetActiveScene(MainScene);
			SceneManager.UnloadScene(Scene);

			IsSceneLoaded = true;
		}
	}

	public void LoadScene()
	{
		if (!IsSceneLoaded && !WaitingForSceneLoad)
		{
			SceneManager.LoadScene(Scene, LoadSceneMode.Additive);

			MainScene = SceneManager.GetActiveScene();
			SubScene = SceneManager.GetSceneByName(Scene);
			WaitingForSceneLoad = true;
		}
	}

	public void UnloadScene()
	{
		if (IsSceneLoaded && !WaitingForSceneLoad)
		{
			DestroyImmediate(Root);
			Root = null;
			IsSceneLoaded = false;
		}
	}
}
