/*
 * Fetches text or raw bytes from a server by running blocking WebRequest calls on the thread pool
 * through Task.Run. Each fetch starts with the factory's default request. If the body carries the
 * authentication-required marker, a plain-HTTP URL is retried with parameter authentication. If a
 * WebException's body says the server blocks HTTP, the fetch is retried over HTTPS on the port
 * named in the SslPort header. The string path records that switch in WasConnectedWithSsl and
 * SslAddress. All requests share Timeout, and failures are logged and turned into an empty string
 * or null rather than thrown.
 */
using Android.OS;
using Core.Network;
using Manager;
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Brirarel.Util;

namespace Brirarel
{
    public class AndroidHttpClient : IHttpClient
    {
        public bool WasConnectedWithSsl { get; set; }

        public string SslAddress { get; set; }
        /// <summary>
        /// Default of 90 seconds; each request receives it as (int)TotalMilliseconds, so 90 s
        /// becomes 90000.
        /// </summary>
        public TimeSpan Timeout { get; set; } = new TimeSpan(0, 0, 90);

		public AndroidHttpClient()
        {
        }

        public string Platform => "android";

        public Task<string> GetStringAsync(string url, CancellationToken token, string login, string password, bool isActiveDirectory, MimeType responseType)
        {
            return Task.Run(() =>
            {
                try
                {
                    var request = WebRequestFactory.CreateDefaultRequest(url, (int) Timeout.TotalMilliseconds, responseType, login, password, isActiveDirectory);

                    var response = request.GetResponse();

					var result = GetResponseString(response);

                    // A substring match, so the marker anywhere in the body triggers the retry.
                    if (result.Contains(ConfigExResponseConstants.AuthenticationRequired))
                    {
                       // Any URL containing "https" returns the HttpsNotSupported constant instead
                       // of retrying with parameter authentication.
                       if (url.Contains("https"))
                            return ConfigExResponseConstants.HttpsNotSupported;

                        request = WebRequestFactory.CreateRequestWithParameterAuth(url, (int) Timeout.TotalMilliseconds, responseType, login, password);

                        response = request.GetResponse();

                        result = GetResponseString(response);
                    }

                    // Closing failures are only logged, so the result read above is still
                    // returned.
                    try
                    {
                        response?.Close();
                        request?.Abort();
                    }
                    catch (Exception e)
                    {
                        ApplicationManager.Log.LogError(e, "fad561c3-5f70-49f3-a838-32e50fb4acf1", "CloseConnection", false);
                    }

                    return result;
                }
                catch (WebException e)
                {
	                // The error response body is read as a normal result; GetResponseString turns
	                // any read failure into an empty string.
	                var response = e.Response;

	                var result = GetResponseString(response);

	                // Error bodies without the block marker are returned to the caller as if they
	                // were ordinary results.
	                if (!result.Contains(ConfigExResponseConstants.ServerBlockHttp))
		                return result;

	                // Headers.Get returns null when the header is absent, and that null is passed
	                // on to the HTTPS factory.
	                var sslPort = response.Headers.Get("SslPort");

	                // An exception from this retry is thrown inside the catch block, so it is caught
	                // here, not by the general handler below.
	                try
	                {
	                    var request = WebRequestFactory.CreateRequestUsingHttps(url, (int) Timeout.TotalMilliseconds, responseType, login, password, isActiveDirectory, sslPort);

	                    response = request.GetResponse();

	                    result = GetResponseString(response);

	                    WasConnectedWithSsl = true;
	                    SslAddress = $"{request.RequestUri.Scheme}://{request.RequestUri.Authority}";

	                    return result;
	                }
	                catch (Exception retryException)
	                {
	                    ApplicationManager.Log.LogError(retryException, "924e56d9-8f21-4c3f-adf5-c4c09709e84d", "AndroidHttpClient", false);
	                    // The as-cast gives a null response for exceptions that are not
	                    // WebExceptions, and that null goes through the same wrapper.
	                    return GetResponseString((retryException as WebException)?.Response);
	                }
                }
                catch (Exception e)
                {
					// Case-insensitive match on the message; this case returns a fixed text
					// without logging, while every other failure is logged and ends with the empty
					// string below.
					if (e.Message.IndexOf("Connection refused", StringComparison.OrdinalIgnoreCase) != -1)
						return "Connection refused";

					ApplicationManager.Log.LogError(e, "924e56d9-8f21-4c3f-adf5-c4c09709e84d", "AndroidHttpClient", false);
                }

                return string.Empty;
            });
        }

