/*
 * Pulls one channel's media stream over HTTP, parses it with MainParser and routes the frames.
 * Audio goes to the AudioPlayerKeeper; video goes to an unbuffered FrameBuffer that consumers read
 * through TryGetCurrentFrame. The constructor starts the receive loop at once, on a new thread
 * that queues it as a task. The loop reconnects after each connection that ends or fails, waiting
 * 1.5 s, until StopStream cancels it. In archive mode, a reconnect resumes from the timestamp of
 * the last received frame. _lockObj guards the last non-P video frame, the hand-off to the buffer,
 * and the check between cancelling and queuing audio.
 */
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Common.Helpers;
using Common.Parsers;
using Common.Sound;
using Common.Util;
using Core.Helpers.Logger;
using Core.Helpers.Net;

namespace Core.Helpers.Util
{
    public class FrameReceiver
    {
        private readonly Encoding _dataEncoding;
        private readonly FrameBuffer _frameBuffer;

        private readonly ChannelConnectionParams _connectionParams;
        private readonly ILogger _logger;
        private readonly AudioPlayerKeeper _audioPlayerKeeper;
        private readonly string _pFrameType = "video, h264, p-frame";
        private readonly FrameReceiverStat _receiveStat = new FrameReceiverStat();
        private readonly object _lockObj = new object();
        /// <summary>
        /// MinValue means no frame has been received yet; GetWebRequestString then keeps the
        /// original URL.
        /// </summary>
        private DateTime _lastReceivedFrameTimestamp = DateTime.MinValue;
        /// <summary>
        /// Set the first time a connection ends without a content length, so credentials are
        /// appended to _url at most once per receiver.
        /// </summary>
        private bool headerAuthAttemptFailed;
        /// <summary>
        /// Latest video frame whose type lacks the P-frame marker. GetLastFrame hands it out once,
        /// and CalculateDelay measures each new timestamp against it.
        /// </summary>
        private RawFrame _lastIdependentVideoFrame;
        private CancellationTokenSource _cancellationTokenSource;
        private readonly McHttpClient _httpClient;
        private readonly string _videoRequestType;
        private string _url;

        public Guid Id { get; set; }

        public event Action ArchiveEnded;
        public FrameReceiver(ChannelConnectionParams param, ILogger logger, AudioPlayerKeeper audioPlayerKeeper, Encoding dataEncoding, McHttpClient httpClient)
        {
            this.Id = Guid.NewGuid();

            this._connectionParams = param;
            this._logger = logger;
            this._audioPlayerKeeper = audioPlayerKeeper;
            this._dataEncoding = dataEncoding;
            this._httpClient = httpClient;
            // A buffer length of 0 disables buffering, so video frames go straight to the
            // rendering queue without a pacing loop.
            _frameBuffer = new FrameBuffer(0, param.VideoFormat, Id, _connectionParams.Id);
            _frameBuffer.ErrorOccurred += OnErrorOccurred;
            _videoRequestType = param.GetRequestType();
            _url = param.GetQueryString(_videoRequestType);

            // The thread only creates the token source and queues the async loop, then finishes.
            var thread = new Thread(Start);
            thread.Start();
        }

        public void StopStream()
        {
            // Cancelling under _lockObj pairs with the check in ProcessData, so no audio frame is
            // queued after StopPlayer runs below.
            lock (_lockObj)
                _cancellationTokenSource?.Cancel();

            if (_frameBuffer != null)
            {
                ReleaseFrameBuffer();
            }

            _audioPlayerKeeper?.StopPlayer();
        }

        /// <summary>
        /// Returns the frame at most once: it is cleared while the lock is held, so a second caller
        /// gets null until a new non-P frame arrives.
        /// </summary>
        public RawFrame GetLastFrame()
        {
            lock (_lockObj)
            {
                if (_lastIdependentVideoFrame == null)
                    return null;
                var frame = _lastIdependentVideoFrame;
                _lastIdependentVideoFrame = null;
                return frame;
            }
        }

        public RawFrame TryGetCurrentFrame(int timeOutMs) { return _frameBuffer.DequeueFrame(timeOutMs); }

        private string GetStaticticsReport()
        {
            var result = string.Empty;
            result += _receiveStat.GetStatictics();
            if (_frameBuffer != null)
                result += _frameBuffer.GetStatictics();
            return result;
        }

        public bool TryGetAvgFrameInterval(out double avgFrameInterval) { return _frameBuffer.TryGetAvgBufferingFrameInterval(out avgFrameInterval); }
        public string GetFrameReceiveStat() { return GetStaticticsReport(); }

