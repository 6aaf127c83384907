using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Brirarel
{
    [Application(
        #if (DEBUG)
        Debuggable = true,
        #else
        Debuggable = false,
        #endif
    AllowBackup = true,
    LargeHeap = true, 
    FullBackupContent = true
    )]
    public class BrirarelApp : Application
    {
        private static readonly object LockObj = new object();
        
        private static BrirarelApp _instance;

        public static BrirarelApp GetInstance()
        {
            lock (LockObj)
            {
                return _instance;
            }
        }

        public BrirarelApp(IntPtr ip, JniHandleOwnership jho) : base(ip, jho)
        {
        }

        public override void OnCreate()
        {
            Log.Error("BrirarelApp", "OnCreate");
            _instance = this;
            base.OnCreate();
        }

        public override void OnTrimMemory(TrimMemory level)
        {
            base.OnTrimMemory(level);
        }

        public override void OnTerminate()
        {
            Log.Error("BrirarelApp", "OnTerminate");
            base.OnTerminate();
        }
    }
}
