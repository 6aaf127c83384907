using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Common.Helpers;

namespace Core.Helpers.Net
{
    /// <summary>
    /// The shared HTTP client. Requests carry basic authorization: the credentials of the
    /// connection params given, else the ones last set with SetAuthorizationHeader. A response is
    /// returned once its headers arrive, so an endless stream can be read as it comes.
    /// </summary>
    public class McHttpClient
    {
        private readonly HttpClient _client = new HttpClient();

        public void SetAuthorizationHeader(ServerConnectionParams connectionParams)
        {
            SetAuthorizationHeader(connectionParams.User, connectionParams.Password);
        }

        public void SetAuthorizationHeader(string user, string password)
        {
            _client.DefaultRequestHeaders.Authorization = CreateHeader(user, password);
        }

        public Task<HttpResponseMessage> GetAsync(string url, ServerConnectionParams connectionParams)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            if (connectionParams != null)
                request.Headers.Authorization = CreateHeader(connectionParams.User, connectionParams.Password);
            return _client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
        }

        private static AuthenticationHeaderValue CreateHeader(string user, string password)
        {
            return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user}:{password}")));
        }
    }
}
