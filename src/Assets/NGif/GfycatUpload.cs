/*
 * Uploads a GIF file as a multipart/form-data POST on a new background thread, so the caller never
 * waits on the network. The body is a UTF-8 header of form fields, then the file bytes copied in
 * 4096-byte chunks, then an ASCII closing boundary. After each chunk the progress callback gets
 * bytes sent so far and the file size. The finished callback gets the response, or null, plus the
 * generated key. Both callbacks run on the worker thread, not Unity's main thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Assets.NGif
{
	public static class GfycatUpload
	{
		public static string UploadAddress = "http://127.0.0.1:47616/";

		public static void PostGifAsync(string fileName, Action<int, int> progressCallback = null, Action<HttpWebResponse, string> finishedCallback = null)
		{
			new Thread(delegate()
			{
				// The "n" format gives 32 hex digits with no hyphens, so the key is the first 9 of
				// them.
				var key = Guid.NewGuid().ToString("n").Substring(0, 9);
				var param = new Dictionary<string, string>
				{
					{ "key", key },
					{ "acl", "private" },
					{ "AWSAccessKeyId", "YOUR_AWS_ACCESS_KEY_ID" },
					{ "policy", "eyAiZXhwaXJhdGlvbiI6ICIyMDIwLTEyLTAxVDEyOjAwOjAwLjAwMFoiLAogICAgICAgICAgICAiY29uZGl0aW9ucyI6IFsKICAgICAgICAgICAgeyJidWNrZXQiOiAiZ2lmYWZmZSJ9LAogICAgICAgICAgICBbInN0YXJ0cy13aXRoIiwgIiRrZXkiLCAiIl0sCiAgICAgICAgICAgIHsiYWNsIjogInByaXZhdGUifSwKCSAgICB7InN1Y2Nlc3NfYWN0aW9uX3N0YXR1cyI6ICIyMDAifSwKICAgICAgICAgICAgWyJzdGFydHMtd2l0aCIsICIkQ29udGVudC1UeXBlIiwgIiJdLAogICAgICAgICAgICBbImNvbnRlbnQtbGVuZ3RoLXJhbmdlIiwgMCwgNTI0Mjg4MDAwXQogICAgICAgICAgICBdCiAgICAgICAgICB9" },
					{ "success_action_status", "200" },
					{ "signature", "YOUR_UPLOAD_SIGNATURE" },
					{ "Content-Type", "image/gif" }
				};

				// Built from the current tick count in hex, so two uploads started at different
				// ticks get different boundaries.
				var boundary = "----------" + DateTime.Now.Ticks.ToString("x", CultureInfo.InvariantCulture);
				var request = (HttpWebRequest)WebRequest.Create(UploadAddress);
				request.Method = "POST";
				request.ContentType = "multipart/form-data; boundary=" + boundary;

				var sb = new StringBuilder();
				foreach (var kvp in param)
				{
					sb.AppendFormat("--{0}\r\n", boundary);
					// Each field becomes its own part: a boundary line, a Content-Disposition line
					// naming the field, a blank line, then the value.
					sb.AppendFormat("Content-Disposition: form-data; name =\"{0}\";\r\n\r\n{1}\r\n", kvp.Key, kvp.Value);
				}
				sb.AppendFormat("--{0}\r\n", boundary);

				// The file part's headers end the header block; its bytes follow directly after
				// the blank line.
				sb.AppendFormat("Content-Disposition: form-data; name =\"file\";\r\n");
				sb.AppendFormat("Content-Type: image/gif\r\n\r\n");

				var header = Encoding.UTF8.GetBytes(sb.ToString());
				var footer = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

				var fileStreamLength = (int)new FileInfo(fileName).Length;
				// The declared length must match exactly what is written below: header, then every
				// file byte, then footer.
				var contentLength = (header.Length + fileStreamLength + footer.Length);
				request.ContentLength = contentLength;
				// With buffering off the body is streamed as written rather than held in memory,
				// which is why ContentLength has to be set beforehand.
				request.AllowWriteStreamBuffering = false;

				HttpWebResponse response;
				try
				{
					using (var fileStream = File.OpenRead(fileName))
					{
						using (var stream = request.GetRequestStream())
						{
							stream.Write(header, 0, header.Length);

							var buffer = new byte[4096];
							int bytesRead;
							int totalBytesSent = 0;
							while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
							{
								stream.Write(buffer, 0, bytesRead);
								totalBytesSent += bytesRead;

								if (progressCallback != null)
								{
									progressCallback.Invoke(totalBytesSent, fileStreamLength);
								}
							}

							stream.Write(footer, 0, footer.Length);
						}
					}

					response = (HttpWebResponse)request.GetResponse();
				}
				catch (WebException ex)
				{
					// For HTTP error statuses the exception still carries the server response;
					// when no response arrived this is null.
					response = ex.Response as HttpWebResponse;
				}
				catch (Exception)
				{
					response = null;
				}
				// Reached on success and on every caught failure, so a supplied callback is always
				// told the outcome.
				if (finishedCallback != null)
				{
					finishedCallback.Invoke(response, key);
				}
			}).Start();
		}
	}
}
