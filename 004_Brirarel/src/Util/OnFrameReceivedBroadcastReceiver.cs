/*
 * A broadcast receiver that turns a frame-received intent into a C# event carrying the frame's
 * timestamp.
 */
using System;
using Android.Content;

namespace Brirarel.Util
{
	public class OnFrameReceivedBroadcastReceiver : BroadcastReceiver
	{
		public static readonly string FrameReceivedAction = "com.brirarel.mobile.Action_FrameReceived";
		public static readonly string FrameTimestampExtra = "com.brirarel.mobile.Timestamp";

		public event EventHandler<DateTime> FrameReceived;

		public override void OnReceive(Context context, Intent intent)
		{
			// The timestamp travels as a DateTime.ToBinary long. A missing extra defaults to the
			// current local time.
			var timestamp = DateTime.FromBinary(intent.GetLongExtra(FrameTimestampExtra, DateTime.Now.ToBinary()));
			RaiseFrameReceived(timestamp);
		}

		private void RaiseFrameReceived(DateTime dateTime)
		{ 
			FrameReceived?.Invoke(this, dateTime);
		}
	}
}
