/*
 * A lazily created singleton that gets a GCM device token and passes incoming push payloads to
 * subscribers of PushNotificationReceived. Construction wires the token processor into a
 * PushSubscriptionExecutor, subscribes the push log model to the event and registers a broadcast
 * receiver on the application context. Payloads arrive either directly through
 * ProcessPushNotificationData or from that receiver, whose IRawPushData is narrowed to
 * AndroidRawPushData before its parsed message is raised. RequestForDeviceToken checks for Google
 * Play services, asks InstanceID for a token using the sender id resource, and stores the result
 * through the token processor, all under a static lock.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Iid;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Core.DeviceInfo;
using Core.Network;
using Core.PushNotification;
using Java.IO;
using Brirarel.Models;
using Brirarel.Storage;
using Brirarel.Util;
using Manager;

namespace Brirarel.Notifications
{
    public class AndroidPushNotificationService : IPushNotificationService<AndroidRawPushData>
    {
        private readonly Context _context;
        private readonly IPushTokenProcessor _tokenProcessor;
        private static AndroidPushNotificationService _instance;


        public PushSubscriptionExecutor SubscriptionExecutor { get; set; }

        /// <summary>
        /// Raised with each parsed message as it is, including NullNotificationMessage instances,
        /// because no filtering happens here.
        /// </summary>
        public event Action<INotificationMessage> PushNotificationReceived;

        private PushNotificationsBroadcastReceiver _broadcastReceiver;
        private IntentFilter _filter;
        /// <summary>
        /// InstanceLockObj guards lazy creation; RequestLockObj makes concurrent token requests run
        /// one after another.
        /// </summary>
        private static readonly object InstanceLockObj = new object();
        private static readonly object RequestLockObj = new object();

        public static AndroidPushNotificationService Instance
        {
            get
            {
                lock (InstanceLockObj)
                {
                    // Creation happens inside the lock, so concurrent first callers share one
                    // instance and one registered receiver.
                    return _instance ?? (_instance = new AndroidPushNotificationService());
                }
            }
        }

        private AndroidPushNotificationService()
        {
            // The application context is not tied to any activity's lifetime, which suits a
            // process-wide singleton.
            _context = Application.Context;
            var info = new AndroidDeviceInfo();
            _tokenProcessor = new AndroidPushTokenProcessor();
            SubscriptionExecutor = new PushSubscriptionExecutor(info, _tokenProcessor, new AndroidHttpClient());
            // Every received message is also appended to the push log model, in addition to any
            // other subscribers.
            PushNotificationReceived += PushLogModel.Instance.AddMessage;

            RegisterBroadcastReceiver();
        }

        public void RequestForDeviceToken()
        {
            lock (RequestLockObj)
            {
                try
                {
                    // Without Play services no token is requested; IsGooglePlayServicesAvailable
                    // has already logged the reason.
                    if (!IsGooglePlayServicesAvailable())
                    {
                        return;
                    }

                    var instanceID = InstanceID.GetInstance(_context);
                    var senderId = _context.GetString(Resource.String.gcm_defaultSenderId);
                    // GetToken performs a network request and can throw IOException, which the
                    // first catch handles separately from other failures.
                    var token = instanceID.GetToken(senderId, "GCM", null);
                    ProcessDeviceToken(token);
                }
                catch (IOException ex)
                {
                    ApplicationManager.Log.LogError(ex, "d428ha9b-13k0-mnw2-kjt3-nm42f299ahr37", "Ошибка запроса идентификатора");
                }
                catch (Exception ex)
                {
                    ApplicationManager.Log.LogError(ex, "d428ha9b-13k0-mnw2-kjt3-nm42f299ahr37", "Ошибка при запросе идентификатора");
                }
            }
        }

        /// <summary>
        /// A null or empty token is logged but still passed on, so it overwrites any previously
        /// stored token.
        /// </summary>
        private void ProcessDeviceToken(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                ApplicationManager.Log.LogError(new Exception("Empty token"), "d428ha9b-13k0-mnw2-kjt3-nm42f299ahr37", "Пустой идентификатор устройства");
            }
            _tokenProcessor.SetPushToken(token);
        }

        public void ProcessPushNotificationData(AndroidRawPushData messageData)
        {
            var messageItem = messageData.GetMessage();
            PushNotificationReceived?.Invoke(messageItem);
        }

        /// <summary>
        /// Returns true only for ConnectionResult.Success. Otherwise it logs and returns false;
        /// when the error is one the user can resolve, the log includes the readable error string.
        /// The user is not prompted.
        /// </summary>
        private bool IsGooglePlayServicesAvailable()
        {
            var apiAvailability = GoogleApiAvailability.Instance;
            var resultCode = apiAvailability.IsGooglePlayServicesAvailable(_context);
            if (resultCode == ConnectionResult.Success)
            {
                return true;
            }

            if (apiAvailability.IsUserResolvableError(resultCode))
            {
                ApplicationManager.Log.LogError(new Exception("Google Play services are unavailable"), 
                    "8D681D88-934A-444C-BDD6-6A47549620C9", 
                    $"Код ошибки: {apiAvailability.GetErrorString(resultCode)}");
            }
            else
            {
                ApplicationManager.Log.LogError(new Exception("Google Play services are unavailable"), 
                    "8D681D88-934A-444C-BDD6-6A47549620C9", "Google Gloud Messaging недоступен");
            }
            return false;
        }

        private void RegisterBroadcastReceiver()
        {
            _broadcastReceiver = new PushNotificationsBroadcastReceiver(_context);
            // Only intents with the IntentExtrasKeys.Broadcast action reach the receiver;
            // PushNotificationsReceiverService sends that action after a valid push.
            _filter = new IntentFilter(IntentExtrasKeys.Broadcast);
            _broadcastReceiver.OnBroadcastNotificationReceived += OnBroadcastNotificationReceived;

            _context.RegisterReceiver(_broadcastReceiver, _filter);
        }

        private void OnBroadcastNotificationReceived(IRawPushData data)
        {
            // Any other IRawPushData implementation is ignored.
            if (data is AndroidRawPushData androidRawData)
            {
                ProcessPushNotificationData(androidRawData);
            }
        }

        /// <summary>
        /// The interface member is an explicit no-op, so calls through IPushNotificationService do
        /// nothing; RequestForDeviceToken uses the private ProcessDeviceToken above.
        /// </summary>
        void IPushNotificationService<AndroidRawPushData>.ProcessDeviceToken(string token)
        {
        }
    }
}
