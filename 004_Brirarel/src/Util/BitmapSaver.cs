/*
 * Saves a bitmap as a JPEG in a per-application folder under the public Pictures directory, then
 * posts a notification and a toast that open the saved image. SaveBitmapToStorageAsync drives the
 * steps in order: it finds the folder, builds a timestamped file, awaits the background write,
 * turns the file into a shareable URI, and then notifies. Any exception, including one rethrown
 * from the write, is logged and ends in an "unable to save" toast instead of the notification.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using static Localization.CustomLocalization;
using Brirarel.Util.UIHelpers;
using Manager;

namespace Brirarel.Util
{
    public class BitmapSaver
    {
        public async Task SaveBitmapToStorageAsync(Context context, Bitmap bitmap, string fileNamePrefix)
        {
            try
            {
                // A null bitmap gets the same toast as a failure, and storage is never touched.
                if (bitmap == null)
                {
                    ToastFactory.CreateToast(context, Strings.UnableToSaveScreenshot).Show();
                    return;
                }

                var folder = GetFolder(Strings.ApplicationName);
                // The name has a precision of one second, so two saves with the same prefix in the
                // same second target the same file, and the second overwrites it.
                var file = CreateFileInDirectory(folder, fileNamePrefix);
                // Errors inside the write are logged there and rethrown, so no notification is
                // posted for a file that was not written.
                await WriteBitmapToFileAsync(context, file, bitmap);

                var provider = context.PackageName + ".fileprovider";
                var uri = Build.VERSION.SdkInt >= BuildVersionCodes.N
                                ? FileProvider.GetUriForFile(context, provider, file)
                                : Android.Net.Uri.FromFile(file);

                CreateSaveToGalleryNotification(context, uri);
            }
            catch (Exception e)
            {
                ApplicationManager.Log.LogError(e, "86f5b83f-7e28-4b72-8316-fec7bb0b2163", "Unable to save screenshot");
                ToastFactory.CreateToast(context, Strings.UnableToSaveScreenshot).Show();
            }
        }

        private Java.IO.File CreateFileInDirectory(Java.IO.File directory, string fileNamePrefix)
        {
            // The format text after the colon begins with a space, so the name is the prefix, a
            // space, day-month-year, a space, hour-minute-second with hyphens, then ".jpg".
            var fileName = $"{fileNamePrefix}{DateTime.Now: dd-MM-yyyy HH-mm-ss}.jpg";
            return new Java.IO.File(directory, fileName);
        }

        private Java.IO.File GetFolder(string name)
        {
            var folder = new Java.IO.File(global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryPictures), name);
            if (!folder.Exists())
            {
                folder.Mkdirs();
            }

            return folder;
        }

        private Task WriteBitmapToFileAsync(Context context, Java.IO.File file, Bitmap image)
        {
            // The JPEG encode and the write run on a thread-pool thread, so the caller's thread is
            // not held while they work.
            return Task.Run(() =>
            {
                try
                {
                    using (var stream = new FileStream(file.AbsolutePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        // The bitmap is disposed when this block ends, so the caller must not use
                        // it after the save.
                        using (image)
                        {
                            image.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);

                            // The media scan broadcast asks the system to index the new file so
                            // that gallery apps can list it.
                            var mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                            var pathUri = Android.Net.Uri.FromFile(file);
                            mediaScanIntent.SetData(pathUri);
                            context.SendBroadcast(mediaScanIntent);
                        }
                    }
                }
                catch (Exception e)
                {
                    ApplicationManager.Log.LogError(e, "19D41D9D-1499-4A60-A614-99A4DB54BCA3", "Unable to save screenshot to storage");
                    throw;
                }
            });
        }

        private void CreateSaveToGalleryNotification(Context context, Android.Net.Uri pathToFile)
        {
            var intent = new Intent();
            intent.SetAction(Intent.ActionView);
            intent.SetDataAndType(pathToFile, "image/jpeg");
            // The read grant lets the viewing app open a FileProvider content URI.
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);

            const PendingIntentFlags flags = PendingIntentFlags.OneShot;
            var notificationIntent = PendingIntent.GetActivity(context, 1, intent, flags);

            var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
            var notification = DesignCreator.CreateLocalNotificationBanner(context, notificationIntent, Strings.SaveToGallery, Strings.ClickToOpenScreenshot);
            // Notification id 1 is fixed, so each save replaces the previous save notification. If
            // the service lookup returns null, no notification is posted, but the toast still
            // shows.
            notificationManager?.Notify(1, notification);

            ToastFactory.CreateToast(context, Strings.SaveToGallery, Resource.Drawable.ic_done).Show();
        }
    }
}
