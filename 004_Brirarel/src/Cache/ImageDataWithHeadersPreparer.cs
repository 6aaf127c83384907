/*
 * Strips the header block from a single-frame answer. The body starts after the first blank line,
 * and a Content-Length header can only shorten it. Data without a blank line is returned
 * unchanged.
 */
using System;
using System.Text;
using Core.Helpers.ScrollableMultipicture;

namespace Brirarel.Cache
{
    /// <summary>
    /// Cuts the header block (up to the first empty line) off a one-frame answer; a Content-Length
    /// header, when present, bounds the body.
    /// </summary>
    public class ImageDataWithHeadersPreparer : IImageDataPreparer
    {
        private const string HeaderSeparator = "\r\n\r\n";
        private const string ContentLengthHeader = "content-length:";

        private readonly Encoding _headerEncoding;

        public ImageDataWithHeadersPreparer(Encoding headerEncoding)
        {
            _headerEncoding = headerEncoding;
        }

        public byte[] Prepare(byte[] imageRawData)
        {
            if (imageRawData == null)
            {
                return null;
            }

            var separator = _headerEncoding.GetBytes(HeaderSeparator);
            // IndexOf finds the first blank line, so a blank line inside the body is not
            // considered.
            var headerEnd = imageRawData.AsSpan().IndexOf(separator);
            if (headerEnd < 0)
            {
                // The same array instance is returned, not a copy.
                return imageRawData;
            }

            var bodyStart = headerEnd + separator.Length;
            var bodyLength = imageRawData.Length - bodyStart;
            // Header lines are split on '\n' and trimmed, which removes the '\r'; the name match
            // ignores case. A length is used only if it is at least 0 and smaller than what
            // remains. For example, a 100-byte body with Content-Length 80 gives 80 bytes, while
            // Content-Length 120 keeps all 100. With several such headers, the smallest one wins.
            foreach (var line in _headerEncoding.GetString(imageRawData, 0, headerEnd).Split('\n'))
            {
                var header = line.Trim();
                if (header.StartsWith(ContentLengthHeader, StringComparison.OrdinalIgnoreCase)
                    && int.TryParse(header.Substring(ContentLengthHeader.Length).Trim(), out var length)
                    && length >= 0 && length < bodyLength)
                {
                    bodyLength = length;
                }
            }

            return imageRawData.AsSpan(bodyStart, bodyLength).ToArray();
        }
    }
}