        private void Start()
        {
            _cancellationTokenSource= new CancellationTokenSource();
            Task.Run(async () =>
            {
                try
                {
                    while (!_cancellationTokenSource.IsCancellationRequested)
                    {
                        try
                        {
                            // In archive mode after the first frame, this builds a new URL
                            // starting at the last received timestamp instead of using _url.
                            var url = GetWebRequestString(_url);
                            var isHttps = url.Contains("https://");
                            HttpResponseMessage response;
                            // Only mobile requests over plain HTTP go through the injected
                            // McHttpClient; every other request uses SharedLogic.HttpClient.
                            if (_videoRequestType == ChannelConnectionParams.StreamTypeMobile && !isHttps)
                            {
                                response = await _httpClient.GetAsync(url, _connectionParams.ServerParams);
                            }
                            else
                            {
                                response = await SharedLogic.HttpClient.GetAsync(url, _connectionParams.ServerParams);
                            }
                            // A non-success status throws here. The outer catch logs it, and the
                            // loop retries after the 1.5 s wait.
                            response.EnsureSuccessStatusCode();
                            var dataStream = await response.Content.ReadAsStreamAsync();
                            try
                            {
                                // Statistics restart with each connection, so reports cover the
                                // current connection only.
                                _frameBuffer.ClearStatistics();
                                var parser = new MainParser(dataStream, _dataEncoding);
                                while (!_cancellationTokenSource.IsCancellationRequested)
                                {
                                    // An ended stream gives no more data: reconnect. After the archive's end part the
                                    // connection is kept.
                                    if (!ProcessData(parser) && (parser.ContentLength <= 0 || !parser.EndArchive))
                                    {
                                        // On the first end with no content length, login and
                                        // password are URL-encoded and appended to _url as query
                                        // parameters. For example, "…?a=1" becomes
                                        // "…?a=1&login=u&password=p". Every later connection that
                                        // uses _url carries them; an archive URL rebuilt by
                                        // GetWebRequestString is generated without them.
                                        if (parser.ContentLength <= 0 && !headerAuthAttemptFailed)
                                        {
                                            headerAuthAttemptFailed = true;
                                            _url += "&login=" + WebUtility.UrlEncode(_connectionParams.ServerParams.User) + "&password=" +
                                                    WebUtility.UrlEncode(_connectionParams.ServerParams.Password);
                                        }
                                        break;
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                _logger.LogError(e, "ccc47edd-5174-453c-bbef-0641103a08f2", "ParseDataFrame", false);
                            }
                            finally
                            {
                                // Closing in finally releases each connection's stream and
                                // response, even when parsing throws.
                                dataStream.Close();
                                response.Dispose();
                            }
                        }
                        catch (Exception e)
                        {
                            _logger.LogError(e, "3e0530a3-134a-47a7-87a7-8be8f9c07840", "CreateConnection", false);
                        }

                        if (!_cancellationTokenSource.IsCancellationRequested)
                        {
                            // Cancelling during this wait throws out of the loop into the outer
                            // catch. That catch logs it and ends the task.
                            await Task.Delay(1500, _cancellationTokenSource.Token);
                        }
                    }
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "14f4cd0c-4e1d-4166-8c8d-a72cc1aa505a", "Error while receiving frames", false);
                }
                
            }, _cancellationTokenSource.Token);
        }

        /// <summary>
        /// Live mode, and archive mode before any frame, use the stored URL unchanged.
        /// </summary>
        private string GetWebRequestString(string url)
        {
            if (_connectionParams.VideoMode != VideoModeTypes.Archive) return url;
            if (_lastReceivedFrameTimestamp == DateTime.MinValue) return url;
            return CreateArchiveConnectionParams().GetQueryString(_videoRequestType);
        }

        private ArchiveConnectionParams CreateArchiveConnectionParams()
        {
            var archiveConnectionParams = _connectionParams as ArchiveConnectionParams;
            var channelPlayingParams = _connectionParams.ChannelParams;
            var serverConnectionParams = _connectionParams.ServerParams;
            var videoPlayingParams = _connectionParams.VideoParams;
            var audioPlayingParams = _connectionParams.AudioParams;
            // Speed and direction fall back to Speed1 and forward when the parameters are not
            // ArchiveConnectionParams.
            var archivePlayingParams = new ArchivePlayingParams(_lastReceivedFrameTimestamp, archiveConnectionParams?.Speed ?? ArchiveSpeedValue.Speed1, archiveConnectionParams?.IsArchiveForward ?? true);
            return new ArchiveConnectionParams(channelPlayingParams, serverConnectionParams, videoPlayingParams, audioPlayingParams, archivePlayingParams);
        }

        /// <summary>
        /// Returns false when the parser has no more data or reports the archive end, and true once
        /// a frame has been routed. The caller uses false to decide whether to reconnect.
        /// </summary>
        private bool ProcessData(MainParser parser)
        {
            var data = parser.GetNextData();
            if (data == null)
            {
                return false;
            }

            var timeStampFromBinary = ParseTimeStamp(parser.FrameTimeStamp, parser.BinaryFrameTimestamp, parser.EndArchive);
            if (parser.EndArchive)
            {
                // The end-of-archive part is not turned into a frame; only the event is raised.
                ArchiveEnded?.Invoke();
                return false;
            }

            _receiveStat.AddReceiveStat(data.Length);

            // Stored before the frame is routed, so a reconnect resumes from this frame even if
            // routing fails.
            _lastReceivedFrameTimestamp = timeStampFromBinary;

            // Runs before ProcessVideoFrame may replace the reference frame, and also for audio
            // frames.
            CalculateDelay(timeStampFromBinary);

            var codecInitDataChank = parser.CodecInitDataBytes == null ? null : new ByteDataChunk(parser.CodecInitDataBytes);

            // TimeStamp comes from the stream; ReceivedTime is the local UTC moment of receipt.
            var rawFrame = new RawFrame(new ByteDataChunk(data), codecInitDataChank, parser.ContentType, timeStampFromBinary, DateTime.UtcNow);

            // Any content type containing "audio" is treated as audio; everything else goes the
            // video path.
            if (rawFrame.ContentType.Contains("audio"))
            {
                try
                {
                    var audioInfo = new AudioFrameInfo(rawFrame);
                    // A frame read after StopStream would start the stopped player again.
                    lock (_lockObj)
                        if (!_cancellationTokenSource.IsCancellationRequested)
                            _audioPlayerKeeper.EnqueueAudioFrame(rawFrame, audioInfo);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "27BCE604-DA4D-47BA-9B79-7322F3D85484", "Обработка звукового кадра", false);
                }
            }
            else
            {
                ProcessVideoFrame(rawFrame);
            }

            return true;
        }
        /// <summary>
        /// The archive-end part is read from the text timestamp. Other parts use the binary field
        /// as a DateTime.FromBinary value when it is not empty, and the text otherwise. Text is
        /// read as "dd.MM.yyyy H:mm:ss" in UTC. A null binary field is not equal to the empty
        /// string, so long.Parse throws on it. Any failure is logged and yields DateTime.MinValue.
        /// </summary>
        private DateTime ParseTimeStamp(string timeStamp, string binaryTimeStamp, bool endArchive = false)
        {
            try
            {
                if (endArchive)
                {
                    return DateTime.ParseExact(timeStamp, "dd.MM.yyyy H:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                }

                if (binaryTimeStamp != string.Empty)
                {
                    return DateTime.FromBinary(long.Parse(binaryTimeStamp));
                }

                return DateTime.ParseExact(timeStamp, "dd.MM.yyyy H:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "2c4f4627-73f3-4977-a752-ed3126e314ba", "ParseBinaryTimestamp", false);
            }
            return DateTime.MinValue;
        }

        private void CalculateDelay(DateTime timeStampFromBinary)
        {
            if (_lastIdependentVideoFrame != null && _lastIdependentVideoFrame.TimeStamp != DateTime.MinValue)
            {
                // Milliseconds since the last non-P video frame; a frame stamped 40 ms after that
                // frame adds 40.
                var delay = (timeStampFromBinary - _lastIdependentVideoFrame.TimeStamp).TotalMilliseconds;
                _receiveStat.AddDelayStat(delay);
            }
        }

        private void ProcessVideoFrame(RawFrame videoFrame)
        {
            lock (_lockObj)
            {
                // Every frame without the P-frame marker counts as independent, including I-frames
                // and frames of other formats. The same lock guards GetLastFrame.
                if (!videoFrame.ContentType.Contains(_pFrameType ))
                {
                    _lastIdependentVideoFrame = videoFrame;
                }
                _frameBuffer.Add(videoFrame);
            }
        }

        private void ReleaseFrameBuffer()
        {
            // Stopping the buffer cancels any pacing loop and clears its intake queue;
            // unsubscribing stops error logging from it.
            _frameBuffer.Stop();
            _frameBuffer.ErrorOccurred -= OnErrorOccurred;
        }

        private void OnErrorOccurred(Exception exception)
        {
            _logger.LogError(exception, "F49F0442-0131-45AD-B596-C4032A588BE4", " FrameBuffer", false);
        }
    }
}
