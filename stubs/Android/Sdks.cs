// Stand-ins for the SDKs that the app calls: Xamarin.Essentials' DeviceInfo,
// the Adjust attribution SDK and Google's advertising id client (ad services: plain stand-ins).
using System.Security.Cryptography;
using System.Text;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static Version Version => Environment.OSVersion.Version;
        public static string Model => Environment.MachineName;
    }
}

namespace Com.Adjust.Sdk
{
    public static class Adjust
    {
        public static void AppWillOpenUrl(Android.Net.Uri url, Android.Content.Context context) => Console.WriteLine("Adjust: link " + url);
    }
}

namespace Google.Ads.Identifier
{
    public static class AdvertisingIdClient
    {
        public static Info GetAdvertisingIdInfo(Android.Content.Context context) =>
            new() { Id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes("adid " + Environment.MachineName))).ToString() };

        public class Info
        {
            public string Id { get; init; }
        }
    }
}
