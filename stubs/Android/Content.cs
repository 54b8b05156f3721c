// Stand-in for Android.Content of the Android platform (Mono.Android): the app's context reads the app's
// package from the files that the build copies to the output folder, and keeps its data under data/ there.
using System.Xml.Linq;
using Android.Content.Res;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        internal static string Root => AppContext.BaseDirectory;
        public string PackageName => (string)XDocument.Load(Path.Combine(Root, "Properties", "AndroidManifest.xml")).Root.Attribute("package");
        public AssetManager Assets { get; } = new();
        /// <summary>
        /// Each call loads a new copy from the file; Android hands out one shared instance per
        /// name.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) =>
            new SharedPreferences(Path.Combine(Root, "data", "shared_prefs", name + ".xml"));
    }

    public enum FileCreationMode { Private }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }

    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string file;
        readonly Dictionary<string, string> map;
        public SharedPreferences(string file)
        {
            this.file = file;
            map = File.Exists(file) ? XDocument.Load(file).Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value) : new();
        }
        public string GetString(string key, string defValue) => map.GetValueOrDefault(key, defValue);
        /// <summary>
        /// Edits go straight into the map that GetString reads, so they show before Commit; on
        /// Android an editor's changes are seen only after commit or apply.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;
        public ISharedPreferencesEditor PutString(string key, string value)
        {
            map[key] = value;
            return this;
        }
        public ISharedPreferencesEditor Remove(string key)
        {
            map.Remove(key);
            return this;
        }
        public bool Commit()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            new XElement("map", map.Select(p => new XElement("string", new XAttribute("name", p.Key), p.Value))).Save(file);
            return true;
        }
    }

    public class ContentResolver { }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public Intent(string action, Android.Net.Uri data = null)
        {
            Action = action;
            Data = data;
        }
        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public override string ToString() => Action + " " + Data;
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Context.Root, "Assets", fileName));
    }
}
