// STAND-IN: not the project's real server, which can't be had. It serves, from the JSON files in
// data/, what Core.Initializing and BanCheckWindow ask of the project's server and of BlockDB:
//   GET /v1/database        the cheat database (DatabaseData)
//   GET /v1/project         ProjectInfo's fields, IP being the caller's address
//   GET /v1/steam/{id}      the Steam profile of one SteamID64 (404 when unknown)
//   GET /v1/bans/{value}    {"status":"OK","bans":[...]} whose steamid64 or user_ip equals value
//   GET /files/{name}       a file of data/ (the logo, banner and flag images)
// Start: dotnet run --project stubs/server [-- http://127.0.0.1:5080/]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class StubServer
{
    public static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
        using HttpListener listener = Start(prefix, Path.Combine(AppContext.BaseDirectory, "data"));
        Console.WriteLine("Stand-in server listening on " + prefix + " (Ctrl+C stops it)");
        Console.CancelKeyPress += (sender, e) => listener.Stop();
        while (listener.IsListening)
            System.Threading.Thread.Sleep(200);
    }

    /// <summary>
    /// Starts answering on prefix (such as "http://127.0.0.1:5080/") on a worker thread, until
    /// the returned listener is stopped.
    /// </summary>
    public static HttpListener Start(string prefix, string dataDir)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        new System.Threading.Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    Answer(context, dataDir);
                }
                catch (Exception)
                {
                    // A request that fails gets an error status where it still can; the server goes on.
                    try
                    {
                        context.Response.StatusCode = 500;
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    private static void Answer(HttpListenerContext context, string dataDir)
    {
        string[] parts = context.Request.Url.AbsolutePath.Trim('/').Split('/');
        string body = null;
        if (parts.Length == 2 && parts[0] == "files" && File.Exists(Path.Combine(dataDir, Path.GetFileName(parts[1]))))
        {
            byte[] file = File.ReadAllBytes(Path.Combine(dataDir, Path.GetFileName(parts[1])));
            context.Response.OutputStream.Write(file, 0, file.Length);
            context.Response.Close();
            return;
        }
        if (context.Request.HttpMethod == "GET" && parts.Length >= 2 && parts[0] == "v1")
        {
            string value = parts.Length > 2 ? Uri.UnescapeDataString(parts[2]) : null;
            body = parts[1] switch
            {
                "database" when value == null => File.ReadAllText(Path.Combine(dataDir, "database.json")),
                "project" when value == null => Project(dataDir, context.Request.RemoteEndPoint),
                "steam" when value != null => JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "steam.json")))[value]?.ToJsonString(),
                "bans" when value != null => Bans(dataDir, value),
                _ => null
            };
        }
        context.Response.StatusCode = body == null ? 404 : 200;
        byte[] bytes = Encoding.UTF8.GetBytes(body ?? "{\"status\":\"NOT_FOUND\"}");
        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    private static string Project(string dataDir, IPEndPoint caller)
    {
        JsonNode project = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "project.json")));
        project["IP"] = caller.Address.ToString();
        return project.ToJsonString();
    }

    private static string Bans(string dataDir, string value)
    {
        JsonArray all = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "bans.json"))).AsArray();
        var found = all.Where(ban => ban["steamid64"]?.ToString() == value || ban["user_ip"]?.ToString() == value)
            .Select(ban => ban.DeepClone()).ToArray();
        return new JsonObject { ["status"] = "OK", ["bans"] = new JsonArray(found) }.ToJsonString();
    }
}
