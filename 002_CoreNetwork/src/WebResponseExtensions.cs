/*
 * Reads a WebResponse body to the end as text, and returns an empty string when the response is
 * null or reading fails.
 */
using System.IO;
using System.Net;

namespace Core.Network
{
	public static class WebResponseExtensions
	{
        public static string GetResponseString(this WebResponse response)
        {
            try
            {
                if (response == null)
                {
                    return string.Empty;
                }

                var respStream = response.GetResponseStream();
                // StreamReader decodes as UTF-8 unless the stream starts with a byte-order mark
                // that names another encoding.
                var streamReader = new StreamReader(respStream);
                return streamReader.ReadToEnd();
            }
            catch
            {
                // Every exception is swallowed here, so callers cannot tell a failed read from an
                // empty body.
                return string.Empty;
            }
        }
	}
}
