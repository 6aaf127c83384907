/*
 * Collects fixed error message texts as static members, so code that builds or checks error
 * answers can use one shared wording instead of repeating literals.
 */
namespace Core.Network
{
	public static class ConfigExResponseConstants
	{
		#region Reasonable error answers

		public static string IncorrectLoginOrPassword => "Incorrect login and/or password";
		public static string ServerIsNotConfigured => "Server is not configured";

		public static string UnknownRequest => "Unknown request";
		public static string AccessDenied => "Access denied";
		public static string SessionLimitReached => "The limit of simultaneous connections";
		public static string SessionBanned => "not allowed to connect to the cloud at the moment";
		public static string ConnectionRefused => "Connection refused";

		public static string UserBlocked => "User blocked";
		public static string AuthenticationRequired => "Authentication required";
        public static string ServerBlockHttp => "The server block HTTP connections";

		/// <summary>
		/// Unlike the members above, this is a static field rather than a get-only property, and
		/// its value is the bare identifier text rather than a sentence.
		/// </summary>
		public static string HttpsNotSupported = "HttpsNotSupported";
		#endregion
	}
}
