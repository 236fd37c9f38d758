/*
 * In endless mode, keeps a capped queue of weapons lying on the floor. Each frame it hooks
 * OnDropWeapon onto the pickups under the pickups folder and onto each AI controller. Each drop
 * appends the weapon, and once the count passes maxDroppedWeapons the oldest one shatters.
 * Destroyed or picked-up entries are pruned before the cap is checked, so only weapons still lying
 * around count toward the limit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndlessControlSystem : GameSystem
{
    public bool endlessMode = false;
    public int maxDroppedWeapons = 5;
    /// <summary>
    /// The oldest drop sits at index 0 and the newest at the end, which is what lets the cap remove
    /// the oldest weapon.
    /// </summary>
    public List<GunPickup> currentlyDroppedWeaponsList = new List<GunPickup>();
    private int droppedWeaponsCount = 0;
    /// <summary>
    /// Holds the instance IDs of AI controllers already subscribed, so the += runs once per
    /// controller rather than every frame.
    /// </summary>
    HashSet<int> enemyOnDropMarked = new HashSet<int>();
    

    public override void OnGameInitialize(VrPlayerAvatar avatar, VrDevice deviceType)
    {
        endlessMode = GameObject.FindObjectOfType<EndlessVRFlowControl>() != null || SceneManager.GetActiveScene().name.Contains("Endless");

    }

    void Update()
    {
        if (endlessMode)
        {
            GunPickup[] list = Folders.Pickups.GetComponentsInChildren<GunPickup>();
            UpdateDroppedWeapons(currentlyDroppedWeaponsList);
            UpdateWeaponDropEvents(list);
        }
    }

    void UpdateWeaponDropEvents(GunPickup[] allWeaponPickups)
    {
        for (int i = 0; i < allWeaponPickups.Length; i++)
        {
            // Melee pickups are reassigned every frame; gun pickups are set only when onDrop is
            // null, so a handler assigned elsewhere is kept.
            if (allWeaponPickups[i].Melee != null || (allWeaponPickups[i].Gun != null && allWeaponPickups[i].onDrop == null))
            {
                allWeaponPickups[i].onDrop = OnDropWeapon;
            }
        }

        for (int i = 0; i < BriraroAiManager.CURRENT.controllers.Count; i++)
        {
            if(! enemyOnDropMarked.Contains(BriraroAiManager.CURRENT.controllers[i].GetInstanceID()))
            {
                BriraroAiManager.CURRENT.controllers[i].OnDropWeapon += OnDropWeapon;
                enemyOnDropMarked.Add(BriraroAiManager.CURRENT.controllers[i].GetInstanceID());
            }
        }
    }


    void OnDropWeapon(Pickup pickup)
    {
        currentlyDroppedWeaponsList.Add((GunPickup)pickup);
        UpdateDroppedWeapons(currentlyDroppedWeaponsList);
        // With the default of 5, the sixth surviving drop makes the count 6, so index 0 shatters;
        // only one weapon is removed per drop.
        if (currentlyDroppedWeaponsList.Count > maxDroppedWeapons)
        {
            currentlyDroppedWeaponsList[0].Shatter(true);
            currentlyDroppedWeaponsList.RemoveAt(0);
        }
    }

    public void UpdateDroppedWeapons(List<GunPickup> weaponPickups)
    {
        // Walks backward so RemoveAt does not shift entries not yet visited; Unity's == also
        // treats destroyed pickups as null here.
        for (int i = weaponPickups.Count - 1; i >= 0; i--)
        {
            if (weaponPickups[i] != null)
            {
                if (weaponPickups[i].Melee != null || weaponPickups[i].Gun != null)
                {
                    if (weaponPickups[i].IsPickedUp)
                    {
                        weaponPickups.RemoveAt(i);
                    }
                }
            }
            else
            {
                weaponPickups.RemoveAt(i);
            }
        }
    }

}
