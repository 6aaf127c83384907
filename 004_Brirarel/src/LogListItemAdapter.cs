/*
 * Feeds a list-style view with notification messages from a list the caller hands in and this
 * adapter edits in place. GetView reuses or inflates a push_log_item row and fills its four text
 * fields, colouring the body by whether the message was viewed. The add and remove methods change
 * that shared list and then ask the view to rebind, so the screen stays in step only when changes
 * go through them.
 */
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Core.PushNotification;

namespace Brirarel
{
    public class LogListItemAdapter : BaseAdapter<INotificationMessage>
    {
        /// <summary>
        /// This is the caller's list itself, not a copy, so every add or remove here also changes
        /// that list.
        /// </summary>
        private List<INotificationMessage> _messages;
        private Android.App.Activity _context;
        private float _viewX;

        public LogListItemAdapter(Android.App.Activity context, List<INotificationMessage> messages)
        {
            _messages = messages;
            _context = context;
        }

        public override long GetItemId(int position)
        {
            // The id is just the position, so ids shift after a removal: once row 0 is removed,
            // the former row 1 gets id 0.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView; // re-use an existing view, if one is available
            if (view == null) // otherwise create a new one
                view = _context.LayoutInflater.Inflate(Resource.Layout.push_log_item, null);

            var item = _messages[position];
            var textBody = view.FindViewById<TextView>(Resource.Id.messageBodyField);
            var senderName = view.FindViewById<TextView>(Resource.Id.messageSenderField);
            var time = view.FindViewById<TextView>(Resource.Id.timeField);
            var subjectName = view.FindViewById<TextView>(Resource.Id.subjectNameField);

            // Unviewed messages get an orange body and viewed ones a white body, set on every call
            // so a reused row never keeps the old colour.
            if (item.IsViewed)
            {
                textBody.SetTextColor(Android.Graphics.Color.White);
            }
            else
            {
                textBody.SetTextColor(Android.Graphics.Color.Orange);
            }

            textBody.Text = item.Body;
            senderName.Text = item.SenderName;
            // ToString with no format uses the current culture's default date and time pattern.
            time.Text = item.Timestamp.ToString();
            subjectName.Text = item.SubjectName;

            return view;
        }

        public override int Count => _messages.Count;

        public override INotificationMessage this[int index] => _messages[index];

        public void RemoveView(int position)
        {
            _messages.RemoveAt(position);
            NotifyDataSetChanged();
        }

        public void AddMessage(INotificationMessage message)
        {
            _messages.Add(message);
            NotifyDataSetChanged();
        }

        public void Addmessages(INotificationMessage[] messages)
        {
            // A null array is ignored, and each message triggers its own NotifyDataSetChanged, so
            // adding three messages rebinds the list three times.
            if (messages != null)
            {
                foreach (var message in messages)
                {
                    AddMessage(message);
                }
            }
        }
    }
}