        /// <summary>
        /// Same as the full overload with no cancellation token, defaulting to a JSON response
        /// type.
        /// </summary>
        public Task<string> GetStringAsync(string url, string login, string password, bool isActiveDirectory, MimeType mimeType = MimeType.ApplicationJson)
        {
            return GetStringAsync(url, CancellationToken.None, login, password, isActiveDirectory, mimeType);
        }

        public Task<byte[]> GetDataAsync(string url, string login, string password, bool isActiveDirectory)
        {
            return Task.Run(() =>
            {
                try
                {
                    var request = WebRequestFactory.CreateDefaultRequest(url, (int)Timeout.TotalMilliseconds, MimeType.ApplicationJson, login, password, isActiveDirectory);

                    var response = request.GetResponse();

                    var streamResponse = response.GetResponseStream();

                    var result = ReadStream(streamResponse);

                    var content = System.Text.Encoding.UTF8.GetString(result);

                    // The bytes are decoded as UTF-8 and compared for exact equality, so only a
                    // body consisting of just the marker leads to the retry, unlike the Contains
                    // check in GetStringAsync.
                    if (content == ConfigExResponseConstants.AuthenticationRequired)
                    {
                        if (url.Contains("https"))
                            return null;

                        request = WebRequestFactory.CreateRequestWithParameterAuth(url, (int)Timeout.TotalMilliseconds, MimeType.ApplicationJson, login, password);

                        response = request.GetResponse();

                        streamResponse = response.GetResponseStream();

                        result = ReadStream(streamResponse);
                    }

                    return result;
                }
                catch (WebException e)
                {
                    var response = e.Response;

                    var result = GetResponseString(response);

                    // Unlike the string path, error bodies without the block marker are dropped
                    // and null is returned.
                    if (!result.Contains(ConfigExResponseConstants.ServerBlockHttp))
                        return null;

                    var sslPort = response.Headers.Get("SslPort");

                    try
                    {
                        // This HTTPS retry does not set WasConnectedWithSsl or SslAddress.
                        response = WebRequestFactory.CreateRequestUsingHttps(url, (int)Timeout.TotalMilliseconds, MimeType.ApplicationJson, login, password, isActiveDirectory, sslPort).GetResponse();

                        var streamResponse = response.GetResponseStream();

                        return ReadStream(streamResponse);
                    }
                    catch (Exception retryException)
                    {
                        ApplicationManager.Log.LogError(retryException, "68CE10EA-12A7-4C9D-8593-83C4EF59CFE6", "Error while downloading data from server", false);
                        return null;
                    }
                }
                catch (Exception e)
                {
                    ApplicationManager.Log.LogError(e, "68CE10EA-12A7-4C9D-8593-83C4EF59CFE6", "Error while downloading data from server", false);
                }
                return null;
            });
        }
        /// <summary>
        /// Logs any exception from reading the response as a string and returns an empty string
        /// instead.
        /// </summary>
        private string GetResponseString(WebResponse response)
        {
            try
            {
                return response.GetResponseString();
            }
            catch (Exception e)
            {
                ApplicationManager.Log.LogError(e, "489F434B-F31F-49C8-BEB4-407EFEE39110", "Error while getting response string", false);
                return string.Empty;
            }
        }

        /// <summary>
        /// Copies the stream in chunks of at most 65536 bytes until Read returns 0. For a
        /// 150000-byte body, reads of 65536, 65536 and 18928 bytes are possible. The input stream
        /// is left open.
        /// </summary>
        private byte[] ReadStream(Stream input)
        {
	        var buffer = new byte[65536];

             using (var ms = new MemoryStream())
             {
                 int read;
                 while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                 {
                     ms.Write(buffer, 0, read);
                 }
                 return ms.ToArray();
             }
        }
	}
}
