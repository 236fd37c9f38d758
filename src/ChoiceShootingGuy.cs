using UnityEngine;

public class ChoiceShootingGuy : MonoBehaviour
{

    public GameObject target;

    private BriraroAiWeapon weapon;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        // Zero rotation and look speeds keep the body facing fixed; aiming comes only from
        // Execute.
        GetComponent<BriraroAiController>().PickupWeapon(GetComponent<BriraroAiController>().PistolWeaponPrefab, null, true);
        GetComponent<BriraroAiController>().BodyRotationSpeed = 0.0f;
        GetComponent<BriraroAiController>().LookSpeed = 0.0f;
        weapon = GetComponent<BriraroAiController>().weapon;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void LateUpdate()
    {
        // Runs every frame after updates, holding the weapon at minimum alertness until Execute
        // raises it.
        weapon.ForceMinWeaponAlertness();
    }

    /// <summary>
    /// This starts the AI's shoot sequence.
    /// </summary>
    public void Execute()
    {
        // Snaps aim onto the target first so the forced attack fires at its current position.
        GetComponent<BriraroAiController>().InstantAimAtTarget(target);
        weapon.ForceMaxWeaponAlertness();
        weapon.Attack(target.transform.position);
    }
}
