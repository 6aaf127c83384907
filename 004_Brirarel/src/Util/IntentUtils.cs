/*
 * Extension methods that read a Guid stored as a string in an intent extra or a bundle.
 */
using System;
using Android.Content;
using Android.OS;

namespace Brirarel.Util
{
	public static class IntentUtils
	{
		public static Guid GetGuid(this Intent intent, string guidExtraKey)
		{
			var guid = intent.GetStringExtra(guidExtraKey);

			if (string.IsNullOrEmpty(guid))
			{
				// A missing or empty value throws ArgumentException. A value that is present but
				// malformed throws FormatException from Guid.Parse.
				throw new ArgumentException($"Не найдено значение по ключу {guidExtraKey}");
			}

			return Guid.Parse(guid);
		}

		public static Guid GetGuid(this Bundle bundle, string guidExtraKey)
		{
			var guid = bundle.GetString(guidExtraKey);
			
			if (string.IsNullOrEmpty(guid))
			{
				throw new ArgumentException($"Не найдено значение по ключу {guidExtraKey}");
			}

			return Guid.Parse(guid);
		}
	}
}
