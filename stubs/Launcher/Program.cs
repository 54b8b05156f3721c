// Stand-in for Android's activity manager: starts the app from the home screen, or through the link that
// it is given, then reads standard input: "back" presses the back key, "resume" leaves and returns.
using System;
using System.Reflection;
using Android.App;
using Android.Content;

var activity = Activity.Start(Assembly.Load("Teltanor"),
    args.Length > 0 ? new Intent(Intent.ActionView, Android.Net.Uri.Parse(args[0])) : new Intent(Intent.ActionMain));
for (string line; !activity.IsFinishing && (line = Console.ReadLine()) != null;)
{
    if (line == "back")
        activity.PressBack();
    else if (line == "resume")
        activity.LeaveAndReturn();
}
