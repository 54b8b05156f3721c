// Stand-in for the app's check server (the maker's own server can't be had here):
// `AppCheck <port> [package=BUrl ...]` listens on 127.0.0.1:<port> and answers
// with {"isB": true, "BUrl": "<BUrl>"} for a packageName that its command line names, else {"isB": false, "BUrl": ""}.
using System.Net;
using System.Text;
using System.Text.Json;

public static class AppCheck
{
    public static readonly List<string> Queries = new();

    public static HttpListener Serve(int port, string[] packages)
    {
        var bUrls = packages.Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                var context = listener.GetContext();
                Console.WriteLine("AppCheck: " + context.Request.Url.Query);
                Queries.Add(context.Request.Url.Query);
                var bUrl = bUrls.GetValueOrDefault(context.Request.QueryString["packageName"] ?? "");
                var body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { isB = bUrl != null, BUrl = bUrl ?? "" }));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body);
                context.Response.Close();
            }
        });
        return listener;
    }

    static void Main(string[] args)
    {
        Serve(int.Parse(args[0]), args[1..]);
        Console.WriteLine($"AppCheck listening on 127.0.0.1:{args[0]}");
        Thread.Sleep(Timeout.Infinite);
    }
}
