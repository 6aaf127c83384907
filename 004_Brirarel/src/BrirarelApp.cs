using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Brirarel.Notifications;
using Brirarel.Util;
using Brirarel.Util.RatingReview;
using Core.Helpers;
using Core.DeviceInfo;
using Localization;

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
            // Set up once for the whole process: the strings of the chosen language, the id sent as computerid, and
            // the push token (GetToken blocks, so off the UI thread).
            CustomLocalization.UpdateStringsFromSettings(this);
            UserSessionHelper.DeviceId = Guid.Parse(new AndroidDeviceInfo().Id.PadLeft(32, '0'));
            Task.Run(() => AndroidPushNotificationService.Instance.RequestForDeviceToken());
            // The analytics consent and the app start counted for the rating prompt.
            SharedLogic.YandexMetricaReporter.IsEnabled = PreferencesHelper.IsMetricaEnabled(this);
            var feedbackProperties = new FeedbackDialogPropertiesProvider(this);
            feedbackProperties.SetCountOfAppStart(feedbackProperties.GetCountOfAppStart() + 1);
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
