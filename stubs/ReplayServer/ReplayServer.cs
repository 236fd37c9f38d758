// Stand-in for the replay share server and the GIF storage: an HTTP listener on 127.0.0.1 that takes the multipart
// uploads the game sends (POST /api/Mp4Upload answers with the JSON string of an id it made, and GET /s/<id> gives the
// video back; POST / stores a GIF under its "key" field, as the storage does), keeps them and, when given a folder,
// writes each file there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

public class ReplayServer : IDisposable
{
    public const string DefaultAddress = "http://127.0.0.1:47616/";

    /// <summary>
    /// One upload: the id (or GIF key) it is kept under, its request headers, its form fields and its file.
    /// </summary>
    public class Upload
    {
        public string Id;
        public WebHeaderCollection Headers;
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        public byte[] File;
    }

    private readonly HttpListener _listener;
    private readonly List<Upload> _uploads = new List<Upload>();
    private readonly string _folder;

    public ReplayServer(string address = DefaultAddress, string folder = null)
    {
        _folder = folder;
        _listener = LocalListener.Start(address, "Replay server", Respond);
    }

    public List<Upload> Uploads
    {
        get
        {
            lock (_uploads)
                return _uploads.ToList();
        }
    }

    public void Dispose()
    {
        _listener.Close();
    }

    private void Respond(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        string path = request.Url.AbsolutePath;
        byte[] reply = new byte[0];
        response.StatusCode = 404;
        if (request.HttpMethod == "POST" && (path == "/api/Mp4Upload" || path == "/"))
        {
            Upload upload = Read(request);
            if (upload.File == null)
            {
                response.StatusCode = 400;
            }
            else
            {
                upload.Id = path == "/" && upload.Fields.ContainsKey("key") ? upload.Fields["key"] : Guid.NewGuid().ToString("n").Substring(0, 10);
                Store(upload, path == "/" ? ".gif" : ".mp4");
                response.StatusCode = 200;
                if (path != "/")
                    reply = Encoding.UTF8.GetBytes("\"" + upload.Id + "\"");
            }
        }
        else if (request.HttpMethod == "GET" && path.StartsWith("/s/"))
        {
            Upload upload = Uploads.LastOrDefault(u => u.Id == path.Substring(3));
            if (upload != null)
            {
                response.StatusCode = 200;
                response.ContentType = "video/mp4";
                reply = upload.File;
            }
        }
        response.OutputStream.Write(reply, 0, reply.Length);
        response.Close();
    }

    // A multipart/form-data body: each part's name (and the file part, the one with a filename or named "file").
    private static Upload Read(HttpListenerRequest request)
    {
        var upload = new Upload { Headers = new WebHeaderCollection() };
        foreach (string name in request.Headers.AllKeys)
            upload.Headers[name] = request.Headers[name];
        Match boundary = Regex.Match(request.ContentType ?? string.Empty, "boundary=\"?([^\";]+)");
        if (!boundary.Success)
            return upload;
        var body = new MemoryStream();
        request.InputStream.CopyTo(body);
        // Latin-1 keeps every byte as one character, so the file's bytes come back whole.
        string text = Encoding.Latin1.GetString(body.ToArray());
        foreach (string part in text.Split("--" + boundary.Groups[1].Value))
        {
            int headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (headerEnd < 0)
                continue;
            string headers = part.Substring(0, headerEnd);
            string content = part.Substring(headerEnd + 4);
            if (content.EndsWith("\r\n"))
                content = content.Substring(0, content.Length - 2);
            string name = Regex.Match(headers, "name\\s*=\\s*\"([^\"]*)\"").Groups[1].Value;
            if (name == "file" || headers.Contains("filename="))
                upload.File = Encoding.Latin1.GetBytes(content);
            else
                upload.Fields[name] = content;
        }
        return upload;
    }

    private void Store(Upload upload, string extension)
    {
        lock (_uploads)
            _uploads.Add(upload);
        if (_folder == null)
            return;
        Directory.CreateDirectory(_folder);
        File.WriteAllBytes(Path.Combine(_folder, upload.Id + extension), upload.File);
        Console.WriteLine("Stored " + upload.Id + extension + " (" + upload.File.Length + " bytes) at " + DefaultAddress + "s/" + upload.Id);
    }

    // dotnet run --project stubs/ReplayServer [address] [folder]: listens until Enter is pressed.
    public static void Main(string[] args)
    {
        string address = args.Length > 0 ? args[0] : DefaultAddress;
        string folder = args.Length > 1 ? args[1] : "uploads";
        using (new ReplayServer(address, folder))
        {
            Console.WriteLine("Taking uploads at " + address + " into " + Path.GetFullPath(folder) + "; Enter stops.");
            Console.ReadLine();
        }
    }
}
