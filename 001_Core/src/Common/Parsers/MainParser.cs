/*
 * Splits a byte stream of header blocks, each followed by a body, into separate bodies.
 * GetNextData keeps filling the inherited buffer until ReadHeader has found a complete header
 * block and all contentLength body bytes are present, then copies the body out. While reading
 * headers it records the content type, codec init data, frame timestamps and an end-of-archive
 * flag for callers to read after each call.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Core.Helpers.Parsers;

namespace Common.Parsers
{
    internal class MainParser : GeneralParser
    {
        private readonly Encoding _dataEncoding;
        private bool hasHeader;
        private string contentType;
        private int contentLength;
        public bool EndArchive;
        public string FrameTimeStamp = string.Empty;
        public string BinaryFrameTimestamp = string.Empty;

        public MainParser(Stream stream, Encoding dataEncoding) : base(stream)
        {

            _dataEncoding = dataEncoding;

            // A header scan is only attempted once more unread bytes than the length of a
            // Content-Length name are buffered.
            MinReceivedBytes = "Content-Length".Length;
            hasHeader = false;
            contentLength = -1;
            contentType = string.Empty;
        }

        /// <summary>
        /// Scans from currentPos for CRLF pairs, decoding each line with the configured encoding
        /// and matching it against known header names. The block ends at the first empty line seen
        /// after a positive length; an empty line before any length does not end it. On success
        /// currentPos moves to the body start. Otherwise the length is reset to -1 and currentPos
        /// stays put, so the header is scanned again once more data arrives.
        /// </summary>
        private bool ReadHeader()
        {
            var headerFound = false;
            var pos = currentPos;
            var prevHeaderLinePos = pos;
            var headerLinePos = pos + 1;
            // Cleared for every header block, so it is non-null only for a block that carries a
            // CodecInitData line.
            CodecInitDataBytes = null;
            while (!headerFound && headerLinePos < dataSize)
            {
                if (buffer[pos] == '\r' && buffer[headerLinePos] == '\n')
                {
                    var headerLine = _dataEncoding.GetString(buffer, prevHeaderLinePos, pos - prevHeaderLinePos);
                    prevHeaderLinePos = headerLinePos + 1;
                    headerLine.ToLower();
                    // Content-Length and DataLen both set the body length from the first run of
                    // digits, so "Content-Length: 1234" gives 1234.
                    if (headerLine.StartsWith("content-length", StringComparison.OrdinalIgnoreCase))
                    {
                        var length = Regex.Match(headerLine, @"\d+");
                        if (length != Match.Empty)
                        {
                            contentLength = int.Parse(length.Value);
                        }
                    }

                    if (headerLine.StartsWith("DataLen", StringComparison.OrdinalIgnoreCase))
                    {
                        var length = Regex.Match(headerLine, @"\d+");
                        if (length != Match.Empty)
                        {
                            contentLength = int.Parse(length.Value);
                        }
                    }

                    if (headerLine.StartsWith("content-type", StringComparison.OrdinalIgnoreCase))
                    {
                        var tokens = headerLine.Split(':');
                        if (tokens.Length > 1)
                        {
                            contentType = tokens[1].Trim();
                        }

                        // An HTML body marks the end of the archive; once EndArchive is set, later
                        // timestamp headers no longer overwrite FrameTimeStamp.
                        if (contentType == "text/html")
                        {
                            EndArchive = true;
                        }
                    }

                    if (headerLine.StartsWith("CodecInitData", StringComparison.OrdinalIgnoreCase))
                    {
                        var tokens = headerLine.Split(':');
                        if (tokens.Length > 1)
                        {
                            var base64Str = tokens[1].Trim();
                            CodecInitDataBytes = Convert.FromBase64String(base64Str);
                        }
                    }

                    if (headerLine.StartsWith("timestamp", StringComparison.OrdinalIgnoreCase))
                    {
                        var timeStampMatch = Regex.Match(headerLine, @"\d*.\d*.\d* \d*:\d*:\d*.\d*");
                        
                        if (EndArchive == false)
                            FrameTimeStamp = timeStampMatch.ToString();
                    }

                    if (headerLine.StartsWith("boundary", StringComparison.OrdinalIgnoreCase))
                    {
                        var timeStampMatch = Regex.Match(headerLine, @"\d*.\d*.\d* \d*:\d*:\d*.\d*");
                        if (EndArchive == false)
                            FrameTimeStamp = timeStampMatch.ToString();
                    }

                    if (headerLine.StartsWith("BinaryTimestamp", StringComparison.OrdinalIgnoreCase))
                    {
                        var tokens = headerLine.Split(':');
                        if (tokens.Length > 1)
                        {
                            BinaryFrameTimestamp = tokens[1].Trim();
                        }
                    }


                    headerFound = (headerLine == "" && contentLength > 0);
                }
                pos = headerLinePos;
                headerLinePos++;
            }

            if (headerFound)
            {
                currentPos = headerLinePos;
                tailSize = dataSize - currentPos;
            }
            else
            {
                contentLength = -1;
            }
            return headerFound;
        }

        /// <summary>
        /// Length and type are reset on every call, so ContentLength and ContentType describe only
        /// the body this call returns.
        /// </summary>
        public override byte[] GetNextData()
        {
            byte[] data = null;
            contentLength = -1;
            contentType = string.Empty;

            while (data == null)
            {
                if (hasHeader && tailSize >= contentLength)
                {
                    data = new byte[contentLength];
                    Buffer.BlockCopy(buffer, currentPos, data, 0, contentLength);
                    currentPos += contentLength;
                    tailSize = dataSize - currentPos;
                    hasHeader = false;
                    return data;
                }

                if (tailSize > MinReceivedBytes && !hasHeader)
                {
                    hasHeader = ReadHeader();
                }

                if (!hasHeader || (tailSize < contentLength))
                {
                    // When the free space after dataSize is smaller than maxRead, the unread tail
                    // is moved to the buffer start. For example, with currentPos 900 and tailSize
                    // 100, bytes 900 to 999 move to 0 to 99 and dataSize becomes 100.
                    if ((buffSize - dataSize) < maxRead)
                    {
                        if (tailSize != 0 && currentPos != 0)
                        {
                            if ((tailSize + currentPos) <= buffer.Length)
                            {
                                Buffer.BlockCopy(buffer, currentPos, buffer, 0, tailSize);
                            }
                            else
                                throw new Exception(string.Format("??????: {0} + {1} > {2}", tailSize, currentPos,buffer.Length));
                        }

                        currentPos = 0;
                        dataSize = tailSize;
                    }
                    // A zero-byte read returns null, and any partly buffered header or body stays
                    // in the buffer.
                    if (UpdateBuffer(maxRead) == 0)
                        return null;
                }
            }

            return data;
        }

        public int ContentLength => contentLength;

        /// <summary>
        /// Lower-cased on read, so callers can compare against lower case even though the stored
        /// value keeps the header's casing.
        /// </summary>
        public string ContentType => contentType.ToLower();
        public byte[] CodecInitDataBytes { get; private set; }
    }
}
