/*
 * Seeds Unity's Random from the current UTC millisecond, picks a random child (Range excludes the
 * upper bound), raises it 1.6 units, teleports the player there and destroys this object.
 */
using UnityEngine;

public class RandomStartPoints : MonoBehaviour
{
    void Start() 
    {
        System.DateTime now = System.DateTime.UtcNow;
        Random.seed = now.Millisecond;

        int randomStartPoint = Random.Range(0, transform.childCount); 
        Transform startPoint = transform.GetChild(randomStartPoint).transform;
        startPoint.transform.position += new Vector3(0f, 1.6f, 0f);
        PlayerActions.InstantTeleport(startPoint);
        Destroy(gameObject);
    }

    void Update()
    {
    }
}
