/*
 * Sits between a raw frame source and an H264Decoder. SetRawFrameDataSource starts a background
 * worker that pulls raw frames and splits their NAL units: init units go to H264InitInfo and video
 * units into a 30-entry queue. When H264InitInfo raises MediaFormatCreated, a decoder is created
 * on the Surface set through SetSurface. From then on the worker runs the decoder's loop, and the
 * decoder pulls units back through GetNalUnit. A 15 s timer reports NotEnoughResourcesForDecoding
 * if no decoder exists by then. Both the worker and the decoder thread read and replace _decoder.
 */
using Android.Media;
using Common.Helpers;
using Common.Util;
using Core.Helpers.Util;
using Manager;
using System;
using System.Drawing;
using System.Timers;
using System.Threading;

namespace Brirarel.Util.H264
{
    public class H264DecoderHelper : INalUnitDataProvider
    {
        private readonly H264InitInfo _initInfo = new H264InitInfo();
        private readonly System.Timers.Timer _indicationTimer;

        /// <summary>
        /// Dequeue may return null when the queue is empty; GetNalUnit turns that into a
        /// NullH264NalUnit.
        /// </summary>
        private readonly DataQueue<H264NalUnit> _nalUnitsQueue = new DataQueue<H264NalUnit>(30, false, false);
        private IRawFrameProvider _dataProvider;
        private H264Decoder _decoder;
        /// <summary>
        /// One token per worker thread. It is cancelled and replaced on each SetRawFrameDataSource,
        /// and cancelled by Clear and by the timer.
        /// </summary>
        private CancellationTokenSource _decodingCancellationTokenSource;
        private DecoderPerfomanceCalculator _perfomanceCalculator;
        private Android.Views.Surface _surface;
        /// <summary>
        /// Held by a worker for its whole run, so a newly started worker waits until the previous
        /// one exits and clears _decoder.
        /// </summary>
        private readonly object _decodingLocker = new object();

        public event Action<Size> FrameResolutionReceived;
        public event Action<OutputFrameInfo> OnFrameDrawn;
        public event Action NotEnoughResourcesForDecoding;

        public H264DecoderHelper()
        {
            _initInfo.MediaFormatCreated += MediaFormatReceived;
            // 15000 ms. TimeElapsed disables the timer, so it fires once per Start.
            _indicationTimer = new System.Timers.Timer(15000);
            _indicationTimer.Elapsed += TimeElapsed;
        }

        /// <summary>
        /// Runs on the decoder's loop thread. It pulls at most one more raw frame before dequeuing,
        /// so the queue keeps filling once the worker is busy inside Decoding.
        /// </summary>
        public H264NalUnit GetNalUnit()
        {
            var rawFrame = _dataProvider.GetRawFrame(1000);
            if (rawFrame != null)
            {
                ProcessRawFrame(rawFrame);
            }

            return _nalUnitsQueue.Dequeue() ?? new NullH264NalUnit();
        }

        public void ClearNalUnitQueue()
        {
            _nalUnitsQueue.Clear();
        }

        public void SetRawFrameDataSource(IRawFrameProvider dataSource)
        {
            // The previous worker is told to stop before the source is replaced.
            _decodingCancellationTokenSource?.Cancel();

            _dataProvider = dataSource;
            _indicationTimer.Start();
            _decodingCancellationTokenSource = new CancellationTokenSource();
            // The token goes in as the thread start argument, and the lock in HelperDoWork
            // serializes it behind any earlier worker.
            new Thread(HelperDoWork) {IsBackground = true, Name = "H.264_DecoderHelperThread" }.Start(_decodingCancellationTokenSource.Token);
        }

        public void SetSurface(Android.Views.Surface surface)
        {
            _surface = surface;
        }

        public void Clear(bool releaseResources)
        {
            // Cancelled first, so the worker leaves its loop when the stopped decoder returns instead of
            // starting it again. The worker then drops the decoder, so its codec is released either way.
            _decodingCancellationTokenSource?.Cancel();
            _decoder?.Stop(true);
            // Nulled so that later Clear or timer calls have no old token to cancel.
            _decodingCancellationTokenSource = null;

            // Without release, the timer keeps running and the collected init info is kept.
            if (!releaseResources)
                return;

            _indicationTimer.Stop();
            _initInfo?.Clear();
        }

