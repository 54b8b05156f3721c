// Stand-in for Android.App of the Android platform (Mono.Android): the activity, with the calls that
// Android's activity manager makes on it, the application context, and the progress dialog.
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        readonly Dictionary<int, View> views = new();
        public readonly List<Intent> Started = new();
        public Intent Intent { get; private set; }
        public bool IsFinishing { get; private set; }
        public ContentResolver ContentResolver { get; } = new();

        // As Android does: the activity whose attributes take the intent is created and started with it.
        public static Activity Start(Assembly app, Intent intent)
        {
            var type = app.GetTypes().First(t => intent.Action == Intent.ActionMain
                ? t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true
                : t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action) && f.DataScheme == intent.Data?.Scheme));
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.OnCreate(null);
            activity.OnResume();
            return activity;
        }
        public void PressBack() => OnBackPressed();
        /// <summary>
        /// Only OnPause and OnResume run here; Android also calls OnStop, then OnRestart and
        /// OnStart, when the user leaves and comes back.
        /// </summary>
        public void LeaveAndReturn()
        {
            OnPause();
            OnResume();
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        public virtual void OnBackPressed() => IsFinishing = true;

        public void SetContentView(int layoutResID)
        {
            var resource = GetType().Assembly.GetTypes().First(t => t.Name == "Resource");
            var name = resource.GetNestedType("Layout").GetFields().First(f => (int)f.GetRawConstantValue() == layoutResID).Name;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            views.Clear();
            foreach (var element in XDocument.Load(Path.Combine(Root, "Resources", "layout", name + ".xml")).Descendants())
            {
                var id = (string)element.Attribute(android + "id");
                if (id != null)
                    views[(int)resource.GetNestedType("Id").GetField(id.Split('/')[1]).GetRawConstantValue()] =
                        (View)Activator.CreateInstance(typeof(View).Assembly.GetTypes().First(t => t.Name == element.Name.LocalName));
            }
        }
        public T FindViewById<T>(int id) where T : View => views.GetValueOrDefault(id) as T;
        /// <summary>
        /// The intent is only printed and kept in Started; Android would launch the matching
        /// activity, such as a browser.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Console.WriteLine("StartActivity: " + intent);
            Started.Add(intent);
        }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
    }

    public enum ProgressDialogStyle { Spinner }

    /// <summary>
    /// Only the message appears, as a console line; context, style, Progress and Max are ignored,
    /// unlike Android's on-screen dialog.
    /// </summary>
    public class ProgressDialog
    {
        string message;
        public ProgressDialog(Context context) { }
        public int Progress { get; set; }
        public int Max { get; set; }
        public void SetMessage(string message) => this.message = message;
        public void SetProgressStyle(ProgressDialogStyle style) { }
        public void Show() => Console.WriteLine(message);
        public void Hide() => Console.WriteLine("(dialog hidden)");
    }
}
