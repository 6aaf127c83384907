using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Runtime;
using Brirarel.Controllers;
using Brirarel.Util;
using Manager;
using Standin;
using Xunit;

// The stand-in's phone (UI queue, activity stack, app object) is one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brirarel.Tests
{
    /// <summary>The app made as the host makes it (once per run), with its data in a fresh temporary folder.</summary>
    public static class Phone
    {
        static readonly Lazy<BrirarelApp> App = new Lazy<BrirarelApp>(() =>
        {
            Platform.DataDir = Path.Combine(Path.GetTempPath(), "brirarel-tests-" + Guid.NewGuid().ToString("N"));
            Platform.LoadManifest(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));
            ResourceTable.Register(typeof(Resource), Path.Combine(AppContext.BaseDirectory, "Resources"));
            ActivityStack.Install();
            var app = new BrirarelApp(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.OnCreate();
            return app;
        });

        public static BrirarelApp Start() => App.Value;

        /// <summary>Starts an activity of the app as the launcher or another app would, and runs the UI queue a while.</summary>
        public static T Open<T>(Intent intent = null, int ms = 300) where T : Activity
        {
            Start();
            var activity = (T)ActivityStack.Start(typeof(T), intent);
            Looper.RunFor(ms);
            return activity;
        }

        /// <summary>Opens the main screen on a stored server, as the servers list does.</summary>
        public static MainActivity OpenMain(Server server, int ms = 2000) =>
            Open<MainActivity>(new Intent(Application.Context, typeof(MainActivity)).PutExtra(IntentExtrasKeys.SelectServer, server.FindServ.ToString()), ms);

        /// <summary>Closes every activity, as if the app's task were removed.</summary>
        public static void CloseAll()
        {
            foreach (var a in ActivityStack.Activities) a.Finish();
            Looper.RunFor(50);
        }
    }
}
