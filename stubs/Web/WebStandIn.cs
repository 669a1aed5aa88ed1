// Stand-in for the song lookup service and the game's version server: a small HTTP server on
// 127.0.0.1. /lookup?id=N answers from catalog.json (paths in it starting with "/" are served here
// and get this server's base URL), /preview/N.m4a, /artwork/N.png and /track/N serve placeholders,
// and /version answers {"minimum_version": N}. Anything else is 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandIns.Web
{
    /// <summary>
    /// Loads the catalogue once, when the object is constructed, keyed by each entry's trackId
    /// text. Start then binds an HttpListener on a loopback port, and a background thread answers
    /// one request at a time through Answer until Stop closes the listener. The placeholder routes
    /// answer only for ids whose catalogue entry has the matching URL field.
    /// </summary>
    public class WebStandIn
    {
        private static readonly string Folder = Path.Combine(Path.GetDirectoryName(typeof(WebStandIn).Assembly.Location), "Web");

        private readonly Dictionary<string, JsonObject> _catalog = new Dictionary<string, JsonObject>();
        private HttpListener _listener;
        private Thread _thread;

        public string Url { get; private set; }

        /// <summary>Answered by /version; defaults to the setting MINIMUM_VERSION, else 0 (any bundle passes).</summary>
        public int MinimumVersion { get; set; }

        public WebStandIn()
        {
            int minimum;
            MinimumVersion = int.TryParse(Environment.GetEnvironmentVariable("MINIMUM_VERSION"), out minimum) ? minimum : 0;

            foreach (JsonNode entry in JsonNode.Parse(File.ReadAllText(Path.Combine(Folder, "catalog.json"))).AsArray())
            {
                _catalog[entry["trackId"].ToString()] = entry.AsObject();
            }
        }

        /// <summary>Starts listening on 127.0.0.1; port 0 picks a free one. Returns the bound port.</summary>
        public int Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            Url = "http://127.0.0.1:" + port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "WebStandIn" };
            _thread.Start();
            return port;
        }

        public void Stop()
        {
            if (_listener == null) return;
            _listener.Close();
            _thread.Join();
            _listener = null;
        }

        private void Serve()
        {
            HttpListener listener = _listener;
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed by Stop
                }

                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[web] " + e.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            HttpListenerResponse response = context.Response;

            if (path == "/version")
            {
                Send(response, 200, "application/json", "{\"minimum_version\": " + MinimumVersion + "}");
            }
            else if (path == "/lookup")
            {
                Send(response, 200, "application/json", Lookup(context.Request.QueryString["id"] ?? string.Empty));
            }
            else if (path.StartsWith("/preview/") && path.EndsWith(".m4a") && HasField(path, "/preview/", ".m4a", "previewUrl"))
            {
                Send(response, 200, "audio/mp4", File.ReadAllBytes(Path.Combine(Folder, "preview.m4a")));
            }
            else if (path.StartsWith("/artwork/") && path.EndsWith(".png") && HasField(path, "/artwork/", ".png", "artworkUrl100"))
            {
                Send(response, 200, "image/png", File.ReadAllBytes(Path.Combine(Folder, "artwork.png")));
            }
            else if (path.StartsWith("/track/") && HasField(path, "/track/", string.Empty, "trackViewUrl"))
            {
                JsonObject entry = _catalog[path.Substring("/track/".Length)];
                Send(response, 200, "text/plain; charset=utf-8", entry["artistName"] + " - " + entry["trackName"] + "\n");
            }
            else
            {
                Send(response, 404, "text/plain", "not found\n");
            }
        }

        /// <summary>The catalogue entry as the lookup service gives it, with its own paths made absolute.</summary>
        private string Lookup(string id)
        {
            JsonObject entry;
            // Only a single id is matched, exactly as written. A comma-separated list, which the
            // real lookup service accepts, finds no entry here and gives the empty result.
            if (!_catalog.TryGetValue(id, out entry))
            {
                return "{\"resultCount\":0,\"results\":[]}";
            }

            var result = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> field in entry)
            {
                string text = field.Value.GetValueKind() == JsonValueKind.String ? field.Value.GetValue<string>() : null;
                result[field.Key] = text != null && text.StartsWith("/") ? JsonValue.Create(Url + text) : field.Value.DeepClone();
            }
            return new JsonObject { ["resultCount"] = 1, ["results"] = new JsonArray(result) }.ToJsonString();
        }

        /// <summary>True when the id between prefix and suffix is in the catalogue with the given field.</summary>
        private bool HasField(string path, string prefix, string suffix, string field)
        {
            string id = path.Substring(prefix.Length, path.Length - prefix.Length - suffix.Length);
            JsonObject entry;
            return _catalog.TryGetValue(id, out entry) && entry.ContainsKey(field);
        }

        private static void Send(HttpListenerResponse response, int status, string type, string text)
        {
            Send(response, status, type, Encoding.UTF8.GetBytes(text));
        }

        private static void Send(HttpListenerResponse response, int status, string type, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
