/*
 * Runs push-subscription commands against a server over HTTP GET. The three public methods share
 * one private path: read the device token, build a query URL from the command's mode and the
 * device details, send it with the given credentials, then map the response text to a result. Any
 * exception on that path becomes Fail.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.DeviceInfo;
using Core.Network;

namespace Core.PushNotification
{
    public enum PushSubscriptionCommandResult
	{
		Unknown,
		NoDeviceToken,
		Fail,
		Success,
		/// <summary>
		/// The aliases share numeric values, so EmptyResult equals Unknown, Error equals Fail and
		/// LoginFailed equals NoDeviceToken.
		/// </summary>
		EmptyResult = Unknown, Error = Fail, LoginFailed = NoDeviceToken
	}

	public enum SubscriptionCommandType
	{
		SubscribeDevice,
		UnsubscribeDevice,
		RequestSubscriptionStatus
	}

	public class PushSubscriptionExecutor
	{
		private readonly IPushTokenProcessor _tokenProcessor;
		private readonly IDeviceInfo _deviceInfo;
		private readonly IHttpClient _httpClient;

		/// <summary>
		/// Maps each command type to the mode value sent in the query string; the status request
		/// goes out as "IsDeviceSubscribed".
		/// </summary>
		private static readonly Dictionary<SubscriptionCommandType, string> SubscriptionCommandTypes
			= new Dictionary<SubscriptionCommandType, string>
			{
				{ SubscriptionCommandType.UnsubscribeDevice, "UnsubscribeDevice" },
				{ SubscriptionCommandType.SubscribeDevice, "SubscribeDevice" },
				{ SubscriptionCommandType.RequestSubscriptionStatus, "IsDeviceSubscribed" }
			};

		public PushSubscriptionExecutor (IDeviceInfo deviceInfo,
		                                 IPushTokenProcessor tokenProcessor,
		                                 IHttpClient httpClient)
		{
			_deviceInfo = deviceInfo;
			_httpClient = httpClient;
			_tokenProcessor = tokenProcessor;
		}

	    public Task<PushSubscriptionCommandResult> TrySubscribeAsync (string url, string login, string pass, string userType)
		{
			return ExecutePushSubscriptionCommandAsync (url, login, pass, userType, SubscriptionCommandType.SubscribeDevice);
		}

		public Task<PushSubscriptionCommandResult> TryUnsubscribeAsync (string url, string login, string pass, string userType)
		{
			return ExecutePushSubscriptionCommandAsync (url, login, pass, userType, SubscriptionCommandType.UnsubscribeDevice);
		}

		public Task<PushSubscriptionCommandResult> TryCheckIsDeviceSubscribedAsync (string url, string login, string pass, string userType)
		{
			return ExecutePushSubscriptionCommandAsync (url, login, pass, userType, SubscriptionCommandType.RequestSubscriptionStatus);
		}

		private async Task<PushSubscriptionCommandResult> ExecutePushSubscriptionCommandAsync (string url, string login, string pass, string userType, SubscriptionCommandType commandType)
		{
			try
			{
				// Without a stored token no request is sent, and callers get NoDeviceToken, the
				// same value as LoginFailed.
				if (!_tokenProcessor.TryGetPushToken (out var deviceToken))
				    return PushSubscriptionCommandResult.NoDeviceToken;

			    string response;
			    try
				{
					var queryString = GetUrl (url, login, pass, userType, commandType, deviceToken);
					// Only the exact, case-sensitive "ActiveDirectory" turns this flag on; every
					// other user type passes false.
					var isActiveDirectory = userType == "ActiveDirectory";
					response = await _httpClient.GetStringAsync (queryString, login, pass, isActiveDirectory, MimeType.Html);
				}
				catch (TaskCanceledException)
				{
					return PushSubscriptionCommandResult.Fail;
				}
				// Success only if the lowercased body contains "true": "True" gives Success, while
				// "False" or "" gives Fail.
				return response.ToLower().Contains ("true") ? PushSubscriptionCommandResult.Success : PushSubscriptionCommandResult.Fail;
			}
			catch (Exception)
			{
				return PushSubscriptionCommandResult.Fail;
			}
		}

		private string GetUrl (string url, string login, string pass, string userType,
		                       SubscriptionCommandType commandType,
		                       string deviceToken)
		{
			// An enum value missing from the dictionary throws KeyNotFoundException here, and the
			// outer catch turns that into Fail.
			var mode = SubscriptionCommandTypes[commandType];
			return $"{url}/mobilepush?mode={mode}&token={deviceToken}&id={_deviceInfo.Id}&devicename={_deviceInfo.DeviceName}&os={_deviceInfo.SystemName}&usertype={userType}";
		}
	}
}
