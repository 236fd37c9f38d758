// Stand-in for the analytics SDK's collector service: an HTTP listener on 127.0.0.1 that takes the POSTed records
// (sessions, scenes, actions, customdata, moments; gzip bodies unpacked), keeps them in order and, when given a
// folder, writes each to <folder>/<endpoint>/<n>.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;

public class AnalyticsCollector : IDisposable
{
    public const string DefaultAddress = "http://127.0.0.1:47615/";

    private readonly HttpListener _listener;
    private readonly List<(string endpoint, string json)> _received = new List<(string, string)>();
    private readonly string _folder;

    public AnalyticsCollector(string address = DefaultAddress, string folder = null)
    {
        _folder = folder;
        _listener = LocalListener.Start(address, "Analytics collector", Respond);
    }

    // The JSON bodies received at one endpoint, in order of arrival.
    public List<string> Records(string endpoint)
    {
        lock (_received)
            return _received.Where(r => r.endpoint == endpoint).Select(r => r.json).ToList();
    }

    public void Dispose()
    {
        _listener.Close();
    }

    private void Respond(HttpListenerContext context)
    {
        Stream body = context.Request.InputStream;
        if (context.Request.Headers["Content-Encoding"] == "gzip")
            body = new GZipStream(body, CompressionMode.Decompress);
        string json = new StreamReader(body, Encoding.UTF8).ReadToEnd();
        string endpoint = context.Request.Url.AbsolutePath.Trim('/');
        bool known = context.Request.HttpMethod == "POST" && new[] { "sessions", "scenes", "actions", "customdata", "moments" }.Contains(endpoint);
        if (known)
            Store(endpoint, json);
        context.Response.StatusCode = known ? 200 : 404;
        // Each record on a connection of its own: the listener drops idle connections that a client would reuse.
        context.Response.KeepAlive = false;
        context.Response.Close();
    }

    private void Store(string endpoint, string json)
    {
        int count;
        lock (_received)
        {
            _received.Add((endpoint, json));
            count = _received.Count;
        }
        if (_folder == null)
            return;
        string dir = Path.Combine(_folder, endpoint);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, count.ToString("D4") + ".json"), json);
        Console.WriteLine(endpoint + ": " + json.Length + " characters");
    }

    // dotnet run --project stubs/AnalyticsCollector [address] [folder]: listens until Enter is pressed.
    public static void Main(string[] args)
    {
        string address = args.Length > 0 ? args[0] : DefaultAddress;
        string folder = args.Length > 1 ? args[1] : "collected";
        using (new AnalyticsCollector(address, folder))
        {
            Console.WriteLine("Collecting at " + address + " into " + Path.GetFullPath(folder) + "; Enter stops.");
            Console.ReadLine();
        }
    }
}
