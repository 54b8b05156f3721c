/*
 * Each test starts the app the way stubs/Launcher does, through Activity.Start on the Teltanor
 * assembly, after deleting the app's data folder and pointing APPCHECK_URL at a free loopback
 * port. A test that needs the check server starts AppCheck.Serve on that port with the answers it
 * wants, and Dispose stops it. Console output is captured to check the progress dialog, and saved
 * answers are read back from the preferences file the app writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Android.App;
using Android.Content;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Teltanor.Tests
{
    // The app is started as stubs/Launcher starts it, on fresh app data each time.
    public class ActivityTests : IDisposable
    {
        readonly StringWriter output = new StringWriter();
        readonly int port;
        HttpListener server;

        public ActivityTests()
        {
            // Removing data/ clears the shared_prefs file, so an isB answer saved by an earlier
            // test cannot make the next one skip its request.
            var data = Path.Combine(AppContext.BaseDirectory, "data");
            if (Directory.Exists(data))
                Directory.Delete(data, true);
            // Binding port 0 lets the system pick a free port; the listener is stopped at once so
            // AppCheck.Serve can bind it later, and where no server is started, requests to it
            // fail.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Environment.SetEnvironmentVariable("APPCHECK_URL", $"http://127.0.0.1:{port}/xamaraincheck.aspx");
            // Queries is static and shared by every test, so it is emptied here.
            AppCheck.Queries.Clear();
            // Captured so the tests can find the dialog's Loading... line and its final (dialog
            // hidden) line.
            Console.SetOut(output);
        }

        public void Dispose() => server?.Stop();

        static Activity Start(string link = null) => Activity.Start(Assembly.Load("Teltanor"),
            link == null ? new Intent(Intent.ActionMain) : new Intent(Intent.ActionView, Android.Net.Uri.Parse(link)));

        static Android.Webkit.WebView GamesScreen(Activity activity) => activity.FindViewById<Android.Webkit.WebView>(Resource.Id.webViewForOffline);

        /// <summary>
        /// The stub loads the file on each call, so this returns only what the app has committed.
        /// </summary>
        static string Saved(string key) => Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private).GetString(key, null);

        [Fact]
        public void UnreachableServerShowsEveryGameAndBackGoesBackThenCloses()
        {
            var activity = Start();

            var webView = GamesScreen(activity);
            var page = webView.Page;
            var games = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "mygames.json")))
                .SelectTokens("Content[0].Videos[*].Content[*]").ToList();
            Assert.Equal(3, games.Count);
            foreach (var game in games)
                Assert.Contains($"href='{game["Content"]}' ><img style='width:250px' src='{game["Thumbnail_Large"]}' /></a><h5>{game["Title"]}</h5>", page);
            Assert.Contains("Loading...", output.ToString());
            Assert.EndsWith("(dialog hidden)", output.ToString().Trim());
            Assert.Null(Saved("isB"));
            Assert.Empty(activity.Started);

            // A second page gives the web view history to go back through: the first back must
            // return to the games page and keep the activity open, the second must finish it.
            webView.LoadData("<p>game</p>", "text/html", "UTF-8");
            activity.PressBack();
            Assert.Equal(page, webView.Page);
            Assert.False(activity.IsFinishing);
            activity.PressBack();
            Assert.True(activity.IsFinishing);
        }

        [Fact]
        public void LinkInFlowBReachesServerAndBrowserWithTheAdvertisingId()
        {
            server = AppCheck.Serve(port, new[] { "com.teltanor.gamesbox=http://127.0.0.1:9/b" });
            var link = "gamesboxam://promo?code=7";

            var activity = Start(link);

            var adid = Saved("GPSADDID");
            Assert.Matches("^[0-9a-f-]{36}$", adid);
            var query = AppCheck.Queries.Single();
            Assert.Matches("^\\?packageName=com\\.teltanor\\.gamesbox&osVersion=.+&model=.+&deviceId=[0-9a-f]{16}&", query);
            Assert.Contains($"&gpsAdid={adid}&referringLink={WebUtility.UrlEncode(link)}&", query);
            var browser = Assert.Single(activity.Started);
            Assert.Equal(Intent.ActionView, browser.Action);
            Assert.StartsWith("http://127.0.0.1:9/b?packageName=com.teltanor.gamesbox&flowName=BsEx&", browser.Data.ToString());
            Assert.Contains($"&gpsAdid={adid}&referringLink={WebUtility.UrlEncode(link)}&", browser.Data.ToString());
            Assert.Equal("true", Saved("isB"));
            // Returning to the activity must not send a second browser intent.
            activity.LeaveAndReturn();
            Assert.Single(activity.Started);
        }

        [Fact]
        public void SavedAnswerIsUsedWithoutNewRequest()
        {
            server = AppCheck.Serve(port, new[] { "other.package=http://127.0.0.1:9/b" });

            var activity = Start();
            var page = GamesScreen(activity).Page;
            activity.LeaveAndReturn();
            // A second activity starts on the saved false answer, so the server still sees only
            // one query.
            var again = Start();

            Assert.Single(AppCheck.Queries);
            Assert.Equal("false", Saved("isB"));
            Assert.Contains("<h5>Tiles</h5>", page);
            Assert.Equal(page, GamesScreen(activity).Page);
            Assert.Equal(page, GamesScreen(again).Page);
            Assert.Empty(activity.Started);
        }
    }
}
