/*
 * Serializable entry pairing a game system prefab with a name and an inclusion flag.
 */
using UnityEngine;
using System;

[Serializable]
public class GameSystemField
{
    public GameSystem prefab;
    public string name = "NewGameSystem";
    public bool includeInGame = true;
}
