/*
 * Binds the push log in PushLogModel.Instance to a RecyclerView and holds no list of its own, so
 * every read, add, move and removal goes to the model's Messages list. OnCreateViewHolder inflates
 * push_log_item rows as PushLogItemViewHolder, and OnBindViewHolder fills them with body, sender,
 * time, date and subject, marking unviewed messages with a logo icon and a red-orange body. The
 * adapter is the click and long-click listener of every row and passes the tapped View on to
 * OnItemClick or OnItemLongClick. OnItemMove and OnItemDismiss change the list and then tell the
 * RecyclerView what changed.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Core.PushNotification;
using Brirarel.Models;
using Brirarel.UIControls.Helpers;
using Brirarel.ViewHolders;

namespace Brirarel
{
public class RecyclerViewPushLogAdapter : RecyclerView.Adapter, PusLogItemTouchHelper, View.IOnLongClickListener, View.IOnClickListener
    {
        private readonly PushLogModel _pushLogModel = PushLogModel.Instance;
        
        private RecyclerView.ViewHolder _holder;
        
        public event System.Action<View> OnItemLongClick;
        public event System.Action<View> OnItemClick;

        public void OnClick(View v)
        {
            if (OnItemClick != null)
            {
                OnItemClick.Invoke(v);
            }
        }

        /// <summary>
        /// Returning true even with no subscriber marks the long press as consumed, so Android does
        /// not also deliver a click for it.
        /// </summary>
        public bool OnLongClick(View v)
        {
            if (OnItemLongClick != null)
            {
                OnItemLongClick.Invoke(v);
            }

            return true;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            _holder = holder;
            // The as-cast depends on every holder coming from OnCreateViewHolder; a holder of any
            // other type would leave this null.
            var pushLogHolder = holder as PushLogItemViewHolder;

            // Every row shares this adapter as its listener, and the handlers receive only the
            // View, so subscribers have to work out the position from the view.
            holder.ItemView.SetOnClickListener(this);
            holder.ItemView.SetOnLongClickListener(this);
            
            var item = _pushLogModel.Messages[position];

            pushLogHolder.messageBodyView.Text = item.Body;
            pushLogHolder.messageSenderView.Text = item.SenderName;
            // The time is shown as 24-hour hours and minutes and the date as day, month and
            // four-digit year separated by dots.
            pushLogHolder.messageTimeView.Text = item.Timestamp.ToString("HH:mm");
            pushLogHolder.messageDateView.Text = item.Timestamp.ToString("dd.MM.yyyy");
            pushLogHolder.messageChannelView.Text = _pushLogModel.Messages[position].SubjectName;

            if (item.IsViewed)
            {
                pushLogHolder.viewedIndicator.SetImageResource(Resource.Drawable.logo_grey_eye_opened_small);
                pushLogHolder.messageBodyView.SetTextColor(Color.LightGray);
            }
            else
            {
                pushLogHolder.viewedIndicator.SetImageResource(Resource.Drawable.logo_small);
                pushLogHolder.messageBodyView.SetTextColor(new Color(232, 77, 48));
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // attachToRoot is false because RecyclerView attaches the row itself, while parent
            // still supplies the layout parameters.
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.push_log_item, parent, false);
            
            return new PushLogItemViewHolder(itemView);
        }

        public override int ItemCount => _pushLogModel.Messages.Count;

        public INotificationMessage this[int index] => _pushLogModel.Messages[index];

        public void RemoveView(int position)
        {
            _pushLogModel.Messages.RemoveAt(position);
            NotifyDataSetChanged();
        }

        public void AddMessage(INotificationMessage message)
        {
            _pushLogModel.Messages.Add(message);
            // The new item is always last, so when the list grows from 3 to 4 entries position 3
            // is reported and only that row is inserted.
            NotifyItemInserted(_pushLogModel.Messages.Count - 1);
        }

        public void AddMessages(INotificationMessage[] messages)
        {
            if (messages != null)
            {
                foreach (var message in messages)
                {
                    AddMessage(message);
                }
            }
        }

        public bool OnItemMove(int fromPosition, int toPosition)
        {
            // Only the two entries trade places: moving 0 to 2 in A, B, C gives C, B, A, while a
            // one-step move is an ordinary swap of neighbours.
            Swap(_pushLogModel.Messages, fromPosition, toPosition);
            NotifyItemMoved(fromPosition, toPosition);
            return true;
        }

        public void OnItemDismiss(int position)
        {
            _pushLogModel.RemoveMessage(position);
            // The whole list is rebound after the removal instead of a single position being
            // reported.
            NotifyDataSetChanged();
        }
        
        static void Swap(List<INotificationMessage> list, int index1, int index2)
        {
            INotificationMessage temp = list[index1];
            list[index1] = list[index2]; 
            list[index2] = temp; 
        }
    }
}
