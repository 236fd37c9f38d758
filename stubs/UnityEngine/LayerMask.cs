// Stand-in for UnityEngine.LayerMask: a bit mask over a fixed table of layer names.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] _names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "Enemies", "DeadEnemies", "Environment", "Weapon", "MeleeWeapon", "KatanaPickup", "Pickups",
            "Bullets", "Glass", "Debris", "Props", "Smashers"
        };

        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int intVal)
        {
            return new LayerMask { value = intVal };
        }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(_names, layerName);
        }
    }
}
