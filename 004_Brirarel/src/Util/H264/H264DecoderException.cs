/*
 * Exception whose only constructor passes a message to the base Exception.
 */
using System;

namespace Brirarel.Util.H264
{
	public class H264DecoderException : Exception
	{
		public H264DecoderException(string message)
			: base(message)
		{
		}
	}
}
