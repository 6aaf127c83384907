/*
 * Reads one NAL unit's start code length and type from its bytes.
 */
using Common.Util;
using Core.Helpers.Video.Hevc;

namespace Brirarel.Util.Hevc
{
	/// <summary>
	/// One HEVC NAL unit of an Annex-B stream; Data includes the start code.
	/// </summary>
	public class HevcNalUnit
	{
		public HevcNalUnit(ByteDataChunk data)
		{
			Data = data;
			var buffer = data.Buffer;
			var markerEnd = data.BeginOffset;
			// Skips the zero bytes of the start code up to its 01 byte; MarkerLength counts the
			// zeros plus that byte. For 00 00 00 01 40 ..., MarkerLength is 4 and the type is
			// (0x40 >> 1) & 0x3F = 32.
			while (buffer[markerEnd] == 0)
			{
				markerEnd++;
			}

			MarkerLength = markerEnd + 1 - data.BeginOffset;
			Type = (HevcNalUnitType)((buffer[markerEnd + 1] >> 1) & 0x3F);
		}

		public ByteDataChunk Data { get; }
		public int MarkerLength { get; }
		public HevcNalUnitType Type { get; }

		public byte[] GetNalUnitPayloadWithoutMarker()
		{
			var payload = new byte[Data.Length - MarkerLength];
			System.Buffer.BlockCopy(Data.Buffer, Data.BeginOffset + MarkerLength, payload, 0, payload.Length);
			return payload;
		}
	}
}
