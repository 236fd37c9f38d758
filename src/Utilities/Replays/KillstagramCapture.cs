/*
 * Uploads a video file with WebClient's asynchronous upload and reports start, success with a
 * share URL, or failure through events, logging success and failure. The completion handler
 * applies the same rule as the controller. A response body that is empty or over 100 characters
 * fails. Otherwise it is unquoted and appended to APIAddress plus "/s/".
 */
using System;
using UnityEngine;

namespace Utilities.Replays
{
	public class KillstagramCapture : MonoBehaviour
	{
		private int _lastReportedUploadProgress;

		public int UploadProgress { get; private set; }

		public event Action UploadStarted;

		public event Action<string> UploadFinished;

		public event Action<string> Failed;

		private void OnUploadStarted()
		{
			// Copying the delegate first means a subscriber removed between the null check and the
			// call cannot cause a null invocation.
			var eventHandler = UploadStarted;
			if (eventHandler != null)
			{
				eventHandler();
			}
		}

		private void OnUploadProgress()
		{
		}

		private void OnUploadFinished(string url)
		{
			var eventHandler = UploadFinished;
			if (eventHandler != null)
			{
				eventHandler(url);
			}

			Debug.Log(string.Format("Uploaded as {0}. Also available on replay-site.example.", url));
		}

		private void OnUploadFailed(string errorMessage)
		{
			var eventHandler = Failed;
			if (eventHandler != null)
			{
				eventHandler(errorMessage);
			}

			Debug.Log(string.Format("Upload failed. :( {0}", errorMessage));
		}

		public void StartUpload(string videoPath)
		{
			OnUploadStarted();

			using (var client = new System.Net.WebClient())
			{
				client.Headers.Add("UploaderFingerprint", Assets.Scripts.Utilities.Replays.KillstagramIdManager.Instance.DeviceFingerprint);
				// Attached before the upload starts so the completion cannot be missed.
				client.UploadFileCompleted += (sender, args) =>
			   {
				   // Result is read only after this check, since it cannot be used when the
				   // operation failed or was cancelled.
				   if (args.Error != null || args.Cancelled)
				   {
					   OnUploadFailed(args.Error != null ? args.Error.Message : "Upload cancelled");
					   return;
				   }
				   var str = System.Text.Encoding.UTF8.GetString(args.Result);
				   // A success URL is built from APIAddress, so an id of abc gives
				   // APIAddress/s/abc.
				   if (string.IsNullOrEmpty(str) || str.Length > 100) OnUploadFailed("Couldn't upload");
				   else OnUploadFinished(Assets.Scripts.Utilities.Replays.KillstagramController.APIAddress + "/s/" + str.Trim('"'));
			   };

				client.UploadFileAsync(
					new System.Uri(Assets.Scripts.Utilities.Replays.KillstagramController.APIAddress + "/api/Mp4Upload"),
					videoPath
				);
			}
		}
	}
}
