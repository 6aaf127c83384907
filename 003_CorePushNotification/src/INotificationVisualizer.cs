/*
 * Contract for showing a notification message in a given application state and for reporting when
 * it is closed or tapped, along with the tap action.
 */
using System;
using Core.Helpers;

namespace Core.PushNotification
{
    public enum OnTapActionType
	{
		GoToArchive,
		GoToFullScreen
	}

	public interface INotificationVisualizer
	{
		event Action<INotificationMessage> NotificationClosed;
		event Action<INotificationMessage, OnTapActionType> NotificationTapped;
		void ProcessMessage (INotificationMessage message, ApplicationState mode = ApplicationState.Default);
	}
}
