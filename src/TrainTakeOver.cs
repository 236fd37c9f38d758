using UnityEngine;

public class TrainTakeOver : MonoBehaviour
{
	public GameObject doors;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Plays the door transformers when the player enters. A doors object with no distributor does
	/// nothing.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			ObjectTransformerDistributor newdoors=doors.GetComponent<ObjectTransformerDistributor>();
			if (newdoors != null)
			{
				newdoors.Play();
			}
		}
	}
}
