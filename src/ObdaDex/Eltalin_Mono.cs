using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading;
using UnityEngine;

namespace ObdaDex
{
    /// <summary>
    /// Runs the session's analysis every frame and sends its records to the collector: each record is turned into
    /// JSON at once and POSTed to CollectorURL + endpoint on a worker thread, in the order given.
    /// </summary>
    public class Eltalin_Mono : MonoBehaviour
    {
        internal static Eltalin_Mono _Instance;

        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private string _collectorURL;
        private BlockingCollection<HttpRequestMessage> _requests;
        private int _pendingRequests;
        private bool _selfDestructionQueued;

        private void Awake()
        {
            _Instance = this;
            _collectorURL = Resources.Load<Eltalin_Settings>("Eltalin_Settings").CollectorURL;
            _requests = new BlockingCollection<HttpRequestMessage>();
            BlockingCollection<HttpRequestMessage> requests = _requests;
            new Thread(() => SendRequests(requests)) { IsBackground = true, Name = "Eltalin transmit" }.Start();
        }

        private void Update()
        {
            Eltalin.Analyze();
            if (_selfDestructionQueued && !IsTransmitting())
            {
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            _requests.CompleteAdding();
            if (_Instance == this)
            {
                _Instance = null;
            }
        }

        internal void TransmitData(object objectToTransmit, string endpoint, string token, bool compressData, bool isQuittingFromEditor)
        {
            byte[] body = Encoding.UTF8.GetBytes(JsonUtility.ToJson(objectToTransmit));
            if (compressData)
            {
                MemoryStream compressed = new MemoryStream();
                using (GZipStream zip = new GZipStream(compressed, CompressionLevel.Optimal))
                {
                    zip.Write(body, 0, body.Length);
                }
                body = compressed.ToArray();
            }

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, _collectorURL + endpoint);
            request.Content = new ByteArrayContent(body);
            request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/json");
            if (compressData)
            {
                request.Content.Headers.ContentEncoding.Add("gzip");
            }
            request.Headers.TryAddWithoutValidation("Authorization", token);

            if (isQuittingFromEditor)
            {
                Send(request);
                return;
            }
            Interlocked.Increment(ref _pendingRequests);
            _requests.Add(request);
        }

        public bool IsTransmitting()
        {
            return Volatile.Read(ref _pendingRequests) > 0;
        }

        internal void QueueSelfDestruction()
        {
            _selfDestructionQueued = true;
        }

        private void SendRequests(BlockingCollection<HttpRequestMessage> requests)
        {
            foreach (HttpRequestMessage request in requests.GetConsumingEnumerable())
            {
                Send(request);
                Interlocked.Decrement(ref _pendingRequests);
            }
        }

        private static void Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = _client.Send(request))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        Eltalin_Logger.LogToConsole("Sending to '" + request.RequestUri + "' failed: " + (int)response.StatusCode);
                    }
                }
            }
            catch (Exception e)
            {
                Eltalin_Logger.LogToConsole("Sending to '" + request.RequestUri + "' failed: " + e.Message);
            }
        }
    }
}
