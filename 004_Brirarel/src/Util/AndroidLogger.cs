/*
 * Builds a "mailto" send intent with a subject and body, and can attach the current log file. The
 * attachment comes from the logger on Manager.ApplicationManager.Log, used as an AndroidLogger.
 * AndroidLogger supplies the Android pieces of the shared logger: the log root on external
 * storage, device info, and a file URI for the current log.
 */
using Android.Net;
using Android.OS;
using Common.Util;
using Core.DeviceInfo;
using Java.IO;
using Logger = Common.Util.Logger;
using Uri = Android.Net.Uri;

namespace Brirarel.Util
{
    public sealed class EmailIntent : Android.Content.Intent
    {
        public EmailIntent(string receipent, string subject, string message, bool shouldAttachLogs = false)
            : base(ActionSendto)
        {
            Uri uri = Uri.Parse("mailto:" + receipent);
            this.SetData(uri);
            this.PutExtra(Android.Content.Intent.ExtraSubject, subject);
            this.PutExtra(Android.Content.Intent.ExtraText, message);

            Uri attachFileUri;
            // The attachment is added only when it was asked for and TryFileUri produced a URI;
            // otherwise the mail goes out with text only.
            if (shouldAttachLogs && (Manager.ApplicationManager.Log as AndroidLogger).TryFileUri(out attachFileUri))
                this.PutExtra(Android.Content.Intent.ExtraStream, attachFileUri);
        }
    }

    public class AndroidLogger : Logger
    {
        /// <summary>
        /// Any exception while finding or opening the current log file is swallowed, so the method
        /// returns false with fileUri left null.
        /// </summary>
        public bool TryFileUri(out Uri fileUri)
        {
            fileUri = null;
            try
            {
                var currentLogFile = new File(Manager.ApplicationManager.Log.CombineFullNameLogFile());
                // The second argument, false, makes the file readable by all users rather than
                // only its owner, so an app outside this process can open it.
                currentLogFile.SetReadable(true, false);
                fileUri = Uri.FromFile(currentLogFile);
            }
            catch
            {
            }

            return fileUri != null;
        }

        protected override string GetRootLogPath()
        {
            return Environment.ExternalStorageDirectory.AbsolutePath;
        }

        protected override IDeviceInfo GetDeviceInfo()
        {
            return new AndroidDeviceInfo();
        }
    }
}
