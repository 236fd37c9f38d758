/*
 * Base component for game systems, with an empty OnGameInitialize hook for subclasses.
 */
using UnityEngine;

public class GameSystem : MonoBehaviour
{
    public virtual void OnGameInitialize (VrPlayerAvatar avatar, VrDevice deviceType)
    {

    }
}
