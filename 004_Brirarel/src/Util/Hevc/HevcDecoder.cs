/*
 * Decodes HEVC frames onto a Surface with an Android MediaCodec that runs on a long-running
 * background task. The first frame carrying VPS, SPS and PPS configures and starts the codec and
 * the task; frames before it are dropped, and after it DecodeFrame only queues frames. The loop
 * fills each free input buffer with one queued frame, renders any ready output buffer to the
 * surface, and reports the queued frame's timestamp. An exception raises FramesDecodingFailed, and
 * the codec is always stopped and released when the loop ends, which Dispose triggers by
 * cancelling.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Android.Media;
using Android.Views;
using Common.Util;
using Core.Helpers.Logger;
using Core.Helpers.Video.Hevc;

namespace Brirarel.Util.Hevc
{
	public class HevcDecoder : IDisposable
	{
		private readonly ILogger _logger;
		private readonly Surface _surface;
		private Task _decodingTask;
		private volatile bool _decodingTaskStarted;
		private readonly MediaCodec.BufferInfo _bufferInfo = new MediaCodec.BufferInfo();
		private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
		private readonly DataQueue<HevcFrameWrapper> _framesQueueToDecoding = new DataQueue<HevcFrameWrapper>(100, false, false);

		public HevcDecoder(Surface surface, ILogger logger)
		{
			_surface = surface;
			_logger = logger;
		}

		public event Action<Size> VideoResolutionReceived;

		public event Action<DateTime> FrameDecoded;

		public event Action FramesDecodingFailed;

		public void Dispose()
		{
			// Only signals and empties the queue; the codec is released by the loop once it sees
			// the cancellation.
			_cancellationTokenSource.Cancel();
			_framesQueueToDecoding.Clear();
		}

		public void DecodeFrame(HevcFrameWrapper frame)
		{
			// Before the codec starts, each incoming frame is tried as the init frame; a frame
			// that starts it is also queued so it gets decoded, and one that fails is discarded.
			if (_decodingTaskStarted)
			{
				_framesQueueToDecoding.Enqueue(frame);
			}
			else
			{
				if (TryStartDecodingProcess(frame))
				{
					_decodingTaskStarted = true;
					_framesQueueToDecoding.Enqueue(frame);
				}
			}
		}

		/// <summary>
		/// Copies each NAL unit's bytes back to back into the input buffer and returns the total
		/// length; a null frame gives 0, so a zero-length input is queued.
		/// </summary>
		private static int PutFrameToInputCodecBuffer(HevcFrameWrapper frame, Java.Nio.ByteBuffer inputBuffer)
		{
			var frameLength = 0;

			if (frame == null)
			{
				return frameLength;
			}

			foreach (var frameNalUnit in frame.FramePartsNalUnits)
			{
				inputBuffer.Put(frameNalUnit.Data.Buffer, frameNalUnit.Data.BeginOffset, frameNalUnit.Data.Length);
				frameLength += frameNalUnit.Data.Length;
			}

			return frameLength;
		}

		private bool TryStartDecodingProcess(HevcFrameWrapper initFrame)
		{
			if (!TryCreateHevcDecoder(initFrame, out var codec))
			{
				return false;
			}

			var token = _cancellationTokenSource.Token;
			// The loop checks this token on each pass and leaves once cancellation is requested.
			_decodingTask = new Task(() => DecodeFramesInLoop(token, codec), token, TaskCreationOptions.LongRunning);
			_decodingTask.Start();
			return true;
		}

		private bool TryCreateHevcDecoder(HevcFrameWrapper initFrame, out MediaCodec codec)
		{
			codec = null;
			var codecInitInfo = initFrame.CodecInitInfo;
			var sps = codecInitInfo?.Sps;
			var pps = codecInitInfo?.Pps;
			var vps = codecInitInfo?.Vps;

			if (sps == null || pps == null || vps == null)
			{
				return false;
			}

			try
			{
				codec = MediaCodec.CreateDecoderByType(MediaFormat.MimetypeVideoHevc);
				var resolution = HevcFrameResolutionParser.ParseFrameResolutionFromSps(sps.GetNalUnitPayloadWithoutMarker());
				var mediaFormat = MediaFormat.CreateVideoFormat(MediaFormat.MimetypeVideoHevc, resolution.Width, resolution.Height);
				// The codec config buffer is VPS, then SPS, then PPS, joined into one byte array.
				var csdData = DataHelper.ConcatByteDataChunks(DataHelper.ConcatByteDataChunks(vps.Data, sps.Data), pps.Data).GetDataBytesCopy();
				mediaFormat.SetByteBuffer("csd-0", Java.Nio.ByteBuffer.Wrap(csdData));
				codec.Configure(mediaFormat, _surface, null, MediaCodecConfigFlags.None);
				codec.Start();

				// Raised on the thread that called DecodeFrame, after the codec has started.
				VideoResolutionReceived?.Invoke(resolution);

				return true;
			}
			catch (Exception e)
			{
				// The caller's started flag stays false, so the next DecodeFrame call tries to
				// initialise again.
				_logger.LogError(e, "bf9f6571-a1d9-40f6-9442-d7d92db88251", "Couldn't to initialize Hevc codec");
				return false;
			}
		}

		private void DecodeFramesInLoop(CancellationToken cancellationToken, MediaCodec codec)
		{
			try
			{
				while (!cancellationToken.IsCancellationRequested)
				{
					// Waits up to 1000 microseconds for a free input buffer; when none is ready, a
					// pending output buffer is released to free one, else the loop sleeps 50 ms.
					var inputBufferIndex = codec.DequeueInputBuffer(1000);
					if (inputBufferIndex < 0)
					{
						var pendingOutputBufferIndex = codec.DequeueOutputBuffer(_bufferInfo, 0);
						if (pendingOutputBufferIndex >= 0)
						{
							codec.ReleaseOutputBuffer(pendingOutputBufferIndex, true);
						}
						else
						{
							Thread.Sleep(50);
						}
						continue;
					}

					var inputBuffer = codec.GetInputBuffer(inputBufferIndex);
					inputBuffer.Clear();

					// If this yields null, the input buffer is still queued, with zero length.
					var currentFrame = _framesQueueToDecoding.Dequeue(1000);

					var frameLength = PutFrameToInputCodecBuffer(currentFrame, inputBuffer);
					codec.QueueInputBuffer(inputBufferIndex, 0, frameLength, 0, MediaCodecBufferFlags.None);

					// Output is polled without waiting, so a frame's output may appear on a later
					// pass; in the free-buffer branch above it is rendered without raising
					// FrameDecoded.
					var outputBufferIndex = codec.DequeueOutputBuffer(_bufferInfo, 0);
					if (outputBufferIndex >= 0)
					{
						codec.ReleaseOutputBuffer(outputBufferIndex, true);
						if (currentFrame != null)
						{
							FrameDecoded?.Invoke(currentFrame.TimeStampUtc);
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any exception ends the loop for good; FramesDecodingFailed tells the owner that
				// decoding has stopped.
				_logger.LogError(e, "6e5fd8a9-80a5-46bc-ac24-773a57319553", "Failed Hevc frames decoding.");
				FramesDecodingFailed?.Invoke();
			}
			finally
			{
				ReleaseCodec(codec);
			}
		}

		/// <summary>
		/// Stop and Release sit in separate try blocks so that a failing Stop still lets Release
		/// run.
		/// </summary>
		private void ReleaseCodec(MediaCodec codec)
		{
			try
			{
				codec?.Stop();
			}
			catch (Exception e)
			{
				_logger.LogError(e, "b1a1cc8e-35d3-41d6-ba42-b0d41c158b31", "The error occurred while stopping native codec.");
			}

			try
			{
				codec?.Release();
			}
			catch (Exception e)
			{
				_logger.LogError(e, "2a3d36cb-292d-405c-9e5e-fa2765864db7", "The error occurred while releasing native codec.");
			}
		}
	}
}
