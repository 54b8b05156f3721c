// Stand-in for the rest of the Android platform (Mono.Android) that the app calls, and for the device:
// its Android ID is derived from this machine's name.
using System.Security.Cryptography;
using System.Text;
using Android.Content;

namespace Java.Lang
{
    public class Object { }
}

namespace Android.OS
{
    public class Bundle { }

    public abstract class AsyncTask<TParams, TProgress, TResult> : Java.Lang.Object
    {
        protected abstract TResult RunInBackground(params TParams[] @params);
        // Here the task finishes before Execute returns.
        public void Execute(params TParams[] @params) => RunInBackground(@params);
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string uriString;
        Uri(string uriString) => this.uriString = uriString;
        public static Uri Parse(string uriString) => new(uriString);
        public string Scheme => uriString.Split(':')[0];
        public override string ToString() => uriString;
    }
}

namespace Android.Provider
{
    public class Settings
    {
        public class Secure
        {
            public const string AndroidId = "android_id";
            public static string GetString(ContentResolver resolver, string name) =>
                Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(name + Environment.MachineName)))[..16].ToLowerInvariant();
        }
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object { }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public WebSettings Settings { get; } = new();
        readonly Stack<string> history = new();
        public string Page => history.TryPeek(out var page) ? page : null;
        public void SetWebViewClient(WebViewClient client) { }
        public void LoadData(string data, string mimeType, string encoding)
        {
            history.Push(data);
            Console.WriteLine("WebView: " + data);
        }
        public bool CanGoBack() => history.Count > 1;
        /// <summary>
        /// No CanGoBack check: with one page this empties the view and with none it throws, whereas
        /// Android's WebView stays put when it cannot go back.
        /// </summary>
        public void GoBack()
        {
            history.Pop();
            Console.WriteLine("WebView: back");
        }
    }

    public class WebViewClient { }

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
    }
}
