/*
 * Tracks the latest H.264 SPS and PPS units and raises MediaFormatCreated with a new decoder
 * format whenever either one changes while both are known. Each call stores the incoming unit if
 * it differs from the stored one of its type. Once both exist, it reads the frame size from the
 * SPS and builds a video/avc format whose csd-0 buffer holds the SPS followed by the PPS. Clear
 * forgets both, so the next pair raises the event again.
 */
using System;
using System.Drawing;
using Android.Media;
using Common.Util;
using Core.Helpers.Util;
using Java.Nio;

namespace Brirarel.Util.H264
{
	public class H264InitInfo
	{
		private ByteDataChunk _sps;
		private ByteDataChunk _pps;

		public Action<MediaFormat, Size> MediaFormatCreated;

		public void Clear()
		{
			_sps = null;
			_pps = null;
		}

		public void ProcessInitData(H264NalUnit nalUnit)
		{
			// IsInitDataChange must run first because it is what stores the unit; with only an SPS
			// stored, the SPS is kept and the call returns before building a format.
			if (!IsInitDataChange(nalUnit) || !IsConfigInfoReceived())
			{
				return;
			}

			var frameSize = H264Helper.GetSizeFromSps(_sps.Buffer);
			var size = new Size(frameSize.Width, frameSize.Height);
			var newMediaFormat = CreateMediaFormat(size);
			RaiseMediaFormatCreated(newMediaFormat, size);
		}

		private bool IsInitDataChange(H264NalUnit newInitNalUnit)
		{
			var newInitData = newInitNalUnit.DataChank;
			var nalUnitType = newInitNalUnit.Type;
			// Any unit whose type is not SPS is treated as the PPS.
			var currentData = nalUnitType == NalUnitType.Sps ? _sps : _pps;

			var isEqual = currentData != null && ByteDataChunk.IsByteDataChankEqals(currentData, newInitData);
			if (isEqual)
			{
				return false;
			}

			if (nalUnitType == NalUnitType.Sps)
			{
				_sps = newInitData;
			}
			else
			{
				_pps = newInitData;
			}

			return true;
		}

		private bool IsConfigInfoReceived()
		{
			return _sps != null && _pps != null;
		}

		private MediaFormat CreateMediaFormat(Size frameSize)
		{
			var mediaFormat = MediaFormat.CreateVideoFormat("video/avc", frameSize.Width, frameSize.Height);

			var data = DataHelper.ConcatByteDataChunks(_sps, _pps);
			mediaFormat.SetByteBuffer("csd-0", ByteBuffer.Wrap(data.Buffer));

			return mediaFormat;
		}

		private void RaiseMediaFormatCreated(MediaFormat mediaFormat, Size frameSize)
		{
			MediaFormatCreated?.Invoke(mediaFormat, frameSize);
		}
	}
}
