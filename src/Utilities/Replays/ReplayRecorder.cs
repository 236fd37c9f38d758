/*
 * Camera component that decides when a frame is captured and feeds ReplayManager. Awake and
 * StartRecording size the manager's ring from the camera's target texture or from the screen
 * aspect. While recording, Update sets _captureNextFrame once per 1/CaptureFPS seconds of real
 * time, and the next render callback calls CaptureFrame and clears it. CaptureWithPostProcesses
 * picks the callback: OnRenderImage when set, OnPostRender otherwise. A camera not tagged
 * MainCamera is switched on only for frames that are due.
 */
using Assets.Scripts.Utilities.Replays;
using UnityEngine;

namespace Utilities.Replays
{
    public class ReplayRecorder : MonoBehaviour
    {
        private enum ReplayRecorderState
        {
            Recording,
            None
        }

        public int CaptureFPS = 60;
        public int FrameHeight = 480;
        public bool CaptureWithPostProcesses;
        /// <summary>
        /// Set by the latest Awake, so with several recorders it points at whichever one woke last.
        /// </summary>
        public static ReplayRecorder Instance;

        private int _frameWidth = 800;
        /// <summary>
        /// Starts true, so the first render after StartRecording captures without waiting a full
        /// interval.
        /// </summary>
        private bool _captureNextFrame = true;
        private float _lastFrameCaptureTime;
        private ReplayRecorderState _state = ReplayRecorderState.None;
        private Camera _camera;
        private bool _isAttachedToMainCamera;

        public void Awake()
        {
            ResetReplayDimensions();
            _camera = gameObject.GetComponent<Camera>();
            // Only the camera tagged MainCamera stays enabled between captures; Update toggles
            // other cameras.
            _isAttachedToMainCamera = _camera.tag == "MainCamera";
            Instance = this;
        }

        private void ResetReplayDimensions()
        {
            // A camera with a target texture records at exactly that texture's size and ignores
            // the configured FrameHeight.
            if (gameObject.GetComponent<Camera>().targetTexture != null)
            {
                FrameHeight = gameObject.GetComponent<Camera>().targetTexture.height;
                _frameWidth = gameObject.GetComponent<Camera>().targetTexture.width;
            }
            else
            {
                // The width follows the screen aspect: at 1920x1080 with FrameHeight 420, 1.777… ×
                // 420 = 746.66, truncated to 746.
                _frameWidth = (int)(Screen.width / (float)Screen.height * FrameHeight);
            }

            // Odd sizes are rounded up to even, e.g. 747 becomes 748, since libx264 with yuv420p
            // needs even width and height.
            _frameWidth += _frameWidth % 2;
            FrameHeight += FrameHeight % 2;
            ReplayManager.Instance.CaptureFPS = CaptureFPS;
            // Reset also clears any frames still pending in the ring.
            ReplayManager.Instance.Reset(_frameWidth, FrameHeight);
        }

        public void StartRecording()
        {
            ResetReplayDimensions();
            _lastFrameCaptureTime = Time.realtimeSinceStartup; // Give a frame or two for everything to right itself.
            _state = ReplayRecorderState.Recording;
        }

        public void StopRecording()
        {
            _state = ReplayRecorderState.None;
        }

        public void Update()
        {
            switch (_state)
            {
                case ReplayRecorderState.Recording:
                    {
                        // At 60 fps a frame is due once more than 16.7 ms of real time has passed.
                        // realtimeSinceStartup ignores Time.timeScale, so pausing or slow motion
                        // does not change the rate.
                        if (Time.realtimeSinceStartup - _lastFrameCaptureTime > (1.0f / CaptureFPS))
                        {
                            _captureNextFrame = true;
                            _lastFrameCaptureTime = Time.realtimeSinceStartup;
                            if (!_isAttachedToMainCamera)
                            {
                                gameObject.GetComponent<Camera>().enabled = true;
                            }
                        }

                        // captureNextFrame will be set to false inside OnRenderImage() or OnPostRender().
                        if (!_captureNextFrame && !_isAttachedToMainCamera)
                        {
                            // When no capture is due, a secondary camera is turned off so it does
                            // not render between captures.
                            gameObject.GetComponent<Camera>().enabled = false;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Without post processes the image passes through untouched, and capture happens in
        /// OnPostRender instead.
        /// </summary>
        public void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (!CaptureWithPostProcesses)
            {
                Graphics.Blit(source, destination);
                return;
            }

            switch (_state)
            {
                case ReplayRecorderState.Recording:
                    {
                        if (_captureNextFrame)
                        {
                            ReplayManager.Instance.CaptureFrame();
                            _captureNextFrame = false;
                        }
                        break;
                    }
            }

            Graphics.Blit(source, destination);
        }

        /// <summary>
        /// Without post processes, the frame is taken once the camera has finished rendering, from
        /// RenderTexture.active in CaptureFrame.
        /// </summary>
        public void OnPostRender()
        {
            if (CaptureWithPostProcesses)
            {
                return;
            }

            switch (_state)
            {
                case ReplayRecorderState.Recording:
                    {
                        if (_captureNextFrame)
                        {
                            ReplayManager.Instance.CaptureFrame();
                            _captureNextFrame = false;
                        }
                        break;
                    }
            }
        }
    }
}
