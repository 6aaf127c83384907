/*
 * Shows the shared push log as a list of section headers and notification rows, and lets the user
 * delete, clear or open a notification's camera. OnResume marks every logged message as viewed,
 * subscribes to the log's change event and builds the rows. OnPause unsubscribes. Each rebuild
 * turns log messages into row models and records which message each model came from in a
 * dictionary. Row button events find the row's model by adapter position, and use that dictionary
 * to reach the message to remove. They also use the model to start the fullscreen activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Core.PushNotification;
using Brirarel.Controllers;
using Brirarel.Interfaces;
using Brirarel.Models;
using Brirarel.Notifications;
using Brirarel.Storage.SqLite;
using Brirarel.UIControls.Adapters;
using static Localization.CustomLocalization;

namespace Brirarel.Fragments
{
    /// <summary>
    /// The push log: the received notifications in sections Today / Yesterday / Earlier; a row expands on tap, a swipe
    /// shows its delete button, the menu clears the log, the row's buttons open the camera's archive or live video.
    /// </summary>
    public class PushLogFragment : RetainableFragment
    {
        /// <summary>
        /// Maps each row model's Id to the log message it was built from. UpdateItems refills it on
        /// every rebuild, so a deletion always reaches the message behind the current rows.
        /// </summary>
        private readonly Dictionary<Guid, INotificationMessage> _messages = new Dictionary<Guid, INotificationMessage>();
        private PushNotificationsListAdapter _adapter;
        private RecyclerView _list;
        private TextView _emptyText;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without this flag OnCreateOptionsMenu is never called and the clear-log item does
            // not appear.
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_push_log, container, false);
            _emptyText = view.FindViewById<TextView>(Resource.Id.push_log_empty_text);
            _emptyText.Text = Strings.PushLogDescription;
            _list = view.FindViewById<RecyclerView>(Resource.Id.push_log_list);
            _list.SetLayoutManager(new LinearLayoutManager(Context));
            _adapter = new PushNotificationsListAdapter { Items = new List<ISectionedRecyclerViewItem>() };
            // The sender of each adapter event is the row's item view. ModelOf turns it back into
            // a model, or null, and the handlers ignore null.
            _adapter.DeleteButtonClicked += (s, e) => Delete(ModelOf(s));
            _adapter.NavigateToArchiveButtonTapped += (s, e) => OpenFullscreen(ModelOf(s), true);
            _adapter.NavigateToRealtimeCameraButtonTapped += (s, e) => OpenFullscreen(ModelOf(s), false);
            _list.SetAdapter(_adapter);
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            Activity.Title = Strings.PushLogtitle;
            // Iterates a snapshot copy, so status changes made to the log during the loop do not
            // disturb the enumeration.
            foreach (var message in PushLogModel.Instance.Messages.ToList())
                PushLogModel.Instance.SetViewedStatus(message);
            // Subscribed here and removed in OnPause, so the singleton log only calls back while
            // the fragment is resumed. Each resume adds exactly one handler.
            PushLogModel.Instance.OnMessagesChanged += OnMessagesChanged;
            UpdateItems();
        }

        public override void OnPause()
        {
            PushLogModel.Instance.OnMessagesChanged -= OnMessagesChanged;
            base.OnPause();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.push_log_menu, menu);
            menu.FindItem(Resource.Id.push_log_menu_clear).SetTitle(Strings.ClearLog);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId != Resource.Id.push_log_menu_clear)
                return base.OnOptionsItemSelected(item);
            PushLogModel.Instance.Clear();
            // Clears both the in-memory log and the stored notification rows, so the cleared
            // messages are not reloaded from the database later.
            SQLiteDatabaseManager.Instance.DeleteNotifications(Context);
            return true;
        }

        private void OnMessagesChanged(ChangeType changeType)
        {
            // The change can be raised off the UI thread, so the rebuild is posted to it. Activity
            // is null once the fragment is detached, and then the change is dropped.
            Activity?.RunOnUiThread(UpdateItems);
        }

        /// <summary>Rebuilds the rows from the log (newest first): a section header before each period's messages.</summary>
        private void UpdateItems()
        {
            _messages.Clear();
            var models = PushLogModel.Instance.Messages.ToList().Select(m =>
            {
                var model = new PushNotificationModel(m.Body, m.Timestamp, m.SenderName, m.SubjectName)
                {
                    InitiatorId = m.SubjectId,
                    ServerId = (m as AndroidNotificationMessage)?.ServerId ?? Guid.Empty
                };
                _messages[model.Id] = m;
                return model;
            }).ToList();

            var items = new List<ISectionedRecyclerViewItem>();
            // GroupBy keeps the log's order inside each group. The groups themselves are ordered
            // by the TimePeriod value, so the section order follows that enum's ordering.
            foreach (var period in models.GroupBy(m => m.TimePeriod).OrderBy(g => g.Key))
            {
                // For example, three messages from today and one from earlier give four rows plus
                // two headers: the Today header, three rows, the Earlier header, one row.
                items.Add(new PushNotificationLogSectionHeaderModel(period.Key));
                items.AddRange(period);
            }

            _adapter.Items = items;
            _adapter.NotifyDataSetChanged();
            // The empty-state text shows only when there are no rows at all. Any message adds at
            // least a header and a row.
            _emptyText.Visibility = items.Any() ? ViewStates.Gone : ViewStates.Visible;
        }

        private PushNotificationModel ModelOf(object itemView)
        {
            // The position is NoPosition when the view is no longer bound, for example during
            // removal. A header row fails the cast and also gives null.
            var position = _list.GetChildAdapterPosition((View)itemView);
            return position == RecyclerView.NoPosition ? null : _adapter.Items[position] as PushNotificationModel;
        }

        private void Delete(PushNotificationModel model)
        {
            if (model == null || !_messages.TryGetValue(model.Id, out var message))
                return;
            // Removes by index in the live log. If the message has already left the log, IndexOf
            // gives -1 and nothing happens.
            var index = PushLogModel.Instance.Messages.IndexOf(message);
            if (index >= 0)
                PushLogModel.Instance.RemoveMessage(index);
        }

        private void OpenFullscreen(PushNotificationModel model, bool archive)
        {
            if (model == null)
                return;
            var intent = new Intent(Context, typeof(FullscreenActivity));
            intent.PutExtra(FullscreenActivity.ServerIdBundleKey, model.ServerId.ToString());
            intent.PutExtra(FullscreenActivity.CameraIdBundleKey, model.InitiatorId.ToString());
            // Only the archive request carries a timestamp, stored as DateTime.ToBinary. A
            // live-video request has just the server and camera ids.
            if (archive)
                intent.PutExtra(FullscreenActivity.ArchiveTimestampBundleKey, model.Timestamp.ToBinary());
            StartActivity(intent);
        }
    }
}
