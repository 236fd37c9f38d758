/*
 * One-shot trigger: the first collider tagged Player to enter either plays Audio on the voice
 * mixer or fades out a sound found by the clip's name, depending on fadeOutAudio, and every later
 * entry is ignored.
 */
namespace Assets.Scripts.Triggers
{
#pragma warning disable 0612
    using UnityEngine;

    public class AudioTrigger : MonoBehaviour
    {
        public AudioClip Audio;
        public bool fadeOutAudio;
        private bool activated = false;

        private void OnTriggerEnter(Collider col)
        {
            if (col.gameObject.tag == "Player" && !activated)
            {
                if (Audio != null)
                {
                    if (!fadeOutAudio)
                    {
                        MonoBehaviourSingleton<AudioManager>.Instance.PlayClip(Audio, null, 1f, MonoBehaviourSingleton<AudioManager>.Instance.mixerInterfaceVoice, 128, false, false, true, true);
                    }
                    else
                    {
                        MonoBehaviourSingleton<AudioManager>.Instance.FindObjectAndFade(Audio.name, .5f, 0, true, true);
                    }
                }
                // Set even when Audio is null, so an empty trigger still fires only once.
                activated = true;
            }
            
        }
    }
}
