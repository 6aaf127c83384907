/*
 * Defines the HTTP client contract for fetching text or bytes from a URL with a login, a password
 * and an Active Directory flag, plus the MimeType values that pick the content type a text request
 * expects.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Network
{
    /// <summary>
    /// NotSpecified is not first, so default(MimeType) is Json, not NotSpecified.
    /// </summary>
    public enum MimeType
    {
        Json,
        Xml,
        NotSpecified,
        Html,
        XmlApplicationOctetStream,
        /// <summary>
        /// ApplicationJson is an alias with the same underlying value as Json, so the two compare
        /// equal and share one entry in MimeTypeHelper's table.
        /// </summary>
        ApplicationJson = Json
    }

	public interface IHttpClient
	{
		string Platform { get; }
		TimeSpan Timeout { get; set; }
		Task<string> GetStringAsync(string url, CancellationToken cancellationToken, string login, string password, bool isActiveDirectory, MimeType mimeType);
		/// <summary>
		/// Without a token, the MimeType defaults to NotSpecified, which MimeTypeHelper maps to an
		/// empty string.
		/// </summary>
		Task<string> GetStringAsync(string url, string login, string password, bool isActiveDirectory, MimeType mimeType = MimeType.NotSpecified);
		Task<byte []> GetDataAsync(string url, string login, string password, bool isActiveDirectory);
        bool WasConnectedWithSsl { get; set; }
        string SslAddress { get; set; }
    }    
}
