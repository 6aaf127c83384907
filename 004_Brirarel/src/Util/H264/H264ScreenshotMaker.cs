/*
 * Fetches one still image of a camera from the server's /mobile endpoint, either live or at an
 * archive time. It strips everything up to the first blank line (CR LF CR LF) and decodes the
 * remaining bytes as a Bitmap. Each failure is logged and yields null, so the returned task
 * completes with null rather than faulting.
 */
using Android.Graphics;
using Common.Helpers;
using Manager;
using System;
using System.Text;
using System.Threading.Tasks;

namespace Brirarel.Util.H264
{
    public class H264ScreenshotMaker
    {
        public Task<Bitmap> MakeScreenshotAsync(ServerConnectionParams server, Guid cameraGuid, int height, int width, DateTime? archiveTime = null)
        {
            return Task.Run(async () =>
            {
                try
                {
                    var requestUrl = archiveTime == null ?
                        CreateOneFrameRequestUrl(server, cameraGuid, height, width) :
                        CreateOneArchiveFrameRequestUrl(server, cameraGuid, height, width, (DateTime)archiveTime);

                    var frameData = await ReceiveVideoFrameAsync(requestUrl, server);

                    // Empty or missing data gives null without calling BitmapFactory.
                    return frameData == null || frameData.Length == 0 ? null : BitmapFactory.DecodeByteArray(frameData, 0, frameData.Length);
                }
                catch (Exception exception)
                {
                    ApplicationManager.Log.LogError(exception, "75433A42-421E-4611-9FEE-E1C86FABD569", "Unable to receive frame from server");
                    return null;
                }
            });
        }
        
        private string CreateOneFrameRequestUrl(ServerConnectionParams serverConnectionParams, Guid cameraGuid, int height, int width)
        {
            // The credentials go with the request itself (ReceiveVideoFrameAsync), not in the query.
            var usertype = serverConnectionParams.GetUserType();
            // width goes into resolutionx and height into resolutiony, although the parameters
            // arrive as height, width.
            return $"{serverConnectionParams.Url}/mobile?resolutionx={width}&resolutiony={height}&channelid={cameraGuid}&usertype={usertype}&oneframeonly=true";
        }

        private string CreateOneArchiveFrameRequestUrl(ServerConnectionParams server, Guid cameraGuid, int height, int width, DateTime archiveTime)
        {
            var commonPartOfRequestUrl = CreateOneFrameRequestUrl(server, cameraGuid, height, width);
            // Invariant culture keeps the digits and separators the same on every device. The
            // pattern adds a leading space before the day.
            return $"{commonPartOfRequestUrl}&mode=archive&startTime={archiveTime.ToString(" dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}";
        }

        private Task<byte[]> ReceiveVideoFrameAsync(string url, ServerConnectionParams connectionParams)
        {
            return Task.Run(async () =>
            {
                try
                {
                    var httpClient = new AndroidHttpClient();
                    // User, password and the Active Directory flag go to the HTTP client together
                    // with the URL.
                    var initialFrame = await httpClient.GetDataAsync(url, connectionParams.User, connectionParams.Password, connectionParams.UseActiveDirectory);
                    if (initialFrame == null) return null;

                    return RemoveHeaderFromFrame(initialFrame);
                }
                catch (Exception exception)
                {
                    ApplicationManager.Log.LogError(exception, "B5822051-C095-4278-AC87-7C4D73497B02", "Error while removing header from the frame");
                    return null;
                } 
            });
        }

        /// <summary>
        /// Finds the first CR LF CR LF and returns the bytes after it. For "H:1\r\n\r\nXY" the
        /// separator starts at index 3, so headerLength is 3 + 4 = 7 and the two bytes "XY" are
        /// returned. With no separator, headerLength stays 0 and the whole array is copied.
        /// </summary>
        private byte[] RemoveHeaderFromFrame(byte[] initialFrame)
        {
            try
            {
                var separatorBytes = Encoding.ASCII.GetBytes("\r\n\r\n");

                var headerLength = 0;
                var valueFound = false;
                for (int readByteIndex = 0; readByteIndex < initialFrame.Length; readByteIndex++)
                {
                    if (initialFrame[readByteIndex] == separatorBytes[0])
                    {
                        for (var separatorByteIndex = 1; separatorByteIndex < separatorBytes.Length; separatorByteIndex++)
                        {
                            // valueFound is set after each matching byte and reset at the first
                            // mismatch, so it ends true only when all three following bytes match.
                            if (initialFrame[readByteIndex + separatorByteIndex] != separatorBytes[separatorByteIndex])
                            {
                                valueFound = false;
                                break;
                            }

                            valueFound = true;
                        }
                    }

                    if (valueFound)
                    {
                        headerLength = readByteIndex + separatorBytes.Length;
                        break;
                    }
                }

                var frameWithoutHeader = new byte[initialFrame.Length - headerLength];
                System.Array.Copy(initialFrame, headerLength, frameWithoutHeader, 0, frameWithoutHeader.Length);
                return frameWithoutHeader;
            }
            catch (Exception exception)
            {
                ApplicationManager.Log.LogError(exception, "B5822051-C095-4278-AC87-7C4D73497B02", "Error while removing header from the frame");
                return null;
            }
        }
    }
}
