/*
 * PlayReplay only arms a looping movie. Update waits until the movie is ready, then gives it to
 * the BlitRenderTexture on the same object and starts it, once. StopReplay clears the blit source
 * and stops the movie, so PlayReplay must have set one first.
 */
using UnityEngine;

namespace Utilities.Replays
{
    public class ReplayPlayer : MonoBehaviour
    {
        private MovieTexture _replay;
        private bool _playReplay;

        public void PlayReplay(MovieTexture replay)
        {
            _replay = replay;
            _replay.loop = true;
            _playReplay = true;
        }

        public void Update()
        {
            if (_playReplay
                && _replay.isReadyToPlay)
            {
                var blit = GetComponent<BlitRenderTexture>();

                blit.SrcTexture = _replay;
                _replay.Play();

                _playReplay = false;
            }
        }

        public void StopReplay()
        {
            var blit = GetComponent<BlitRenderTexture>();

            blit.SrcTexture = null;
            _replay.Stop();
            _playReplay = false;
        }
    }
}
