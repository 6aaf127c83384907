using System;
using System.Net;
using System.Text;
using Core.Network;

namespace Brirarel
{
    /// <summary>
    /// Builds the requests of AndroidHttpClient. Credentials go in a basic Authorization header, or
    /// as network credentials for Active Directory users, or, for the parameter-auth retry, as
    /// login and password query parameters.
    /// </summary>
    public static class WebRequestFactory
    {
        public static HttpWebRequest CreateDefaultRequest(string url, int timeout, MimeType mimeType, string login, string password, bool isActiveDirectory)
        {
            var request = CreateRequest(url, timeout, mimeType);
            if (isActiveDirectory)
                request.Credentials = new NetworkCredential(login, password);
            else
                request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{login}:{password}"));
            return request;
        }

        public static HttpWebRequest CreateRequestWithParameterAuth(string url, int timeout, MimeType mimeType, string login, string password)
        {
            var separator = url.Contains("?") ? "&" : "?";
            return CreateRequest($"{url}{separator}login={WebUtility.UrlEncode(login)}&password={WebUtility.UrlEncode(password)}", timeout, mimeType);
        }

        /// <summary>
        /// The same request over https on the given port.
        /// </summary>
        public static HttpWebRequest CreateRequestUsingHttps(string url, int timeout, MimeType mimeType, string login, string password, bool isActiveDirectory, string sslPort)
        {
            var builder = new UriBuilder(url) { Scheme = Uri.UriSchemeHttps, Port = int.Parse(sslPort) };
            return CreateDefaultRequest(builder.Uri.AbsoluteUri, timeout, mimeType, login, password, isActiveDirectory);
        }

        private static HttpWebRequest CreateRequest(string url, int timeout, MimeType mimeType)
        {
            var request = (HttpWebRequest) WebRequest.Create(url);
            request.Timeout = timeout;
            request.ReadWriteTimeout = timeout;
            var accept = MimeTypeHelper.GetStringRepresentation(mimeType);
            if (!string.IsNullOrEmpty(accept))
                request.Accept = accept;
            return request;
        }
    }
}
