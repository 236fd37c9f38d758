using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Puts the object and everything under it, active or not, on the given layer.
        /// </summary>
        public static void SetLayerRecursively(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.SetLayerRecursively(layer);
            }
        }
    }
}
