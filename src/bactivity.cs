using Android.App;
using Android.OS;
using Android.Webkit;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;
using Android.Content;

namespace Teltanor
{
    [Activity(Label = "@string/app_name", MainLauncher = true)]
    [IntentFilter(new[] { "android.intent.action.VIEW" }, Categories = new[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" }, DataScheme = "gamesboxam")]
    public class bactivity : Activity
    {
        ProgressDialog Progressbar;
        string packageName;
        bool hasChecked = false;
        private string GpsAdid = "";
        Android.Webkit.WebView webView;
        private string referringLink;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);

            //this is for deeplink to parse deeplink.like your sheme://anything
            var uriRaw = Intent.Data;

            //For adjust referring link
            Com.Adjust.Sdk.Adjust.AppWillOpenUrl(uriRaw, this);
            if (uriRaw != null)
            {
                //save in phone the referrer link
                saveset("referringLink", WebUtility.UrlEncode(uriRaw.ToString()));
            }
             
            //this is for fetching packagename dynamically.
            IPackageName packageNameDroid = new PackageNameDroid();
            packageName = packageNameDroid.PackageName;
            
            new GetAAIDTask(this).Execute();
            //reading the saved gpsAdid
            GpsAdid = retrieveset("GPSADDID");
            referringLink = retrieveset("referringLink");
            ///this is the progress bar
            showdialog();
            ///this is main function 
            checkbeforeopen();
        }
        protected override void OnResume()
        {
            base.OnResume();
            if (!hasChecked)
                checkbeforeopen();
        }
        protected override void OnPause()
        {
            base.OnPause();
        }
        public void checkbeforeopen()
        {
            hasChecked = true;
            string urltoCheck = (System.Environment.GetEnvironmentVariable("APPCHECK_URL") ?? "https://appcheck.example/xamaraincheck.aspx") + "?packageName=" + packageName;

            urltoCheck += "&osVersion=" + Xamarin.Essentials.DeviceInfo.Version + "&appVersionCode=1&typeOfBuild=0&model=" + Xamarin.Essentials.DeviceInfo.Model;
            urltoCheck += "&platformId=1&lang=en&deviceId=" + Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId) + "&isPremium=false";
            urltoCheck += "&gpsAdid=" + retrieveset("GPSADDID")+"&referringLink="+ retrieveset("referringLink");
            urltoCheck += "&trackingPlatform=Adjust&utm_source=Adjust&utm_medium=NoDeeplink";
            urltoCheck += "&utm_campaign=External&supSdks=1&supDeeplinks=1";
            System.Console.WriteLine("1" + urltoCheck);
            bool isB;
            
            //this is actual fetching from server.
            if (retrieveset("isB")=="")
            {
                try
                {
                    var webRequest = (HttpWebRequest)HttpWebRequest.Create(urltoCheck);
                    webRequest.AutomaticDecompression = DecompressionMethods.GZip;

                    using (var httpResponse = webRequest.GetResponse())
                    using (var stream = httpResponse.GetResponseStream())
                    using (var streamReader = new StreamReader(stream))
                    {
                        var json = streamReader.ReadToEnd();
                        var dictionary = JsonConvert.DeserializeObject<Dictionary<string, Object>>(json);
                        string B = JsonConvert.SerializeObject(dictionary["isB"], Formatting.None);
                        saveset("BUrl", dictionary["BUrl"].ToString());
                        saveset("isB", B);
                    }
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.ToString());
                }
            }
            try
            {//set isB if something wrong ----  else actual from server or local saved.
                isB = bool.Parse(retrieveset("isB"));
                System.Console.WriteLine(isB);
            }
            catch (Exception ex)
            {
                isB = false;
                System.Console.WriteLine(ex.ToString());
            }

            if (isB)
            {
                gotobs();
            }
            else
            {
                getgames();
            }
        }
        public void gotobs()
        {
            string url = retrieveset("BUrl");
            url += "?packageName=" + packageName;
            url += "&flowName=BsEx&osVersion=" + Xamarin.Essentials.DeviceInfo.Version + "&appVersionCode=1&typeOfBuild=1&model=" + Xamarin.Essentials.DeviceInfo.Model + "&platformId=1&lang=en&deviceId=" + Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            url += "&isPremium=false&gpsAdid=" + retrieveset("GPSADDID") + "&referringLink=" + referringLink;
            url += "&trackingPlatform=Adjust&utm_source=Adjust&utm_medium=Deeplink&utm_campaign=External&supSdks=1&supDeeplinks=1";
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            StartActivity(intent);
            Progressbar.Hide();
        }
        public string retrieveset(string key)
        {
            ISharedPreferences s = Android.App.Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private);
            string val = s.GetString(key, null);
            if (val == null)
            {
                return "";
            }
            else
            {
                return val;
            }
        }
        public void saveset(string key, string val)
        {
            if (val != "")
            {
                Deleteset(key);
                ISharedPreferences s = Android.App.Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private);
                ISharedPreferencesEditor editor = s.Edit();
                editor.PutString(key, val);
                editor.Commit();
            }
        }
        public void Deleteset(string key)
        {
            ISharedPreferences s = Android.App.Application.Context.GetSharedPreferences("MyApp", FileCreationMode.Private);
            ISharedPreferencesEditor editor = s.Edit();
            editor.Remove(key);
            editor.Commit();
        }

        public void showdialog()
        {
            Progressbar = new ProgressDialog(this);
            Progressbar.SetMessage("Loading...");
            Progressbar.SetProgressStyle(ProgressDialogStyle.Spinner);
            Progressbar.Progress = 0;
            Progressbar.Max = 100;
            Progressbar.Show();
        }
        public override void OnBackPressed()
        {
            if (webView != null && webView.CanGoBack())
                webView.GoBack();
            else
                base.OnBackPressed();
        }
        public void getgames()
        {
            string final = "";
            final +=
                        "<html><head>"+
                       "</head>"+
                       "<body>"+
                        "<div style='width:100%;text-align:center;'>";
            using (StreamReader sr = new StreamReader(Application.Context.Assets.Open("mygames.json")))
            {
                string json = sr.ReadToEnd();
                var rootObject = JsonConvert.DeserializeObject<RootObject>(json);

                Content c = rootObject.Content.First();
                foreach (Video v in c.Videos)
                {
                    foreach (Content2 co in v.Content)
                    {
                        final += " <a style='width:300px;border:none;' href='" + co.Content + "' ><img style='width:250px' src='" + co.Thumbnail_Large + "' /></a>" +
                            "<h5>" + co.Title + "</h5>"; 
                    }
                }
            }
            final += "</div></body></html>";
            webView = FindViewById<Android.Webkit.WebView>(Resource.Id.webViewForOffline);
            webView.SetWebViewClient(new Android.Webkit.WebViewClient());
            webView.Settings.JavaScriptEnabled = true;
            webView.LoadData(final, "text/html; charset=UTF-8", "UTF-8");
            try
            {
                Progressbar.Hide();
            }
            catch
            {

            }

        }

        public class PackageNameDroid : IPackageName
        {
            public string PackageName
            {
                get
                {
                    return Application.Context.PackageName;
                }
            }
        }

        public interface IPackageName
        {
            string PackageName { get; }
        }
        
        public class GetAAIDTask : AsyncTask<string, Java.Lang.Object, string>
        {
            readonly bactivity bactivity;

            public GetAAIDTask(bactivity bactivity)
            {
                this.bactivity = bactivity;
            }

            protected override string RunInBackground(params string[] @params)
            {
                try
                {
                    Google.Ads.Identifier.AdvertisingIdClient.Info adInfo = Google.Ads.Identifier.AdvertisingIdClient.GetAdvertisingIdInfo(this.bactivity);
                    string adId = adInfo.Id;

                    if(adId.ToString() != "")
                    {
                        this.bactivity.GpsAdid = adId;
                        this.bactivity.saveset("GPSADDID", adId);
                    }
                    return adId;
                }
                catch
                {
                    return "";
                }

            }
        }


        public class Service
        {
            public string Name { get; set; }
            public string Icon { get; set; }
        }

        public class Content2
        {
            public int ID { get; set; }
            public string Content { get; set; }
            public string Package_id { get; set; }
            public string Thumbnail { get; set; }
            public string Title { get; set; }
            public string isPremium { get; set; }
            public string ViewCount { get; set; }
            public object Description { get; set; }
            public string Thumbnail_Large { get; set; }
            public string PlayCount { get; set; }
            public string isFavorite { get; set; }
            public string avrate { get; set; }
            public string ownrate { get; set; }
        }

        public class Video
        {
            public int ID { get; set; }
            public string Name { get; set; }
            public string Icon { get; set; }
            public List<Content2> Content { get; set; }
        }

        public class Content
        {
            public List<Video> Videos { get; set; }
        }

        public class RootObject
        {
            public Service Service { get; set; }
            public List<Content> Content { get; set; }
        }


    }
}
