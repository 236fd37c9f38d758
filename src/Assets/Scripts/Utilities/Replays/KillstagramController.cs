/*
 * Each frame, ends the running replay capture once the level reaches a capturable finish,
 * recording victory, kills and durations. It also uploads a finished video with metadata from a
 * matching .replayspec file. The upload runs on a background thread. Outcomes are queued through
 * DelayedInvokeMarshal so UI and save data are touched from there. _uploading blocks new captures
 * from ending while an upload is in flight, and each outcome handler clears it. Instance refers to
 * the most recently constructed controller.
 */
using System;
using System.IO;
using Assets.Scripts.Utilities.Replays;
using ParadoxNotion.Serialization;
using UnityEngine;
using Utilities.Replays;
using System.Net;

namespace Assets.Scripts.Utilities.Replays
{
	public class KillstagramController : MonoBehaviour
	{
		public static string APIAddress = "http://127.0.0.1:47616";

		public static string FrontendAddress = "http://127.0.0.1:47616";

		private static KillstagramController _instance;
		public static KillstagramController Instance { get { return _instance; } }

		private WebClient client;

		private AudioSource _processingSound;

		private bool _uploadedAlready;

		private bool _uploading;

		public bool OnlyAllowCaptureAfterLevelFinish = true;

		public bool OnlyAllowOneUploadPerGame = true;

		public KillstagramController()
		{
			_instance = this;
		}

		public event Action UploadFinished;

		public void Update()
		{
			if (OnlyAllowCaptureAfterLevelFinish && !IsLevelFinishedCapturable())
			{
				return;
			}

			if (OnlyAllowOneUploadPerGame && _uploadedAlready)
			{
				return;
			}

			if (_uploading)
			{
				return;
			}

			var replays = global::Utilities.Replays.ReplayManager.Instance;
			// Skipping captures already ending means EndCapture is requested only once per
			// capture.
			if (replays.IsCapturing && !replays.IsCaptureEnding)
			{
				replays.EndCapture(new global::Utilities.Replays.ReplayManager.EncodedReplaySpec
				{
					Victory = MonoBehaviourSingleton<PlayerActionsBase>.Instance.state == PlayerState.LevelWin,
					Score = LevelSetup.CurrentGameKills,
					RealDuration = Time.realtimeSinceStartup - LevelSetup.RealTimeStartTime,
					Duration = Time.time - LevelSetup.GameTimeStartTime
				});
			}
		}

		private bool IsLevelFinishedCapturable()
		{
			// True on a level win, or on death in an endless run with at least one kill.
			return
				MonoBehaviourSingleton<PlayerActionsBase>.Instance.state == PlayerState.LevelWin ||
				(LevelSetup.IsEndless && MonoBehaviourSingleton<PlayerActionsBase>.Instance.state == PlayerState.Dead && LevelSetup.CurrentGameKills > 0);
		}

		/// <summary>
		/// http://stackoverflow.com/questions/876473/is-there-a-way-to-check-if-a-file-is-in-use 
		/// </summary>
		protected virtual bool IsFileLocked(FileInfo file)
		{
			FileStream stream = null;

			try
			{
				// Opening with FileShare.None fails while any other handle is open, so success
				// means no one else holds the file.
				stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
			}
			catch (IOException)
			{
				//the file is unavailable because it is:
				//still being written to
				//or being processed by another thread
				//or does not exist (has already been processed)
				return true;
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}

			//file is not locked
			return false;
		}
		
		/// <summary>
		/// Uploads the video just closed (the level may have handed on before it was closed).
		/// </summary>
		public void UploadCurrentReplayToKillstagram(string videoPath)
		{
			// Set before any work so Update stops ending captures during the upload.
			_uploading = true;

			// For example, a video at dir/clip.mp4 reads its metadata from dir/clip.replayspec.
			var metadataPath = Path.Combine(Path.GetDirectoryName(videoPath), Path.GetFileNameWithoutExtension(videoPath) + ".replayspec");

			var meta = JSON.Deserialize<global::Utilities.Replays.ReplayManager.EncodedReplaySpec>(File.ReadAllText(metadataPath));
			
			// Read here on the calling thread and captured by the worker below.
			var fingerpint = KillstagramIdManager.Instance.DeviceFingerprint;

			new System.Threading.Thread(() =>
			{
				try
				{
					// Twenty checks half a second apart bound the wait at about ten seconds.
					int tries = 20;
					while (IsFileLocked(new FileInfo(videoPath)))
					{
						Debug.Log("Replay file still locked, waiting 0.5s");
						System.Threading.Thread.Sleep(500);

						tries--;
						if (tries == 0)
						{
							MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() =>
							{
								OnUploadError();
								Debug.Log("Error when uploading - couldn't get access to video file for over 10s. FFMPEG froze?");
							});
							return;
						}
					}

					Debug.Log("Uploading file with metadata" + videoPath);

					using (var client = new WebClient())
					{
						Debug.Log("Uploading file " + videoPath);

						try
						{
							// Metadata travels as request headers. Durations use four decimals, so
							// 12.5 is sent as 12.5000.
							client.Headers.Add("X-UploaderFingerprint", fingerpint);
							client.Headers.Add("X-Level", meta.LevelName);
							client.Headers.Add("X-Score", meta.Score.ToString());
							client.Headers.Add("X-RealTime", meta.RealDuration.ToString("F4"));
							client.Headers.Add("X-GameTime", meta.Duration.ToString("F4"));
							if (meta.Modifiers != null)
							{
								client.Headers.Add("X-Modifiers", string.Join(",", meta.Modifiers));
							}
							if (meta.Tags != null)
							{
								client.Headers.Add("X-Tags", string.Join(",", meta.Tags));
							}
							// Blocks only this worker thread and returns the response body bytes.
							var response = client.UploadFile(new Uri(APIAddress + "/api/Mp4Upload"), videoPath);

							MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() =>
							{
								var str = System.Text.Encoding.UTF8.GetString(response);
								// The body is a short id, possibly JSON-quoted. A body of "abc"
								// becomes FrontendAddress/s/abc. An empty body, or one over 100
								// characters, counts as a failure.
								if (string.IsNullOrEmpty(str) || str.Length > 100) OnUploadError();
								else OnUploadFinished(FrontendAddress + "/s/" + str.Trim('"'));
							});
						}
						catch (Exception e)
						{
							// The exception is captured by the queued closure so it can be logged
							// alongside the error display.
							MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(() =>
							{
								OnUploadError();
								Debug.Log("Error when uploading " + e);
							});
						}
					}
				}
				catch (Exception e)
				{
					Debug.Log("Exception in upload thread : " + e);
				}
			}).Start();
		}
		
		public void OnCaptureError()
		{
			_uploading = false;
			TextManager.DisplayStatic("ERROR;CAPTURING|RESTART;GAME", false);
		}

		public void OnUploadError()
		{
			_uploading = false;
			TextManager.DisplayStatic("ERROR;UPLOADING", false);
		}

		/// <summary>
		/// Clears _uploading and records a successful upload under the save key "repleyUploaded".
		/// </summary>
		private void OnUploadFinished(string url)
		{
			_uploading = false;

			SaveManager.Instance.SaveData["repleyUploaded"] = true;

			Debug.Log("done: " + url);
		}

		public void BackToEnding()
		{
			// Passing the event hands over its current subscriber list, so handlers added after
			// this call are not included.
			if (UploadFinished != null) MonoBehaviourSingleton<DelayedInvokeMarshal>.Instance.Enqueue(UploadFinished, 2);
		}
	}
}
