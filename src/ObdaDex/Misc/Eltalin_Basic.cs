// Auto-managed Eltalin session 
// Automatically initializes Eltalin and starts a session

using UnityEngine;
 
namespace ObdaDex.Misc
{
    public class Eltalin_Basic : MonoBehaviour
    {
        public bool StartEltalinOnGameStart = true;
        public bool StopEltalinOnGameEnd = true;
        public bool QuitOnEscape = true;

        private void Awake()
        {
            if(!Eltalin.IsActive() && StartEltalinOnGameStart)
            {
                Eltalin.StartSession();
            }
            // Kept across scene loads so the session end and quit handling survive level changes.
            DontDestroyOnLoad(gameObject);
        }

        private bool _hasTriggeredQuit = false;
        private bool _isDelayingQuit = false;
        private const float _maxDelayedQuitTime = 4f;  // four seconds max
        private float _delayedQuitDeadline = 0f;  // unscaled time at which Quit is forced

        private void Update()
        {
            if(_isDelayingQuit)
            {
                if(Time.realtimeSinceStartup >= _delayedQuitDeadline)
                {
                    Quit();
                }
                else
                {
                    CheckIfCanQuit();
                }
            }

			if(QuitOnEscape && Input.GetKeyDown(KeyCode.Escape))
			{
				TriggerQuit();
			}
        }

        // App is about to quit
        private void OnApplicationQuit()
        {
            // Reached again when the delayed Quit calls Application.Quit; keeps cancelling while
            // uploads are still running, so the quit goes through only once transmitting stops or
            // the four-second Invoke fires.
            if(_hasTriggeredQuit && _isDelayingQuit)
            {
                bool isStillTransmitting = false;
                if(Eltalin_Mono._Instance != null)
                {
                    isStillTransmitting = Eltalin_Mono._Instance.IsTransmitting(); 
                }
                if(isStillTransmitting)
                {
                    Application.CancelQuit();
                }
            }
            else if(!_hasTriggeredQuit)
            {
                // Set before anything else so this branch runs only once; later quit attempts take
                // the first branch or fall through.
                _hasTriggeredQuit = true;

                // if the session shouldn't be ended, quit without submitting
                if (!StopEltalinOnGameEnd)
                    return;
                
                // Submitting starts the uploads, so transmission state is read only afterwards.
                Eltalin.SubmitSession();

                // delay quit until all Eltalin files are sent (if any)
                bool isStillTransmitting = false;
                if (Eltalin_Mono._Instance != null)
                {
                    isStillTransmitting = Eltalin_Mono._Instance.IsTransmitting();
                }
                if (isStillTransmitting)
                {
                    _isDelayingQuit = true;
                    _delayedQuitDeadline = Time.realtimeSinceStartup + _maxDelayedQuitTime;

                    Application.CancelQuit();
                    // Hard upper bound: Quit runs after four seconds even if transmitting never
                    // ends (Update also checks an unscaled-time deadline, so a zero time scale
                    // cannot hold it back), while Update polls for an earlier finish.
                    Invoke("Quit", _maxDelayedQuitTime);
                }
                else
                {
                    Quit();
                }
            }
        }

        public void TriggerQuit()
        {
            Application.Quit();
        }

        private void CheckIfCanQuit()
        {
            if(Eltalin_Mono._Instance != null)
            {
                if(!Eltalin_Mono._Instance.IsTransmitting())
                {
                    Quit();
                }
            }
            else
            {
                // With no transmitter instance there is nothing to wait for.
                Quit();
            }
        }

        private void Quit()
        {
            // Stops the pending four-second Invoke so Quit is not called a second time.
            CancelInvoke();
            _isDelayingQuit = false;

            Application.Quit();
        } 
    }
}
