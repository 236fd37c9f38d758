/*
 * The first instance to run Awake becomes Instance and runs Init; later ones destroy their own
 * component, and destroying the holder clears Instance.
 */
using UnityEngine;

public class MonoBehaviourSingleton<T> : GameSystem where T : MonoBehaviourSingleton<T>
{
	public static T Instance { get; private set; }

	public virtual void Awake()
	{
		if (Instance == null)
		{
			Instance = (T)this;
			this.Init();
		}
		else
		{
			Destroy(this);
		}
	}

	public virtual void Init()
	{
	}

	public virtual void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
