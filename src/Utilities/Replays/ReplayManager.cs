/*
 * Records game frames into a ring of render textures and streams them as raw pixels into an ffmpeg
 * process, which writes an mp4 under the persistent data folder. A ReplayRecorder calls
 * CaptureFrame, and EncodePendingFrames pushes one pending frame at a time into a CPU proxy
 * texture. A background thread has the bytes copied through DelayedInvokeMarshal, writes them to
 * ffmpeg's input and asks for the next frame. EndCapture with a spec drains the ring and then
 * closes and uploads the video; with null, it aborts without upload. Reset must run first, because
 * it allocates the ring.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Replays;
using ParadoxNotion.Serialization;
using UnityEngine;

namespace Utilities.Replays
{
    public class ReplayManager
    {
        /// <summary>
        /// Metadata saved as a .replayspec JSON file beside each finished video and read back by
        /// GetCompleteReplayList. The constructor stamps whichever level is loaded when it runs, so
        /// a spec must be built before the level changes.
        /// </summary>
        [Serializable]
        public class EncodedReplaySpec
        {
            public EncodedReplaySpec()
            {
                LevelName = Application.loadedLevelName;
                LevelNumber = Application.loadedLevel;
            }
			
            public string LevelName { get; private set; }
            public int LevelNumber { get; private set; }
			public bool Victory { get; set; }
            public int Score { get; set; }
            public float RealDuration { get; set; }
            public float Duration { get; set; }
            public DateTime CaptureFinished { get; set; }
            public string[] Tags { get; set; }
            public string[] Modifiers { get; set; }
            public string Path { get; set; }
        }
        /// <summary>
        /// Handshake for the single frame in flight. The main path moves WaitingForFrame to
        /// AcquiredProxyTexture in PushFrame, and AcquiringBytes to PipingBytes in
        /// GetBytesFromProxyTexture. The pipe thread moves AcquiredProxyTexture to AcquiringBytes,
        /// and PipingBytes back to WaitingForFrame.
        /// </summary>
        private enum FramePipeState
        {
            WaitingForFrame,
            AcquiredProxyTexture,
            AcquiringBytes,
            PipingBytes
        }

        /// <summary>
        /// Created once when the type loads, so every caller shares this one capture pipeline.
        /// </summary>
        private static readonly ReplayManager _instance = new ReplayManager();

        /// <summary>
        /// Number of ring slots. At 60 fps, 64 slots hold about 1.07 seconds of frames waiting to
        /// be encoded before CaptureFrame starts overwriting them and counting drops.
        /// </summary>
        private const int BufferCapacity = 64;
        /// <summary>
        /// Executable started for each capture. It can be reassigned before StartNewCapture.
        /// </summary>
        public static string FFMPEGPath = "ffmpeg";
        /// <summary>
        /// {0} is the input frame rate, {1} the frame size as WIDTHxHEIGHT and {2} the output file.
        /// Raw 32-bit frames are read from stdin, flipped vertically and encoded with libx264 as
        /// yuv420p at 60 fps. A silent generated audio input is added, and -shortest makes the file
        /// end with the video.
        /// </summary>
        private const string FFMPEGArguments = "-f lavfi -i aevalsrc=0 -r {0} -s {1} -vcodec rawvideo -f rawvideo -pix_fmt rgb32 -i pipe: -shortest -codec:v libx264 -preset fast -vf \"[in]colorchannelmixer=0:0:1:0:0:1:0:0:1:0:0[middle];[middle]vflip[out]\" -r 60 -pix_fmt yuv420p \"{2}\"";
        /// <summary>
        /// Relative to Application.persistentDataPath; {0} is the file name. The directory part
        /// also serves as the replay folder in GetCompleteReplayList.
        /// </summary>
        private const string OutputPathFormat = "/Screenshots/Replays/{0}";

        /// <summary>
        /// Next ring slot that CaptureFrame writes; it wraps modulo BufferCapacity.
        /// </summary>
        private int _bufferCursor;
        private RenderTexture[] _frames;
        /// <summary>
        /// For each slot, true while its frame is captured but not yet pushed to the encoder.
        /// </summary>
        private bool[] _shouldEncodeFrame;
        private StreamWriter _currentEncoderStream;
        private Process _currentFfmpegProcess;
        private string _currentOutputPath;
        private FramePipeState _framePipeState;
        /// <summary>
        /// CPU-readable copy of the frame being encoded, reused while the frame size stays the
        /// same.
        /// </summary>
        private Texture2D _proxyTexture;
        private Thread _framePipingThread;
        /// <summary>
        /// Raw pixel bytes written to ffmpeg, reallocated only when the byte count changes.
        /// </summary>
        private byte[] _frameBytes;

        public static ReplayManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// True from StartNewCapture until the capture is closed or aborted, because both of those
        /// clear the output path.
        /// </summary>
        public bool IsCapturing
        {
            get { return !string.IsNullOrEmpty(_currentOutputPath); }
        }

        /// <summary>
        /// Set by EndCapture. While it is true, running out of pending frames queues
        /// CloseStreamAndUpload.
        /// </summary>
        public bool IsCaptureEnding { get; set; }
        public int FramesCaptured { get; private set; }
        /// <summary>
        /// Counts captured frames that were overwritten before being encoded. It is reset to 0 when
        /// a capture closes.
        /// </summary>
        public int FramesDropped { get; private set; }
        public int FrameHeight { get; private set; }
        public int FrameWidth { get; private set; }
        public int CaptureFPS { get; set; }

        /// <summary>
        /// Textures are reallocated only on the first call or when the size changes, so Reset(746,
        /// 420) twice keeps the same 64 textures. Pending flags, the cursor and the pipe state are
        /// cleared on every call, so any frames still waiting in the ring are discarded.
        /// </summary>
        public void Reset(int frameWidth, int frameHeight)
        {
            if (_frames == null || FrameHeight != frameHeight || FrameWidth != frameWidth)
            {
                FrameHeight = frameHeight;
                FrameWidth = frameWidth;

                if (_frames != null)
                {
                    for (int i = 0; i < _frames.Length; i++)
                    {
                        RenderTexture frame = _frames[i];
                        // Release frees the old textures' GPU memory before the new set replaces
                        // them.
                        frame.Release();
                    }
                }

                _frames = new RenderTexture[BufferCapacity];
                for (int i = 0; i < BufferCapacity; i++)
                {
                    _frames[i] = new RenderTexture(FrameWidth, FrameHeight, 0, RenderTextureFormat.ARGB32);
                    _frames[i].filterMode = FilterMode.Point;
                }
            }

            _shouldEncodeFrame = new bool[BufferCapacity];
            _bufferCursor = 0;
            _framePipeState = FramePipeState.WaitingForFrame;
        }

        /// <summary>
        /// Needs exactly one enabled ReplayRecorder. With none, it logs and returns before ffmpeg
        /// starts; with more than one, SingleOrDefault throws. StartRecording resets the ring to
        /// the recorder's size, so the FrameWidth and FrameHeight used below belong to the new
        /// capture.
        /// </summary>
        public void StartNewCapture()
        {
            // A capture still draining its frames (its level handed on at once) is closed and uploaded first.
            CloseStreamAndUpload();

            // Still-open handles are closed here when no capture was ending, e.g. a second
            // StartNewCapture while recording. That older file is not uploaded.
            if (_currentEncoderStream != null)
            {
                _currentEncoderStream.Close();
            }

            if (_currentFfmpegProcess != null)
            {
                _currentFfmpegProcess.Close();
            }

            var replayRecorders = UnityEngine.Object.FindObjectsOfType<ReplayRecorder>();
            var currentRecorder = replayRecorders.SingleOrDefault(r => r.enabled);
            if (currentRecorder != null)
            {
                currentRecorder.StartRecording();
            }
            else
            {
                UnityEngine.Debug.LogError("Attempting to start a replay wih no enabled ReplayRecorder");
                return;
            }

            // The name is yy-MM-dd-HH-mm-ss, the level index and the level name joined by
            // underscores, plus .mp4. Two captures of the same level started in the same second
            // therefore get the same name.
            string fileName = string.Format (
                                "{0}_{1}_{2}.mp4",
                                DateTime.Now.ToString("yy-MM-dd-HH-mm-ss"),
                                Application.loadedLevel,
                                Application.loadedLevelName
                              );

            string outputPath = Application.persistentDataPath + string.Format (OutputPathFormat, fileName);
            string ffmpegPath = FFMPEGPath;
            string ffmpegArguments = string.Format (
                                       FFMPEGArguments,
                                       CaptureFPS,
                                       FrameWidth + "x" + FrameHeight,
                                       outputPath
                                     );

            // Creates the replay folder when it does not exist yet, so ffmpeg can write into it.
            Directory.CreateDirectory(Path.GetDirectoryName(outputPath));

            // Only stdin is redirected, and raw frames are written through it.
            _currentFfmpegProcess = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    FileName = ffmpegPath,
                    Arguments = ffmpegArguments,
                    RedirectStandardInput = true
                },
                EnableRaisingEvents = true
            };

            _currentFfmpegProcess.Start ();

            _currentEncoderStream = _currentFfmpegProcess.StandardInput;
            // IsCapturing becomes true only here, after ffmpeg has started. If Start throws, no
            // capture is marked as running.
            _currentOutputPath = outputPath;
        }

        /// <summary>
        /// Called from the recorder's render callbacks, so RenderTexture.active holds the camera
        /// image at that moment. The image is copied into the slot at the cursor, and encoding is
        /// queued instead of done inline.
        /// </summary>
        public void CaptureFrame()
        {
            // Dropping a frame means that we've lapped the pipe thread.
            if (_shouldEncodeFrame[_bufferCursor])
            {
                // If a slot is still pending when the cursor returns to it 64 captures later, its
                // old frame is replaced and counted here.
                FramesDropped += 1;
            }

            Graphics.Blit(RenderTexture.active, _frames[_bufferCursor]);
			_shouldEncodeFrame [_bufferCursor] = true;
            _bufferCursor = (_bufferCursor + 1) % BufferCapacity;

            // EncodePendingFrames returns at once while another frame is in the pipe, so queuing
            // it on every capture is harmless.
            MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() => EncodePendingFrames(), 0f, true);
        }

        // Gotta make copies since otherwise we enter a second camera OnPostRender()
        // while we're still waiting on the byte-buffer thread to pick up the active frame.
        // Which would just straight-out overwrite OUR ACTIVE FRAME.
        private void EncodePendingFrames()
        {
            // This should never really occur but let's just be safe here.
            if (_framePipeState != FramePipeState.WaitingForFrame)
            {
                return;
            }

            // Walks the ring from just after the cursor and stops one slot short of it. With the
            // cursor at 5, it checks 6 to 63 and then 0 to 4, so earlier captures come before
            // later ones. The slot under the cursor is not examined.
            for (int i = (_bufferCursor + 1) % BufferCapacity; i != _bufferCursor; i = (i + 1) % BufferCapacity)
            {
                if (_shouldEncodeFrame[i])
                {
                    // Only one frame is pushed per call; the pipe thread queues the next call once
                    // it has written this one.
                    PushFrame (_frames [i]);
                    _shouldEncodeFrame[i] = false;
                    return;
                }
            }

            // Once nothing is pending, a capture that is ending, or one whose stream is gone, gets
            // closed. CloseStreamAndUpload does nothing unless IsCaptureEnding is set.
            if (IsCaptureEnding || _currentEncoderStream == null)
            {
                MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() => CloseStreamAndUpload(), 0f, true);
            }
        }

        /// <summary>
        /// Reads one ring frame back into the proxy texture with ReadPixels and signals the pipe
        /// thread. The byte copy waits until GetBytesFromProxyTexture runs.
        /// </summary>
        private void PushFrame(RenderTexture frame)
        {
            // The frame is lost here, because the caller has already cleared its pending flag.
            if (_currentEncoderStream == null
                || !_currentEncoderStream.BaseStream.CanWrite)
            {
                return;
            }

            if (_proxyTexture == null
                || _proxyTexture.width != frame.width
                || _proxyTexture.height != frame.height)
            {
                _proxyTexture = new Texture2D(frame.width, frame.height, TextureFormat.RGBA32, false);
            }

            // Starts the pipe thread on the first push, and again after it has ended, e.g. after a
            // closed capture interrupted it. The state is reset because the old thread may have
            // stopped midway through the handshake.
            if (_framePipingThread == null
                || !_framePipingThread.IsAlive)
            {
                UnityEngine.Debug.LogWarning("Replay encoder pipe thread dead. Restarting.");
                _framePipingThread = new Thread(PipeFramesToFFMPEG);
                _framePipingThread.Start();
                _framePipeState = FramePipeState.WaitingForFrame;
            }

            // Only one frame can be in flight, so a frame arriving while the previous one is still
            // being handed over is lost.
            if (_framePipeState != FramePipeState.WaitingForFrame)
            {
                UnityEngine.Debug.LogWarning("Replay frame dropped in encoding. Pipe stalled. Consider decreasing PipeFrames thread spin interval or rewriting the code to support multiple textures in processing pipeline.");
                return;
            }

            // ReadPixels reads from RenderTexture.active, so the frame is made active for the read
            // and the previous target is restored afterwards.
            RenderTexture previousActive = RenderTexture.active;

            RenderTexture.active = frame;
            _proxyTexture.ReadPixels(new Rect(0, 0, _proxyTexture.width, _proxyTexture.height), 0, 0);
            _proxyTexture.Apply();
            _framePipeState = FramePipeState.AcquiredProxyTexture;
            RenderTexture.active = previousActive;
        }

        /// <summary>
        /// Runs when the pipe thread queues it after seeing AcquiredProxyTexture. It turns the
        /// proxy's pixels into the shared byte array and signals PipingBytes so the thread writes
        /// them.
        /// </summary>
        private void GetBytesFromProxyTexture()
        {
            // A copy left queued from a capture closed early finds the pipe reset.
            if (_framePipeState == FramePipeState.WaitingForFrame)
            {
                return;
            }

            // Make a copy.
            Color32[] rawTextureData = _proxyTexture.GetPixels32();

            if (rawTextureData == null || rawTextureData.Length == 0)
            {
                return;
            }

            // A Color32 is four bytes, so a 746x420 frame has 313,320 pixels and 1,253,280 bytes.
            long rawTextureByteCount = Marshal.SizeOf(typeof(Color32)) * rawTextureData.Length;

            if (_frameBytes == null || _frameBytes.Length != rawTextureByteCount)
            {
                _frameBytes = new byte[rawTextureByteCount];
            }

            GCHandle gcHandle = default(GCHandle);
            try
            {
                // Pinning keeps the pixel array from moving while Marshal.Copy reads its memory as
                // raw bytes, in the order GetPixels32 returned them.
                gcHandle = GCHandle.Alloc(rawTextureData, GCHandleType.Pinned);

                IntPtr buffer = gcHandle.AddrOfPinnedObject();

                Marshal.Copy(buffer, _frameBytes, 0, (int)rawTextureByteCount);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
                _framePipeState = FramePipeState.WaitingForFrame;
            }
            finally
            {
                // Only a handle that Alloc actually produced is freed.
                if (gcHandle != default(GCHandle))
                {
                    gcHandle.Free();
                }
            }

            _framePipeState = FramePipeState.PipingBytes;
        }

        /// <summary>
        /// Body of the background thread. While the encoder input is writable, it polls the shared
        /// state every 5 ms, asks for the byte copy when a frame is ready and writes the bytes once
        /// the copy is done. It runs until it is interrupted or hits an exception, which ends the
        /// capture through OnError.
        /// </summary>
        private void PipeFramesToFFMPEG()
        {
            try
            {
                while (true)
                {
                    if (_currentEncoderStream != null && _currentEncoderStream.BaseStream.CanWrite)
                    {
                        switch (_framePipeState)
                        {
                            case FramePipeState.WaitingForFrame: break;
                            case FramePipeState.AcquiredProxyTexture:
                                {
                                    // The copy is handed to DelayedInvokeMarshal instead of
                                    // running on this thread. Moving to AcquiringBytes keeps it
                                    // from being queued twice while it waits.
                                    MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() => GetBytesFromProxyTexture(), 0f, true);
                                    _framePipeState = FramePipeState.AcquiringBytes;
                                    break;
                                }
                            case FramePipeState.AcquiringBytes: break;
                            case FramePipeState.PipingBytes:
                                {
                                    // Any exception from this write reaches the general catch
                                    // below and ends the capture.
                                    _currentEncoderStream.BaseStream.Write(_frameBytes, 0, _frameBytes.Length);
                                    _framePipeState = FramePipeState.WaitingForFrame;
                                    FramesCaptured += 1;
                                    // Asks for the next pending frame, which keeps the ring
                                    // draining one frame at a time.
                                    MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() => EncodePendingFrames(), 0f, true);
                                    break;
                                }
                        }
                    }

                    // Interrupt raises ThreadInterruptedException here or at the next blocking
                    // call, which is how the thread normally stops.
                    Thread.Sleep(5);
                }
            }
            catch (ThreadInterruptedException)
            {
                // We tried to stop the thread so this is to be expected.
                UnityEngine.Debug.Log("Stopping frame pipe thread.");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log("Exception in frame pipe thread: " + ex);
                // The failure is handled through DelayedInvokeMarshal instead of on this thread.
                MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() => OnError(), 0f, true);
            }
        }

        /// <summary>
        /// Aborts the capture without upload and reports the failure to KillstagramController.
        /// </summary>
        private void OnError()
        {
            EndCapture(null);
            KillstagramController.Instance.OnCaptureError();
        }

        /// <summary>
        /// Does nothing when no capture is running. With a spec, recording stops, the spec is
        /// written and the remaining frames drain before CloseStreamAndUpload finishes and uploads
        /// the file. With null, the capture is dropped at once: the thread is interrupted, ffmpeg's
        /// input and handle are closed without waiting, and nothing is uploaded.
        /// </summary>
        public void EndCapture(EncodedReplaySpec replaySpec)
        {
            if (!IsCapturing)
            {
                return;
            }

            IsCaptureEnding = true;

            var replayRecorders = UnityEngine.Object.FindObjectsOfType<ReplayRecorder>();
            var currentRecorder = replayRecorders.SingleOrDefault(r => r.enabled);
            if (currentRecorder != null)
            {
                // This will trigger the CloseStreamAndUpload call.
                // We want the ending video to contain the final input.
                // If we don't do this there will usually be a lag where OnSceneUnloaded is called.
                // But the victory screen still shows the old input.
                currentRecorder.StopRecording();
            }
            else
            {
                UnityEngine.Debug.LogWarning("Attempting to stop a replay wih no enabled ReplayRecorder");
            }

            if (replaySpec != null)
            {
                replaySpec.CaptureFinished = DateTime.Now;
                replaySpec.Path = _currentOutputPath;

                // The spec sits beside the video under the same base name, so X.mp4 gets
                // X.replayspec. CaptureFinished records when this runs, not when encoding ends.
                string jsonPath = Path.Combine(Path.GetDirectoryName(_currentOutputPath), Path.GetFileNameWithoutExtension(_currentOutputPath) + ".replayspec");
                string serialized = JSON.Serialize(typeof(EncodedReplaySpec), replaySpec, true, null);

                UnityEngine.Debug.Log("Captured replay : " + serialized);

                File.WriteAllText(jsonPath, serialized);
                // Starts the drain. Because IsCaptureEnding is set, EncodePendingFrames queues
                // CloseStreamAndUpload once no frame is pending.
                MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() => EncodePendingFrames(), 0f, true);
            }
            else
            {
                if (_framePipingThread != null
                    && _framePipingThread.IsAlive)
                {
                    _framePipingThread.Interrupt();
                }

                if (_currentFfmpegProcess != null)
                {
                    _currentEncoderStream.Close();
                    _currentFfmpegProcess.Close();
                }

                // Clearing the path makes IsCapturing false, so later EndCapture calls return
                // early.
                _currentEncoderStream = null;
                _currentFfmpegProcess = null;
                _currentOutputPath = null;

                FramesCaptured = 0;
                FramesDropped = 0;
                IsCaptureEnding = false;
            }
        }

        /// <summary>
        /// Finishes an ending capture: it stops the pipe thread, closes ffmpeg's input, waits for
        /// ffmpeg to exit, clears the state and passes the video path to KillstagramController for
        /// upload. The caller blocks through the thread join and until ffmpeg has finished.
        /// </summary>
        private void CloseStreamAndUpload()
        {
            // A close left queued from a capture that is already closed finds none ending.
            if (!IsCaptureEnding)
            {
                return;
            }

            // The path is kept before the fields are cleared, because the upload at the end needs
            // it.
            string videoPath = _currentOutputPath;
            UnityEngine.Debug.Log("Closing capture. Writing file " + videoPath);
            
            if (_framePipingThread != null
                && _framePipingThread.IsAlive)
            {
                _framePipingThread.Interrupt();
                // Waiting for the thread to stop keeps it from writing to the stream that is
                // closed below.
                _framePipingThread.Join();
            }

            if (_currentFfmpegProcess != null)
            {
                // Closing the encoder's input ends the video; ffmpeg then finishes the file and exits.
                _currentEncoderStream.Close();
                _currentFfmpegProcess.WaitForExit();
                _currentFfmpegProcess.Close();
            }

            _currentEncoderStream = null;
            _currentFfmpegProcess = null;
            _currentOutputPath = null;

            FramesCaptured = 0;
            FramesDropped = 0;
            IsCaptureEnding = false;
            KillstagramController.Instance.UploadCurrentReplayToKillstagram(videoPath);
        }

        /// <summary>
        /// Reads every .replayspec in the replay folder. A file that fails to read or parse is
        /// logged and skipped. The list follows Directory.GetFiles order and is not sorted.
        /// </summary>
        public List<EncodedReplaySpec> GetCompleteReplayList()
        {
            // Strips the file placeholder from the format to get the replay folder.
            // Until the first capture creates the folder there is no replay.
            string outputDir = Application.persistentDataPath + Path.GetDirectoryName (OutputPathFormat);
            var list = new List<EncodedReplaySpec>();
            if (!Directory.Exists(outputDir))
                return list;
            string[] files = Directory.GetFiles(outputDir, "*.replayspec");
            for (int i = 0; i < files.Length; i++)
            {
                string fileName = files[i];
                try
                {
                    list.Add(JSON.Deserialize<EncodedReplaySpec>(File.ReadAllText(fileName), null));
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log("Exception reading replay spec file: " + fileName);
                    UnityEngine.Debug.LogException(ex);
                }
            }

            return list;
        }

        public MovieTexture GetMostRecentReplayForCurrentLevel()
        {
            List<EncodedReplaySpec> list = GetCompleteReplayList();
            var levelSpecs = list.Where(s => s.LevelNumber == Application.loadedLevel);
            var spec = levelSpecs.OrderByDescending(s => s.CaptureFinished).FirstOrDefault ();

            if (spec == null)
            {
                return null;
            }

            string filePath = spec.Path;
            // Uri turns the absolute file path into a file URI that WWW can load.
            var www = new WWW (new Uri(filePath).AbsoluteUri);
            return www.movie;
        }

        /// <summary>
        /// Chooses the spec the same way as GetMostRecentReplayForCurrentLevel, matching by level
        /// index, and returns only its stored path.
        /// </summary>
        public string GetMostRecentReplayPathForCurrentLevel()
        {
            List<EncodedReplaySpec> list = GetCompleteReplayList();
            var levelSpecs = list.Where(s => s.LevelNumber == Application.loadedLevel);
            var spec = levelSpecs.OrderByDescending(s => s.CaptureFinished).FirstOrDefault ();

            if (spec == null)
            {
                return null;
            }

            return spec.Path;
        }

        /// <summary>
        /// Used on quit. It closes ffmpeg's input, pauses the calling thread for 500 ms, closes the
        /// process handle and interrupts the pipe thread. After EndCapture(null) the stream and
        /// process are already null, so only the interrupt is left to do.
        /// </summary>
        public void Dispose()
        {
            if (_currentEncoderStream != null)
            {
                _currentEncoderStream.Close();
                Thread.Sleep(500);
            }

            if (_currentFfmpegProcess != null)
            {
                _currentFfmpegProcess.Close();
            }

            if (_framePipingThread != null
                && _framePipingThread.IsAlive)
            {
                _framePipingThread.Interrupt();
            }
        }
    }
}
