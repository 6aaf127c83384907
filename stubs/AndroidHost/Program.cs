// Stand-in for the phone: makes the Application (BrirarelApp), starts the activity marked MainLauncher and then reads
// typed commands, one a line, from standard input, while the UI queue runs.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Runtime;
using Standin;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 2 && args[0] == "--data") Platform.DataDir = args[1];
            Start();
            var lines = new BlockingCollection<string>();
            new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
            while (!lines.IsCompleted)
            {
                Looper.RunFor(20);
                if (!lines.TryTake(out var line)) continue;
                try
                {
                    if (!Run(line.Trim())) break;
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + (e is TargetInvocationException ? e.InnerException : e).Message);
                }
            }
            System.Environment.Exit(0); // quit (or the input's end) ends the process as the phone ends an app's, whatever threads remain
            return 0;
        }

        /// <summary>Makes the app and starts its launcher activity, as Android does when the icon is tapped.</summary>
        public static Activity Start()
        {
            Platform.LoadManifest(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"));
            ResourceTable.Register(typeof(Brirarel.Resource), Path.Combine(AppContext.BaseDirectory, "Resources"));
            ActivityStack.Install();
            var app = new Brirarel.BrirarelApp(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.OnCreate();
            var launcher = typeof(Brirarel.BrirarelApp).Assembly.GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = ActivityStack.Start(launcher);
            Looper.RunFor(200);
            return activity;
        }

        static bool Run(string line)
        {
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return true;
            string Rest(int i) => string.Join(" ", w.Skip(i));
            switch (w[0])
            {
                case "screen": Console.Write(Driver.Screen()); break;
                case "tap": Tap(w[1]); break;
                case "longtap": Driver.LongTap(w[1]); break;
                case "type": Driver.Type(w[1], Rest(2)); break;
                case "item": Driver.Item(w[1], int.Parse(w[2])); break;
                case "drag": Driver.Drag(w[1], float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]), float.Parse(w[5])); break;
                case "pinch": Driver.Pinch(w[1], float.Parse(w[2])); break;
                case "menu": Driver.Menu(Rest(1)); break;
                case "back": Driver.Back(); break;
                case "push": Push(w.Skip(1).ToArray()); break;
                case "notifications":
                    foreach (var (id, n) in Notifications.Showing) Console.WriteLine("#" + id + " " + Notifications.Describe(n));
                    break;
                case "wait": Looper.RunFor(long.Parse(w[1])); break;
                case "quit": return false;
                default: Console.WriteLine("! commands: screen, tap ID, longtap ID, type ID TEXT, item ID N, drag ID X1 Y1 X2 Y2, pinch ID FACTOR, menu ID, back, push KEY=VALUE ..., notifications, wait MS, quit"); break;
            }
            return true;
        }

        /// <summary>A view by id name; else a button of the top dialog (positive, negative, neutral or its text); else
        /// a notification (#N).</summary>
        static void Tap(string target)
        {
            if (target.StartsWith("#")) { Notifications.Tap(int.Parse(target.Substring(1))); Looper.RunPending(); return; }
            View(target);
        }

        static void View(string target)
        {
            try { Driver.Tap(target); }
            catch (ArgumentException) when (UiLog.TopDialog != null || Android.Support.Design.Widget.Snackbar.Current != null) { Driver.DialogButton(target); }
        }

        /// <summary>A push message as GCM delivers it to the app's listener service.</summary>
        public static void Push(params string[] pairs)
        {
            var data = new Bundle();
            foreach (var p in pairs)
            {
                int i = p.IndexOf('=');
                data.PutString(p.Substring(0, i), p.Substring(i + 1));
            }
            var type = typeof(Brirarel.BrirarelApp).Assembly.GetTypes().First(t => typeof(Android.Gms.Gcm.GcmListenerService).IsAssignableFrom(t) && !t.IsAbstract);
            var service = (Android.Gms.Gcm.GcmListenerService)Activator.CreateInstance(type);
            service.OnCreate();
            service.OnMessageReceived("gcm", data);
            Looper.RunPending();
        }
    }
}
