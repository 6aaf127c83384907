using System;
using System.IO;
using Android.Runtime;
using Standin;

namespace Brirarel.Tests
{
    /// <summary>The app made as the host makes it (once per run), with its data in a fresh temporary folder.</summary>
    public static class Phone
    {
        static readonly Lazy<BrirarelApp> App = new Lazy<BrirarelApp>(() =>
        {
            Platform.DataDir = Path.Combine(Path.GetTempPath(), "brirarel-tests-" + Guid.NewGuid().ToString("N"));
            ResourceTable.Register(typeof(Resource), Path.Combine(AppContext.BaseDirectory, "Resources"));
            ActivityStack.Install();
            var app = new BrirarelApp(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.OnCreate();
            return app;
        });

        public static BrirarelApp Start() => App.Value;
    }
}
