/*
 * Stores the state of the feedback prompt in the app's default shared preferences under five fixed
 * keys: launch count, opt-out flag, whether the last dialog was hidden, last version with
 * feedback, and time of last feedback. Each setter opens its own editor and commits it. Each
 * getter returns its default (0, false or an empty string) when the key is absent or reading
 * throws, as happens when a key holds a value of another type.
 */
using System;
using Android.Content;
using Android.Support.V7.Preferences;
using Core.Helpers.RatingReview;

namespace Brirarel.Util.RatingReview
{
	internal class FeedbackDialogPropertiesProvider : IFeedbackDialogPropertiesProvider
	{
		private readonly Context _currentContext;

		private const string CountOfAppStart = "count_of_app_start";
		private const string DontRequestFeedback = "dont_request_feedback";
		private const string IsLastFeedbackDialogHidden = "is_last_feedback_dialog_hidden";
		private const string LastVersionWithFeedback = "last_version_with_feedback";
		private const string TimeStampOfLastFeedback = "time_stamp_of_last_feedback";

		public FeedbackDialogPropertiesProvider(Context context)
		{
			_currentContext = context;
		}

		public int GetCountOfAppStart()
		{
			return GetIntValue(CountOfAppStart, 0);
		}

		public bool GetDontRequestFeedback()
		{
			return GetBoolValue(DontRequestFeedback, false);
		}

		public bool GetIsLastFeedbackDialogHidden()
		{
			return GetBoolValue(IsLastFeedbackDialogHidden, false);
		}

		public string GetLastVersionWithFeedback()
		{
			return GetStringValue(LastVersionWithFeedback, string.Empty);
		}

		public string GetTimeStampOfLastFeedback()
		{
			return GetStringValue(TimeStampOfLastFeedback, string.Empty);
		}

		public void SetCountOfAppStart(int countOfAppStart)
		{
			var editor = PreferenceManager.GetDefaultSharedPreferences(_currentContext).Edit();
			editor.PutInt(CountOfAppStart, countOfAppStart);
			// Commit writes synchronously and blocks the caller until the write completes.
			editor.Commit();
		}

		public void SetDontRequestFeedback(bool dontRequestFeedback)
		{
			var editor = PreferenceManager.GetDefaultSharedPreferences(_currentContext).Edit();
			editor.PutBoolean(DontRequestFeedback, dontRequestFeedback);
			editor.Commit();
		}

		public void SetIsLastFeedbackDialogHidden(bool isLastFeedbackDialogHidden)
		{
			var editor = PreferenceManager.GetDefaultSharedPreferences(_currentContext).Edit();
			editor.PutBoolean(IsLastFeedbackDialogHidden, isLastFeedbackDialogHidden);
			editor.Commit();
		}

		public void SetLastVersionWithFeedback(string lastVersionWithFeedback)
		{
			var editor = PreferenceManager.GetDefaultSharedPreferences(_currentContext).Edit();
			editor.PutString(LastVersionWithFeedback, lastVersionWithFeedback);
			editor.Commit();
		}

		/// <summary>
		/// Saved as the DateTime tick count in decimal text and read back as that string; the
		/// DateTime Kind is not kept, so a reader must parse the ticks with the same time basis
		/// used to write them.
		/// </summary>
		public void SetTimeStampOfLastFeedback(DateTime timeStampOfLastFeedback)
		{
			var editor = PreferenceManager.GetDefaultSharedPreferences(_currentContext).Edit();
			var ticks = timeStampOfLastFeedback.Ticks.ToString();
			editor.PutString(TimeStampOfLastFeedback, ticks);
			editor.Commit();
		}

		/// <summary>
		/// All three readers look up the default preferences on each call and fall back to the
		/// given default on any exception.
		/// </summary>
		private bool GetBoolValue(string prefName, bool defaultValue)
		{
			try
			{
				return PreferenceManager
					.GetDefaultSharedPreferences(_currentContext).GetBoolean(prefName, defaultValue);
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		private int GetIntValue(string prefName, int defaultValue)
		{
			try
			{
				return PreferenceManager
					.GetDefaultSharedPreferences(_currentContext).GetInt(prefName, defaultValue);
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		private string GetStringValue(string prefName, string defaultValue)
		{
			try
			{
				return PreferenceManager
					.GetDefaultSharedPreferences(_currentContext).GetString(prefName, defaultValue);
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}
	}
}
