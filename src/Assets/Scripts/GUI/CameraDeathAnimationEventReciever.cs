using UnityEngine;

namespace Assets.Scripts.GUI
{
    /// <summary>
    /// Sits on a player camera and receives the event at the end of the camera's death animation.
    /// It hands it on to OnDeathEffectComplete, which an endless arena points at its own handler;
    /// by default the player's story handler restarts the level.
    /// </summary>
    public class CameraDeathAnimationEventReciever : MonoBehaviour
    {
        public delegate void DeathComplete();

        public DeathComplete OnDeathEffectComplete;

        public void DeathAnimationComplete()
        {
            if (OnDeathEffectComplete != null)
            {
                OnDeathEffectComplete();
            }
            else if (PlayerActionsBase.Instance != null)
            {
                PlayerActionsBase.Instance.OnCameraDeathComplete();
            }
        }
    }
}