        private void TimeElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                _indicationTimer.Enabled = false;
                // A decoder exists, so decoding started in time and nothing is reported.
                if(_decoder != null) return;
                _decodingCancellationTokenSource?.Cancel();
                _decodingCancellationTokenSource = null;
                RaiseNotEnoughResources();
            }
            catch (Exception exception)
            {
                ApplicationManager.Log.LogError(exception, "986c91d4-8deb-4c7c-802d-90be589e223f", "H264DecoderHelper_Timer");
            }

        }

        private void HelperDoWork(object cancTokenObject)
        {
            var cancToken = ((CancellationToken)cancTokenObject);
            lock (_decodingLocker)
            {
                try
                {
                    // Waits 300 ms before the first pull.
                    Thread.Sleep(300);
                    // Without a decoder the worker parses raw frames itself. With one, Decoding
                    // blocks until the decoder is stopped, and each new call gets a fresh active
                    // status.
                    while (!cancToken.IsCancellationRequested)
                    {
                        if (_decoder == null)
                        {
                            var frame = _dataProvider.GetRawFrame(1000);
                            if (frame != null)
                            {
                                ProcessRawFrame(frame);
                            }
                        }
                        else
                            _decoder.Decoding(new StreamActiveStatus {  StreamActive = true }); 
                    }
                }
                catch (Exception exception)
                {
                    ApplicationManager.Log.LogError(exception, "d3bdcd35-cb22-4999-b9cf-a053862fadde", "DecoderHelper_DoWork");
                }
                // Cleared inside the lock, so the next worker starts without a decoder even if
                // this one ended by exception.
                _decoder = null;
            }
        }

        private void ProcessRawFrame(RawFrame rawFrame)
        {
            var frame = rawFrame as H264Frame;
            // Frames that are not H264Frame are ignored.
            if (frame == null)
                return;

            foreach (var nalUnit in frame.NalUnits)
            {
                nalUnit.ReceiverId = frame.ReceiverId;
                // Init units feed H264InitInfo and never enter the queue. Video units are queued,
                // and units of other types are dropped.
                if (H264Helper.IsInitInfo(nalUnit.Type))
                {
                    _initInfo.ProcessInitData(nalUnit);
                    continue;
                }

                if (H264Helper.IsVideoData(nalUnit.Type))
                {
                    _nalUnitsQueue.Enqueue(nalUnit);
                }
            }
        }

        private bool IsResolutionMore2Mpx(Size frameSize)
        {
            // 1920×1080 = 2,073,600 pixels is not more; 2560×1440 = 3,686,400 is.
            return (frameSize.Width * frameSize.Height > 1080 * 1920);
        }

        private void MediaFormatReceived(MediaFormat mediaFormat, Size frameSize)
        {
            if (CanCreateH264Decoder(frameSize))
            {
                RaiseFrameResolutionReceived(frameSize);

                // The previous decoder is stopped with release. Its loop ends and releases its
                // codec, and the worker's next pass then runs the new decoder.
                if (_decoder != null)
                    _decoder.Stop(true);

                if (TryCreateH264Decoder(mediaFormat, _surface))
                {
                    _decoder.FrameDrawn += ProccesFrameDrawnEvent;

                    CreateDecodePerfomanceCalculator();

                    return;
                }
            }
            // Reached when the size is refused or decoder creation threw.
            FailedCreateDecoder();
        }

        private void CreateDecodePerfomanceCalculator()
        {
            _perfomanceCalculator = new DecoderPerfomanceCalculator();
            _perfomanceCalculator.NotEnoughReources += RaiseNotEnoughResources;
        }

        private void FailedCreateDecoder()
        {
            RaiseNotEnoughResources();
            // Runs on any failure, whatever the frame size.
            ApplicationManager.AndroidOsHelper.DenyDecodeH264VideoMore2Mpx();
        }

        private bool TryCreateH264Decoder(MediaFormat mediaFormat, Android.Views.Surface surface)
        {
            try
            {
                _decoder = new H264Decoder(mediaFormat, surface, this);
            }
            catch (H264DecoderException exception)
            {
                ApplicationManager.Log.LogError(exception, "8f4d1a3c-57e4-416c-ba7c-17af59453b0b", "TryCreateH264Decoder");
                _decoder = null;
            }
            return _decoder != null;
        }

        private bool CanCreateH264Decoder(Size frameSize)
        {
            // Allowed at or below 1920×1080 pixels, or above that when the OS helper permits it.
            return !IsResolutionMore2Mpx(frameSize) || ApplicationManager.AndroidOsHelper.IsDecodeH264VideoMore2Mpx();
        }

        private void ProccesFrameDrawnEvent(OutputFrameInfo frameInfo)
        {
            RaiseFrameDrawnEvent(frameInfo);

            double avgFrameInterval;
            // The calculator is updated only when the provider reports an average input interval;
            // it gets that interval together with the rendering interval.
            if (_dataProvider.TryGetAvgFrameInterval(out avgFrameInterval))
            {
                _perfomanceCalculator.UpdateStatistics(avgFrameInterval, frameInfo.AvgFramesRenderingInterval);
            }
        }

        private void RaiseFrameDrawnEvent(OutputFrameInfo frameInfo)
        {
            OnFrameDrawn?.Invoke(frameInfo);
        }

        private void RaiseNotEnoughResources()
        {
            NotEnoughResourcesForDecoding?.Invoke();
        }

        private void RaiseFrameResolutionReceived(Size frameSize)
        {
            FrameResolutionReceived?.Invoke(frameSize);
        }
    }
}
