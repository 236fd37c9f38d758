using UnityEngine;

public class ChoiceKneelingGuy : MonoBehaviour
{
    private void Awake()
    {
        // Arms the melee weapon in Awake so it is held before any Start runs.
        GetComponent<BriraroAiController>().PickupWeapon(GetComponent<BriraroAiController>().MeleeWeaponPrefab, null, true);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
