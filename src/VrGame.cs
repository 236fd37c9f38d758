using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts the VR player: creates the game's systems, builds the head and both hands of the avatar
/// from its prefabs, sets each hand up for its side and the device in use (VrSetup), then hands the
/// avatar to the systems.
/// </summary>
public class VrGame : MonoBehaviour
{
    public static VrDevice VrSetup;

    public VrPlayerAvatar avatar;

    public GameSystemField[] systems = new GameSystemField[0];

    private void Start()
    {
        var created = new List<GameSystem>();
        for (int i = 0; i < systems.Length; i++)
        {
            if (systems[i].includeInGame)
            {
                GameSystem system = Instantiate(systems[i].prefab);
                system.name = systems[i].name;
                created.Add(system);
            }
        }
        Transform pivot = avatar.basePivot != null ? avatar.basePivot : avatar.transform;
        VrHmdController hmd = Instantiate(avatar.hmdPrefab, pivot);
        VrHandController left = Instantiate(avatar.handPrefab, pivot);
        VrHandController right = Instantiate(avatar.handPrefab, pivot);
        left.Init(Controller.LeftController, VrSetup);
        right.Init(Controller.RightController, VrSetup);
        avatar.Initialize(left, right, hmd);
        for (int i = 0; i < created.Count; i++)
        {
            created[i].OnGameInitialize(avatar, VrSetup);
        }
    }
}
