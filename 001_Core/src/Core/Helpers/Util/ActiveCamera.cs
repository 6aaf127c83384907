/*
 * Wraps one FrameReceiver for the current stream and hands its frames to a renderer through
 * IRawFrameProvider. StartReceivingFrames must run before GetRawFrame, Id, VideoStreamType or
 * Mode, because these read the receiver and connection parameters it sets. TryGetAvgFrameInterval,
 * GetRawFrameCopy, GetFrameStatictic and StopReceivingFrames do accept a missing receiver. Each
 * frame pulled by GetRawFrame updates the last-drawn data, the wall-clock time and the stream
 * timestamp. That stream timestamp is what ArchiveEnded carries when the receiver reports the end
 * of the archive.
 */
using System;
using Common.Helpers;
using Common.Sound;
using Common.Util;
using Core.Helpers.Logger;
using Core.Helpers.Net;
using Encoding = System.Text.Encoding;

namespace Core.Helpers.Util
{
    public class ActiveCamera : IRawFrameProvider
    {
        private readonly AudioPlayerKeeper _playerKeeper;
        private readonly Encoding _dataEncoding;
        private readonly ILogger _logger;
        private FrameReceiver _receiver;
        private ChannelConnectionParams _connectionParams;
        private DateTime _lastFrameTimestamp;
        public event Action<DateTime> ArchiveEnded;
        public DateTime LastDrawnFrameTime { get; private set; }
        public byte[] LastDrawnFrame { get; private set; }
        public bool IsArchiveForward { get; set; }
        private readonly McHttpClient _httpClient;

        public ActiveCamera(AudioPlayerKeeper playerKeeper, Encoding dataEncoding, ILogger logger, McHttpClient httpClient)
        {
            this._playerKeeper = playerKeeper;
            this._dataEncoding = dataEncoding;
            this._logger = logger;
            this._httpClient = httpClient;
        }

        public RawFrame GetRawFrame(int timeOutMs = 0)
        {
            // When no frame arrives within the timeout, all last-drawn fields keep their old
            // values. LastDrawnFrameTime therefore shows the UTC moment a frame was last pulled.
            var frame = _receiver.TryGetCurrentFrame(timeOutMs);
            if (frame != null)
            {
                LastDrawnFrame = frame.Data.Buffer;
                LastDrawnFrameTime = DateTime.UtcNow;
                _lastFrameTimestamp = frame.TimeStamp;
            }
            return frame;
        }

        public bool TryGetAvgFrameInterval(out double avgFrameInterval)
        {
            if (_receiver == null)
            {
                avgFrameInterval = 0d;
                return false;
            }

            return _receiver.TryGetAvgFrameInterval(out avgFrameInterval);
        }

        /// <summary>
        /// Takes the receiver's latest non-P video frame and clears it there, so a second call
        /// returns null until another such frame arrives.
        /// </summary>
        public RawFrame GetRawFrameCopy() { return _receiver?.GetLastFrame(); }
        public DateTime GetLastFrameTimestamp() { return LastDrawnFrameTime; }
        public string GetFrameStatictic() { return _receiver?.GetFrameReceiveStat(); }
        public Guid Id { get { return _connectionParams.Id; } }
        public StreamType VideoStreamType { get { return _connectionParams.VideoStreamType; } }
        public VideoModeTypes Mode { get { return _connectionParams.VideoMode; } }

        public void StopReceivingFrames()
        {
            if (_receiver == null)
            {
                return;
            }

            // Unsubscribing after StopStream stops the old receiver from raising ArchiveEnded
            // through this camera.
            lock (_receiver)
            {
                _receiver.StopStream();
                _receiver.ArchiveEnded -= RaiseArchiveEndedEvent;
            }
        }

        public void StartReceivingFrames(ChannelConnectionParams connectionParams)
        {
            // The previous receiver is replaced, not stopped, so callers call StopReceivingFrames
            // first.
            _connectionParams = connectionParams;
            _receiver = new FrameReceiver(connectionParams, _logger, this._playerKeeper, this._dataEncoding, _httpClient);
            _receiver.ArchiveEnded += RaiseArchiveEndedEvent;
            // Resetting the time to now makes GetLastFrameTimestamp count from this stream's
            // start, not from a frame of an earlier stream.
            LastDrawnFrameTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Passes the stream timestamp of the last frame returned by GetRawFrame, not a wall-clock
        /// time.
        /// </summary>
        private void RaiseArchiveEndedEvent() => ArchiveEnded?.Invoke(_lastFrameTimestamp);
    }
}
